/*
 * Slider subclass with an empty constructor; it behaves exactly as Slider.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    public class SliderEx : Slider
    {
        public SliderEx()
        {
        }
    }
}
