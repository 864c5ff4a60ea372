/*
 * Code-behind for a compiled XAML page tied to IMenuPrincipalView by ViewMapping; it loads its
 * markup and exposes its binding context through IXFView.
 */
using NLog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF {
	[ViewMapping(typeof(IMenuPrincipalView))]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuPrincipal : XFViewBase, IMenuPrincipalView {
		static readonly Logger logger = LogManager.GetLogger(typeof(MenuPrincipal).FullName);

		public MenuPrincipal() {
			this.InitializeComponent();
		}

		#region IXFView
		/// <summary>
		/// Forwards to the page's own BindingContext, so a view model set through IXFView drives
		/// this page's XAML bindings.
		/// </summary>
		object IXFView.BindingContext { get => base.BindingContext; set => base.BindingContext = value; }
		#endregion
	}
}
