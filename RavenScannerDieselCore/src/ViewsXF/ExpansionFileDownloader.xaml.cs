/*
 * Xamarin.Forms page registered for IExpansionFileDownloaderView, whose constructor builds the
 * layout from its compiled XAML.
 */
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Xaml.Controls;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
	[Xamarin.Forms.Xaml.XamlCompilation (Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	[ViewMapping (typeof (IExpansionFileDownloaderView))]
	public partial class ExpansionFileDownloader : XFViewBase, IExpansionFileDownloaderView, IXFView, IView
	{
		public ExpansionFileDownloader ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Reads and writes the base Forms BindingContext, so code holding only an IXFView sets the
		/// same context the XAML bindings use.
		/// </summary>
		object IXFView.BindingContext
		{
			get { return base.BindingContext; }
			set { base.BindingContext = value; }
		}
	}
}
