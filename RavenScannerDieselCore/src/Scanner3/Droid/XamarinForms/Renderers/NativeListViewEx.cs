/*
 * Subclasses the native Android ListView with only a context constructor and adds no behavior.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Xamarin.Forms;

namespace Scanner3.Droid.XamarinForms.Renderers
{
    public class NativeListViewEx : Android.Widget.ListView
    {
        public NativeListViewEx(Context context) : base(context)
        {
        }
    }
}
