/*
 * Registers an Android renderer for the toolkit's internal flow list cell. It builds each cell
 * through the base ViewCellRenderer, then makes the hosting ListView's selector and cache color
 * hint transparent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportCell(typeof(DLToolkit.Forms.Controls.FlowListViewInternalCell), typeof(Scanner3.Droid.XamarinForms.Renderers.FlowListViewInternalCellRenderer))]

namespace Scanner3.Droid.XamarinForms.Renderers
{
    public class FlowListViewInternalCellRenderer : ViewCellRenderer
    {
        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, Android.Views.ViewGroup parent, Android.Content.Context context)
        {
            var view = base.GetCellCore(item, convertView, parent, context);

            // The parent is changed only when it is a native ListView; any other parent is left as
            // it is.
            var l = parent as Android.Widget.ListView;
            if (l != null)
            {
                // This runs for every cell that is built, so the same list's selector is set again
                // each time.
                l.SetSelector(global::Android.Resource.Color.Transparent);
                l.CacheColorHint = Android.Graphics.Color.Transparent;
            }

            return view;
        }
    }
}
