/*
 * Code-behind for a compiled XAML resource dictionary, whose constructor fills it from its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Raven.ScannerDiesel.Core.Xaml.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckBoxes : ResourceDictionary
    {
        public CheckBoxes()
        {
            // Without this call the dictionary holds none of the markup's resources.
            InitializeComponent();
        }
    }
}
