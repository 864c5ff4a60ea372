/*
 * Code-behind for a content view whose layout is defined in XAML, compiled ahead of time.
 */
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OscPinca : ContentView
    {
        /// <summary>
        /// InitializeComponent builds the XAML-declared children; without it the view stays empty.
        /// </summary>
        public OscPinca() { InitializeComponent(); }
    }
}
