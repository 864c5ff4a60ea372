/*
 * Dialog view whose layout comes from its compiled XAML and which is tied to IDialogoConfirmarView
 * by the ViewMapping attribute; it also serves as an IXFView.
 */
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF {
    [ViewMapping(typeof(IDialogoConfirmarView))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogoConfirmar : XFDialogBase, IDialogoConfirmarView, IXFView {
        public DialogoConfirmar() {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit implementation forwards to the base BindingContext, so IXFView callers and XAML
        /// bindings share one context.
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
