using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Graphics.Drawables;
using Object = Java.Lang.Object;

namespace Scanner3.Droid.XamarinForms.Renderers
{
    /// <summary>
    /// Canvas to draw nine patch images in
    /// </summary>
    public class CustomDrawView : View
    {
        /// <summary>
        /// Static, so one lock is shared by every CustomDrawView instance.
        /// </summary>
        private static readonly object synclock = new object();

        /// <summary>
        /// Native Drawable
        /// </summary>
        public NinePatchDrawable Drawable { get; set; }

        /// <summary>
        /// Construtor padrão
        /// </summary>
        /// <param name="context">Contexto da aplicação Android</param>
        public CustomDrawView(Context context) : base(context)
        {

        }

        /// <summary>
        /// OnDraw override for drawing on the canvas
        /// </summary>
        /// <param name="canvas">The current <see cref="Canvas"/>to draw on</param>
        protected override void OnDraw(Canvas canvas)
        {
           
            base.OnDraw(canvas);

            lock (synclock)
            {
                // The property is copied once, so the null check and the drawing use the same
                // reference.
                NinePatchDrawable drawable = Drawable;
                // Null when no source is set or the resource was not found; the view then shows
                // only what base.OnDraw drew.
                if (drawable != null)
                {
                    //Set the dimensions of the drawable
                    drawable.SetBounds(0, 0, this.MeasuredWidth, this.MeasuredHeight);
                    //Draw the image on the canvas
                    drawable.Draw(canvas);
                }
            }

            
        }

    }
}
