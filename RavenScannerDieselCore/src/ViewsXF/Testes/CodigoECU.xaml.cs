/*
 * Xamarin.Forms page built from compiled XAML and mapped by attribute to ICodigoECUView, passing
 * its binding context through the IXFView interface.
 */
using Raven.ScannerDiesel.Core.Presenter.Testes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes
{
	[ViewMapping(typeof(ICodigoECUView))]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CodigoECU : XFViewBase, ICodigoECUView
	{
		public CodigoECU ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Explicit implementation forwards to the page's own BindingContext, so setting it through
		/// the interface rebinds the XAML bindings.
		/// </summary>
		object IXFView.BindingContext
		{
			get { return base.BindingContext; }
			set { base.BindingContext = value; }
		}
	}
}
