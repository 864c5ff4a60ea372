/*
 * XAML-compiled control extending BaseTeclado, with its layout defined in markup.
 */
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Controls.Teclados
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TecladoTipo1 : BaseTeclado
	{
		public TecladoTipo1()
		{
			// Builds the child elements declared in the XAML.
			InitializeComponent();
		}
	}

}
