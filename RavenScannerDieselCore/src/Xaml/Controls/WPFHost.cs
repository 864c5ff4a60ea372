/*
 * Exposes a view that holds a class name string and any data object, both stored as bindable
 * properties so that bindings can set and read them.
 */
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    /// <summary>
    /// Names the renderer type that Xamarin.Forms uses to draw this view.
    /// </summary>
    [RenderWith(typeof(Scanner3.Droid.XamarinForms.Renderers.WPFHostRenderer))]
    public class WPFHost : View
    {
        public string WPFElementClassName
        {
            set {SetValue(WPFElementClassNameProperty, value); }
            get { return (string)GetValue(WPFElementClassNameProperty); }
        }

        public object WPFDataContext
        {
            set {SetValue(WPFDataContextProperty, value); }
            get { return (object)GetValue(WPFDataContextProperty); }
        }

        /// <summary>
        /// Both default to null and bind two-way, so values set on the view flow back to a bound
        /// source.
        /// </summary>
        public static readonly BindableProperty WPFElementClassNameProperty = BindableProperty.Create("WPFElementClassName", typeof(string), typeof(WPFHost), null, BindingMode.TwoWay);
        public static readonly BindableProperty WPFDataContextProperty = BindableProperty.Create("WPFDataContext", typeof(object), typeof(WPFHost), null, BindingMode.TwoWay);
    }
}
