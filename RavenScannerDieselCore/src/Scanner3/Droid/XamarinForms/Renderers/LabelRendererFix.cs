/*
 * Replaces the default renderer for every Label and turns off the native vertical scroll bar.
 */
using NLog;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Database;
using Xamarin.Forms;
using Android.Graphics;
using Android.Text;

[assembly: ExportRenderer(typeof(Label), typeof(Scanner3.Droid.XamarinForms.Renderers.LabelRendererFix))]

namespace Scanner3.Droid.XamarinForms.Renderers
{
    class LabelRendererFix : Xamarin.Forms.Platform.Android.LabelRenderer
    {
        public LabelRendererFix(Context context) : base(context)
        {
        }

        /// <summary>
        /// The base call must run first because it creates the native TextView that Control refers
        /// to.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // Only the scroll bar is disabled; the text layout stays the same.
            Control.VerticalScrollBarEnabled = false;
        }
    }
}
