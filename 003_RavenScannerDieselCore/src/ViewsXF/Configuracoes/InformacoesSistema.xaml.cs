using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Configuracoes {
    [ViewMapping(typeof(IInformacoesSistemaView))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformacoesSistema : XFViewBase, IInformacoesSistemaView {

        public InformacoesSistema() {
            // Builds the layout from the compiled markup; named elements stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
