using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Localization;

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
