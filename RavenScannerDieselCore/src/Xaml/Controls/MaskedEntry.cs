/*
 * Adds a bindable Mask string to Entry so it can be set or bound from XAML; this class does not
 * apply it itself.
 */
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Controls {
    public class MaskedEntry : Entry {
        public static readonly BindableProperty MaskProperty =
            BindableProperty.Create(nameof(Mask), typeof(string), typeof(MaskedEntry));

        public string Mask {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }       
    }
}
