/*
 * A Xamarin.Forms dialog mapped to IOscDialogoAtenuacaoView that builds its compiled XAML layout
 * and exposes its binding context through IXFView.
 */
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio {
	[ViewMapping ( typeof(IOscDialogoAtenuacaoView ))]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OscDialogoAtenuacao : Core.ViewsXF.XFDialogBase, IOscDialogoAtenuacaoView  {
		public OscDialogoAtenuacao () {
			InitializeComponent ();
		}

		/// <summary>
		/// Forwards to the Xamarin.Forms BindingContext, so a view model set through the interface
		/// reaches the XAML bindings.
		/// </summary>
		object IXFView.BindingContext {
			get { return base.BindingContext; }
			set { base.BindingContext = value; }
		}
	}

}
