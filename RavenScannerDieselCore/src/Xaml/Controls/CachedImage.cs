/*
 * Declares a Xamarin.Forms view that holds an image source string, an aspect mode and an opacity
 * flag as two-way bindable properties, while drawing is handed to the renderer type named in its
 * RenderWith attribute. Its measured size is fixed and does not depend on the image.
 */
#region usings

using Xamarin.Forms;

#endregion

namespace Raven.ScannerDiesel.Core.Xaml.Controls {
    [Xamarin.Forms.RenderWith(typeof(Scanner3.Droid.XamarinForms.Renderers.CachedImageRenderer))]
    public class CachedImage : View {

        #region source

        /// <summary>
        /// The source is a plain string rather than an ImageSource, and it is null by default.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(CachedImage), null, BindingMode.TwoWay);

        #endregion

        #region bindable

        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit, BindingMode.TwoWay);

        public Aspect Aspect {
            get {
                return (Aspect)GetValue(AspectProperty);
            }
            set {
                SetValue(AspectProperty, value);
            }
        }

        public static readonly BindableProperty IsOpaqueProperty = BindableProperty.Create(nameof(IsOpaque), typeof(bool), typeof(CachedImage), false, BindingMode.TwoWay);

        public bool IsOpaque {
            get {
                return (bool)GetValue(IsOpaqueProperty);
            }
            set {
                SetValue(IsOpaqueProperty, value);
            }
        }


        public string Source {
            get {
                return (string)GetValue(SourceProperty);
            }
            set {
                SetValue(SourceProperty, value);
            }
        }


        #endregion

        #region protected members

        /// <summary>
        /// Both constraints are ignored, so every measure pass requests 20 by 20 and any other size
        /// has to come from the layout or an explicit size request.
        /// </summary>
        protected override SizeRequest OnMeasure (double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(20,20));
        }

        #endregion
    }
}
