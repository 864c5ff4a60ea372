/*
 * Xamarin.Forms page compiled from XAML, tagged with a ViewMapping to
 * IMenuAtualizacaoLiberacaoView.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao
{
	[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	[ViewMapping(typeof(IMenuAtualizacaoLiberacaoView))]
	public partial class MenuAtualizacaoLiberacao : XFViewBase, IMenuAtualizacaoLiberacaoView, IXFView, IView
	{
		
		public MenuAtualizacaoLiberacao()
		{
			// Builds the controls declared in the XAML.
			InitializeComponent ();
		}

		/// <summary>
		/// Explicit interface member that forwards to the Xamarin.Forms BindingContext, so the
		/// interface and the page share one binding source.
		/// </summary>
		object IXFView.BindingContext
		{
			get { return base.BindingContext; }
			set { base.BindingContext = value; }
		}
	}
}
