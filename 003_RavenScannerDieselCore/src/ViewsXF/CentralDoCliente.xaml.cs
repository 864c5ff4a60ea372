using Raven.ScannerDiesel.Core.Presenter;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public partial class CentralDoCliente : XFViewBase, ICentralDoClienteView
    {
        /// <summary>
        /// Routes the interface's BindingContext to the page's own bindable BindingContext.
        /// </summary>
        object IXFView.BindingContext { get => base.BindingContext; set => base.BindingContext = value; }
    }
}
