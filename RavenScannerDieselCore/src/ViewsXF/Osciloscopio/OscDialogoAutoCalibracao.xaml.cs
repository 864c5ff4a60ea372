/*
 * Dialog view whose XAML is compiled at build time, tied by ViewMapping to its view interface, and
 * whose interface-level binding context is forwarded to the Xamarin.Forms one.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [global::Raven.ScannerDiesel.Core.ViewMapping(typeof(global::Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.IOscDialogoAutoCalibracaoView))]
    public partial class OscDialogoAutoCalibracao : global::Raven.ScannerDiesel.Core.ViewsXF.XFDialogBase, global::Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.IOscDialogoAutoCalibracaoView
    {
        public OscDialogoAutoCalibracao()
        {
            // Builds the controls declared in the paired XAML, so it must run before any of them
            // are used.
            InitializeComponent();
        }
        
        /// <summary>
        /// Explicit implementation keeps no separate state, so code holding an IXFView reads and
        /// writes the same BindingContext that the XAML bindings use.
        /// </summary>
        object global::Raven.ScannerDiesel.Core.IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
