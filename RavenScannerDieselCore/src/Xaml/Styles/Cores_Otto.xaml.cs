/*
 * A second resource dictionary built the same way; constructing it loads the resources its XAML
 * declares.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Styles {
    public partial class Cores_Otto : ResourceDictionary {
        public Cores_Otto() {
            InitializeComponent();
        }
    }
}
