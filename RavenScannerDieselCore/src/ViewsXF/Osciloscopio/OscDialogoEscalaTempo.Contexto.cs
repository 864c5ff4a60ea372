/*
 * Exposes this dialog's Xamarin.Forms binding context through the IXFView interface.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio {
    public partial class OscDialogoEscalaTempo: XFDialogBase, IOscDialogoEscalaTempoView {
    
    
        /// <summary>
        /// Reads and writes go straight to the inherited BindingContext property.
        /// </summary>
        object IXFView.BindingContext { get => this.BindingContext; set => this.BindingContext=value; }
    }
}
