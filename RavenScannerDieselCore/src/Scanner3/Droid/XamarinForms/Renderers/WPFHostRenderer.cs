/*
 * Renderer for WPFHost on Android that hosts no content. It shows a TextView with centered text
 * saying the WPF host is not supported on Android.
 */
using Android.Content;
using Android.Widget;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Xamarin.Forms.Platform.Android;

namespace Scanner3.Droid.XamarinForms.Renderers {

    public class WPFHostRenderer : ViewRenderer<WPFHost, Android.Views.View> {
		public WPFHostRenderer( Context context ) : base( context ) {
		}

		protected override Android.Views.View CreateNativeControl() {
			var view = new TextView( Context ) {
				Text = "WPF Host não é suportado no Android",
				TextAlignment = Android.Views.TextAlignment.Center
			};
			return view;
		}

	}

}
