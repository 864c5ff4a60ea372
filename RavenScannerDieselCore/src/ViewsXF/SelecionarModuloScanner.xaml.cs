/*
 * Xamarin.Forms page built from compiled XAML, tagged by ViewMapping for
 * ISelecionarModuloScannerView, exposing its binding context through IXFView.
 */
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[ViewMapping(typeof(ISelecionarModuloScannerView))]
	[FullScreen]
	public partial class SelecionarModuloScanner : XFViewBase, ISelecionarModuloScannerView, IXFView
	{
		public SelecionarModuloScanner()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Forwards to the Xamarin.Forms BindingContext, so a value set through IXFView reaches the
		/// XAML bindings.
		/// </summary>
		object IXFView.BindingContext
		{
			get { return base.BindingContext; }
			set { base.BindingContext = value; }
		}
	}
}
