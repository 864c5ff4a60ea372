/*
 * Code-behind for a compiled-XAML content view whose constructor just builds the controls declared
 * in its markup.
 */
#pragma warning disable

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Controls;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OscReferencia : ContentView
    {
		public OscReferencia()
		{
			// Named XAML elements stay unset until this generated call runs.
			InitializeComponent ();
		}
	}
}
