/*
 * Registers the Android renderer for FlowListView as the stock ListViewRenderer, built over a
 * themed context.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using DLToolkit.Forms.Controls;
using NLog;
using Scanner3.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FlowListView), typeof(Scanner3.Droid.XamarinForms.Renderers.FlowListViewRenderer))]

namespace Scanner3.Droid.XamarinForms.Renderers
{
    public class FlowListViewRenderer : ListViewRenderer
    {

        /// <summary>
        /// Wraps the context in a ContextThemeWrapper with a fixed style resource id, so the native
        /// list is created under that theme.
        /// </summary>
        public FlowListViewRenderer(Context context)
           : base(new ContextThemeWrapper(context, 2131689703))
        {
        }

    }
}
