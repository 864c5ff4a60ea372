using System;
using System.ComponentModel;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Services;

namespace Scanner3.Droid.XamarinForms.Renderers
{

    /// <summary>
    /// Implementação da extensão <see cref="Raven.ScannerDiesel.Core.Xaml.Controls.CachedImage"/> para Android
    /// </summary>
    public class CachedImageRenderer : ViewRenderer<Raven.ScannerDiesel.Core.Xaml.Controls.CachedImage, Android.Views.View>
    {
        /// <summary>
        /// Set by UpdateBitmap from the source extension, then read by CreateNativeControl to pick
        /// the view type. It starts false, so a control created before any source is known is a
        /// plain ImageView.
        /// </summary>
        bool isNinePatch;

        /// <summary>
        /// Construtor padrão
        /// </summary>
        /// <param name="context">Contexto da aplicação Android</param>
        public CachedImageRenderer(Android.Content.Context context) : base(context)
        {
        }

        // Create a view instance depending on whether the element 
        // uses a normal or a nine-patch image
        protected override Android.Views.View CreateNativeControl()
        {
            // If it is a nine-patch image, draw it with a more complex graphic object
            if (isNinePatch)
            {
                // Create custom view object that will handle nine-patch image presentation
                return new CustomDrawView(Context);
            }
            else
            {
                // Not nine-patch, just instantiate a normal ImageView:
                return new ImageView(Context);
            }
        }

        /// <summary>
        /// Element Change Handler
        /// </summary>
        /// <param name="e">Event argument</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Raven.ScannerDiesel.Core.Xaml.Controls.CachedImage> e)
        {
            // The base call runs first so that Element and Control reflect the new element before
            // they are read below.
            base.OnElementChanged(e);

            // A null NewElement means the renderer is being detached, so nothing is loaded.
            if (e.NewElement != null)
            {
                // Update the scaling of the image
                UpdateAspect();

                // This runs after UpdateAspect. If UpdateBitmap swaps in a new ImageView, it
                // applies the aspect again itself.
                UpdateBitmap();
            }
        }

        /// <summary>
        /// Handler de <see cref="Element"/>PropertyChanged
        /// </summary>
        /// <param name="sender">Objeto gerador do evento</param>
        /// <param name="e">Argumento do evento</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // A new source may switch between nine-patch and plain, so UpdateBitmap may replace
            // the native control.
            if (e.PropertyName == Raven.ScannerDiesel.Core.Xaml.Controls.CachedImage.SourceProperty.PropertyName)
            {
                UpdateBitmap();
            }
            else if (e.PropertyName == Raven.ScannerDiesel.Core.Xaml.Controls.CachedImage.AspectProperty.PropertyName)
            {
                // Aspect only applies to a plain ImageView; nine-patch views ignore it.
                UpdateAspect();
            }
        }

        /// <summary>
        /// Update the way the image will scale based on the element's corresponding property
        /// </summary>
        void UpdateAspect()
        {
            // For the Native Control and the Element
            if (Control == null || Element == null || Control.Handle == IntPtr.Zero) return;

            // And as long as the image isn't a nine patch...
            if (!isNinePatch && Control.GetType() == typeof(ImageView))
            {
                // Translate corresponding scaletype
                var scaleType = GetScaleType(Element.Aspect);

                ((ImageView)Control).SetScaleType(scaleType);
            }
        }


        /// <summary>
        /// Translate aspect to Android enum
        /// </summary>
        /// <param name="aspect">Controls image aspect ratio</param>
        /// <returns>Scale Type enumeration</returns>
        ImageView.ScaleType GetScaleType(Aspect aspect)
        {
            // Any Aspect value other than the three listed falls back to FitCenter, the same as
            // AspectFit.
            switch (aspect)
            {
                case Aspect.AspectFit:
                    return ImageView.ScaleType.FitCenter;
                case Aspect.Fill:
                    return ImageView.ScaleType.FitXy;
                case Aspect.AspectFill:
                    return ImageView.ScaleType.CenterCrop;
                default:
                    return ImageView.ScaleType.FitCenter;
            }
        }


        /// <summary>
        /// Update the bitmap so it represents element.source
        /// </summary>
        void UpdateBitmap()
        {
            // Make sure the element has been created (so we have a valid source)
            if (Element == null || Element.Source == null) return;

            // Check if this is a nine-patch image
            isNinePatch = Element.Source.ToLower().EndsWith(".npt");

            // Handle image types differently
            object drawable = null;

            // A nine-patch needs a CustomDrawView. A missing control or a plain ImageView is
            // replaced, and no aspect is applied on this path.
            if (isNinePatch)
            {
                //Make sure we have a control and the correct control type is to display NinePatch images.
                if (Control == null || Control.GetType() == typeof(ImageView))
                {
                    // Recreate the control since it's not the right type:
                    SetNativeControl(CreateNativeControl());
                }

                // Control is read only after the possible SetNativeControl, so its Context is that
                // of the view actually shown. A null result leaves the view drawing nothing.
                drawable = NativeDrawableBitmapCache.GetCachedDrawable(Element.Source, Control.Context);

                ((CustomDrawView)Control).Drawable = (NinePatchDrawable)drawable;
                // Invalidate forces OnDraw with the new drawable even when the view size is
                // unchanged.
                Control.Invalidate();
                // The return keeps the ImageView path below from running for a nine-patch source.
                return;
            }

            //Make sure we have the correct native control for our display
            if (Control == null || Control.GetType() != typeof(ImageView))
            {
                // Wrong control type for a non-nine-path imae, recreate it:
                SetNativeControl(CreateNativeControl());

                // Update the image aspect because this is a new control
                UpdateAspect();
            }


            // Normal bitmap, get it from our cache and assign it:
            drawable = NativeDrawableBitmapCache.GetCachedDrawable(Element.Source, Control.Context);

            ((ImageView)Control).SetImageBitmap((Bitmap)drawable);
            // The cache may return null for a missing resource; SetImageBitmap then clears the
            // image.
            Control.Invalidate();
        }

    }

}
