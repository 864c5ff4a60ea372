/*
 * Resource dictionary whose entries are loaded from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Styles
{
	public partial class ContentButtons : ResourceDictionary
	{
		public ContentButtons ()
		{
			// Loads the resources declared in XAML; without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
