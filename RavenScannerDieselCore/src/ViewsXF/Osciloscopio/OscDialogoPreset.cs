/*
 * Dialog view for IOscDialogoPresetView whose XAML is compiled at build time; it builds its
 * components and passes the binding context through to the base class.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio {
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IOscDialogoPresetView))]
    public partial class OscDialogoPreset : Raven.ScannerDiesel.Core.ViewsXF.XFDialogBase, Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.IOscDialogoPresetView {
        public OscDialogoPreset() {
            InitializeComponent();
        }
        /// <summary>
        /// Reads and writes go to the base BindingContext, so code holding the view as IXFView
        /// binds the same object as the dialog itself.
        /// </summary>
        object IXFView.BindingContext {
            get {
                return base.BindingContext;
            }
            set {
                base.BindingContext = value;
            }
        }
    }
}
