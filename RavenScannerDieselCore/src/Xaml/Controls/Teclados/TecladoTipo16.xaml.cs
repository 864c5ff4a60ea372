using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Controls.Teclados
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TecladoTipo16 : BaseTeclado
    {
        public TecladoTipo16()
        {
            // Builds the keys; each binds the KeyPressedCommand of its BaseTeclado ancestor.
            InitializeComponent();
        }
    }
}
