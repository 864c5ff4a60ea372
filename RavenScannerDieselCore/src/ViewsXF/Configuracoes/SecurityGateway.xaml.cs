/*
 * Xamarin.Forms page built from compiled XAML and mapped as the view for ISecurityGatewayView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Presenter.Configuracoes;

namespace Raven.ScannerDiesel.Core.ViewsXF.Configuracoes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(ISecurityGatewayView))]
    public partial class SecurityGateway : XFViewBase, ISecurityGatewayView
    {
		public SecurityGateway()
		{
            InitializeComponent();
		}

        /// <summary>
        /// Forwards to the page's own BindingContext, so a binding context set through IXFView
        /// drives this page's XAML bindings.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
	}
}
