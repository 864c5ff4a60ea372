/*
 * Dialog view whose layout comes from compiled XAML, mapped to IDialogoAguardeView through
 * ViewMapping.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[ViewMapping(typeof(IDialogoAguardeView))]
	public partial class DialogoAguarde : XFDialogBase, IDialogoAguardeView
	{
		public DialogoAguarde()
		{
			// Builds the XAML-declared controls, so they exist only after this call.
			InitializeComponent();
		}
	}
}
