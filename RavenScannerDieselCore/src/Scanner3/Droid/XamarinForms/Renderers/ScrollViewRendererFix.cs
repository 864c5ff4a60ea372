/*
 * Replaces the default renderer for every Xamarin.Forms ScrollView. Its only change is building
 * the native scroll view with a context themed by the BaseScrollView style, and Preserve keeps all
 * its members from being removed by the linker.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Internals;

using AScrollView = Android.Widget.ScrollView;
using AView = Android.Views.View;
using ALayoutDirection = Android.Views.LayoutDirection;

[assembly: ExportRenderer( typeof( Xamarin.Forms.ScrollView ), typeof( Scanner3.Droid.XamarinForms.Renderers.ScrollViewRendererFix ) )]

namespace Scanner3.Droid.XamarinForms.Renderers {
	[Preserve( AllMembers = true )]
	public class ScrollViewRendererFix : ScrollViewRenderer {
		public ScrollViewRendererFix( Context context ) : base( new ContextThemeWrapper( context, Resource.Style.BaseScrollView ) ) {
		}

	}

}
