/*
 * Lets the dialog be driven through its view interface by mapping IXFView's binding context onto
 * the element's own and by setting sliderHistorico's upper bound.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class OscDialogoHistorico : XFDialogBase, IOscDialogoHistoricoView {
        /// <summary>
        /// Explicit implementation, so code holding an IXFView reads and writes the same
        /// BindingContext as the Forms element.
        /// </summary>
        object IXFView.BindingContext { get => base.BindingContext; set => base.BindingContext = value; }

        public void AtualizarSliderMaximo(double maximo)
        {
            sliderHistorico.Maximum = maximo;
        }
    }
}
