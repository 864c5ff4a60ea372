/*
 * Code-behind for a compiled XAML dialog that implements IOscDialogoCursorView.
 */
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Presenter.Osciloscopio;
using Raven.ScannerDiesel.Core.ViewsXF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[ViewMapping(typeof(IOscDialogoCursorView))]
	public partial class OscDialogoCursor : XFDialogBase, IOscDialogoCursorView
	{
		/// <summary>
		/// Explicitly forwards IXFView's BindingContext to the base class property, so a value set
		/// through the interface reaches the XAML bindings.
		/// </summary>
		object IXFView.BindingContext { get => base.BindingContext; set => base.BindingContext = value; }

		public OscDialogoCursor ()
		{
			// Builds the XAML-declared elements, which named members need before use.
			InitializeComponent ();
		}
    }
}
