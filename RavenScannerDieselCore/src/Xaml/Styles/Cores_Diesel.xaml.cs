/*
 * Xamarin.Forms resource dictionary whose constructor loads the entries declared in its paired
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Styles {
    public partial class Cores_Diesel : ResourceDictionary {
        public Cores_Diesel() {
            InitializeComponent();
        }
    }
}
