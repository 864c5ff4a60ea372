/*
 * Routes the explicit IXFView.BindingContext to the base dialog's BindingContext, so callers using
 * the interface read and set the same object.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio {
    public partial class OscDialogoEscalaTensao : XFDialogBase, IOscDialogoEscalaTensaoView {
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
