/*
 * A XAML-compiled dialog registered through ViewMapping as the view for
 * IOscDialogoPerfilOnlineView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
	[Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	[ViewMapping(typeof(IOscDialogoPerfilOnlineView))]
	public partial class OscDialogoPerfilOnline : XFDialogBase, IOscDialogoPerfilOnlineView
	{
		public OscDialogoPerfilOnline ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Forwards IXFView's BindingContext to the Xamarin.Forms base property, so a context set
		/// through the interface reaches the XAML bindings.
		/// </summary>
		object IXFView.BindingContext	{ get { return base.BindingContext; } set { base.BindingContext = value; }}
	}
}
