/*
 * Xamarin.Forms resource dictionary whose entries are defined in its paired XAML markup.
 */
namespace Raven.ScannerDiesel.Core.Xaml.Styles {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class BackgroundPanels : global::Xamarin.Forms.ResourceDictionary {
        
        public BackgroundPanels() {
            // Loads those XAML entries, so they exist as soon as construction finishes.
            this.InitializeComponent();
        }
    }
}
