/*
 * Code-behind that builds a resource dictionary declared in XAML.
 */
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Styles
{
	public partial class Buttons : ResourceDictionary
    {
        public Buttons ()
		{
			// Fills this dictionary from its paired XAML markup.
			InitializeComponent();
		}
	}
}
