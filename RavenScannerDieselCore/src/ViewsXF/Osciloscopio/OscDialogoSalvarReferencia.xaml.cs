/*
 * Dialog view tied by the ViewMapping attribute to IOscDialogoSalvarReferenciaView, whose layout
 * comes from compiled XAML.
 */
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#pragma warning disable IDE1006 // Estilos de Nomenclatura

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IOscDialogoSalvarReferenciaView))]
    public partial class OscDialogoSalvarReferencia : XFDialogBase, IOscDialogoSalvarReferenciaView
    {
        public OscDialogoSalvarReferencia()
        {
            // Builds the controls declared in XAML; they exist only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the page's own BindingContext, so a value set through IXFView drives its
        /// XAML bindings.
        /// </summary>
        object IXFView.BindingContext { get => BindingContext; set => BindingContext = value; }
    }
}
