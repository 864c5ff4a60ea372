/*
 * Cell renderer for every ViewCell that strips the background resource from each cell view the
 * base renderer returns. When the cell is inside a NativeListViewEx, it sets that list's selector
 * and cache color hint to transparent again.
 */
using Android.Graphics;
using Android.Views;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportCell( typeof( ViewCell ), typeof( Scanner3.Droid.XamarinForms.Renderers.ViewCellRendererEx ) )]

namespace Scanner3.Droid.XamarinForms.Renderers {

	public class ViewCellRendererEx : ViewCellRenderer {

		protected override Android.Views.View GetCellCore( Cell item, Android.Views.View convertView, ViewGroup parent, Android.Content.Context context ) {
			var v = base.GetCellCore( item, convertView, parent, context );
			v.SetBackgroundResource( 0 );
			var view = v as ViewGroup;
			var n = view.GetChildAt( 0 );
			if( parent is NativeListViewEx ) {
				var lv = ( NativeListViewEx )parent;
				lv.SetSelector( Android.Resource.Color.Transparent );
				lv.CacheColorHint = Android.Graphics.Color.Transparent;
			}
			return v;
		}

	}

}
