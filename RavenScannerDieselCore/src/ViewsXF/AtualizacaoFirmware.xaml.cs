/*
 * Xamarin.Forms page registered through ViewMapping for IAtualizacaoFirmwareView, with its XAML
 * compiled ahead of time and loaded by the constructor.
 */
using Raven.ScannerDiesel.Core.Presenter;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF {
	[ViewMapping(typeof(IAtualizacaoFirmwareView))]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AtualizacaoFirmware : XFViewBase, IAtualizacaoFirmwareView 
	{
		public AtualizacaoFirmware() {
			InitializeComponent();
    }

		/// <summary>
		/// Forwards to the page's own BindingContext, so a context set through IXFView is the one
		/// its XAML bindings read.
		/// </summary>
		object IXFView.BindingContext {
			get { return base.BindingContext; }
			set { base.BindingContext = value; }
		}

  }
}
