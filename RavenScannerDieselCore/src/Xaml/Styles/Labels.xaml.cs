/*
 * Code-behind for a XAML resource dictionary whose constructor loads the markup-defined entries.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Styles
{
    public partial class Labels : ResourceDictionary
    {
        public Labels()
        {
            InitializeComponent();
        }
    }
}
