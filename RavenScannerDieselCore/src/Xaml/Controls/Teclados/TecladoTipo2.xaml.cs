/*
 * Declares a BaseTeclado subclass whose content is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Controls.Teclados
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TecladoTipo2 : BaseTeclado
    {
        public TecladoTipo2()
        {
            // Builds the compiled XAML content into this instance; named XAML elements are null
            // before this call.
            InitializeComponent();
        }
    }
}
