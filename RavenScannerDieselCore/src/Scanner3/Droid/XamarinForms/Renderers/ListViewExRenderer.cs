/*
 * Renders ListViewEx as a NativeListViewEx with a transparent selector. It registers itself with
 * the element via SetRenderer so the element can query visible items, and raises Scrolled only
 * when the visible window changes.
 */
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using Raven.ScannerDiesel.Core.Xaml.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer( typeof( ListViewEx ), typeof( Scanner3.Droid.XamarinForms.Renderers.ListViewExRenderer ) )]

namespace Scanner3.Droid.XamarinForms.Renderers {
	public class ListViewExRenderer : ListViewRenderer, IListViewExRenderer {
		public ListViewExRenderer( Context context ) : base( new ContextThemeWrapper( context, Resource.Style.BaseListView ) ) {
		}

		static readonly NLog.Logger logger = NLog.LogManager.GetLogger( typeof( ListViewExRenderer ).FullName );
		/// <summary>
		/// Shared instance with -1 offsets: Scrolled reports only that the visible range moved, not
		/// where.
		/// </summary>
		static readonly ScrolledEventArgs scrolledArgs = new ScrolledEventArgs( -1, -1 );

		private int firstVisibleItem;
		private int visibleItemCount;

		/// <summary>
		/// Lazily maps each visible child view to its adapter position and yields the adapter item
		/// when it is a T. Children outside the adapter range or of another type are skipped.
		/// </summary>
		public IEnumerable<T> GetVisibleItems<T>() where T : class {
			if( Control != null ) {
				for( int i = 0; i < Control.ChildCount; i++ ) {
					Android.Views.View v = Control.GetChildAt( i );
					if( v.Visibility == ViewStates.Visible ) {
						int pos = Control.GetPositionForView( v );
						if( pos >= 0 && pos != -1 && pos < Control.Adapter.Count ) {
							var item = Control.Adapter.GetItem( pos ) as T;
							if( item != null ) {
								yield return item;
							}
						}
					}
				}
			}
		}

		protected override Android.Widget.ListView CreateNativeControl() {
			var lv = new NativeListViewEx( Context );
			lv.SetSelector( Android.Resource.Color.Transparent );
			lv.CacheColorHint = Android.Graphics.Color.Transparent;
			return lv;
		}

		protected override void OnElementChanged( ElementChangedEventArgs<Xamarin.Forms.ListView> e ) {
			if( Control != null ) {
				Control.Scroll -= Control_Scroll;
			}
			base.OnElementChanged( e );
			if( Control != null ) {
				( ( IListViewEx )Element ).SetRenderer( this );
				Control.Scroll += Control_Scroll;
			}
		}

		private void Control_Scroll( object sender, AbsListView.ScrollEventArgs e ) {
			// Stores the last first index and count, so a callback repeating 3 and 8 is ignored
			// while 4 and 8 raises Scrolled.
			if( e.FirstVisibleItem != firstVisibleItem || e.VisibleItemCount != visibleItemCount ) {
				firstVisibleItem = e.FirstVisibleItem;
				visibleItemCount = e.VisibleItemCount;
				Element.SendScrolled( scrolledArgs );
			}
		}

	}

}
