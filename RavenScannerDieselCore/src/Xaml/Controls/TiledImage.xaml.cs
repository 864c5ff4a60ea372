/*
 * Fills a SkiaSharp canvas with a bitmap drawn through a shader, either repeated or stretched
 * along each axis and shifted by an offset. Setting Image looks the bitmap up through
 * SKBitmapCache and keeps it in a field. Every change of Image, a tile mode or an offset asks the
 * canvas to repaint, and the paint handler rebuilds the shader from the current property values.
 * Only an Image change looks the bitmap up again, so changing the tile modes or offsets repaints
 * with the bitmap already held.
 */
using SkiaSharp;
using Xamarin.Forms;
using SkiaSharp.Views.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TiledImage : ContentView
    {
        /// <summary>
        /// Bitmap last fetched for Image and read by the paint handler; while it is null the
        /// handler only clears the canvas.
        /// </summary>
        SKBitmap image;

        public TiledImage()
        {
            InitializeComponent();
        }


        public static BindableProperty ImageProperty =
              BindableProperty.Create(propertyName: "Image",
                                      returnType: typeof(string),
                                      declaringType: typeof(TiledImage),
                                      defaultValue: default(string),
                                      propertyChanged: InvalidateImage);

        public string Image
        {
            set { SetValue(ImageProperty, value); }
            get { return (string)GetValue(ImageProperty); }
        }

        /// <summary>
        /// Repeat by default, while TileModeY defaults to Clamp, so by default the image tiles
        /// across and stretches to the full height.
        /// </summary>
        public static BindableProperty TileModeXProperty =
               BindableProperty.Create(propertyName: "TileModeX",
                                       returnType: typeof(SKShaderTileMode),
                                       declaringType: typeof(TiledImage),
                                       defaultValue: SKShaderTileMode.Repeat,
                                       propertyChanged: InvalidateProperties);

        public SKShaderTileMode TileModeX
        {
            set { SetValue(TileModeXProperty, value); }
            get { return (SKShaderTileMode)GetValue(TileModeXProperty); }
        }

        public static BindableProperty TileModeYProperty =
               BindableProperty.Create(propertyName: "TileModeY",
                                       returnType: typeof(SKShaderTileMode),
                                       declaringType: typeof(TiledImage),
                                       defaultValue: SKShaderTileMode.Clamp,
                                       propertyChanged: InvalidateProperties);

        public SKShaderTileMode TileModeY
        {
            set { SetValue(TileModeYProperty, value); }
            get { return (SKShaderTileMode)GetValue(TileModeYProperty); }
        }

        public static BindableProperty TranslateXProperty =
               BindableProperty.Create(propertyName: "TranslateX",
                                       returnType: typeof(float),
                                       declaringType: typeof(TiledImage),
                                       propertyChanged: InvalidateProperties);

        public float TranslateX
        {
            set { SetValue(TranslateXProperty, value); }
            get { return (float)GetValue(TranslateXProperty); }
        }

        public static BindableProperty TranslateYProperty =
               BindableProperty.Create(propertyName: "TranslateY",
                                       returnType: typeof(float),
                                       declaringType: typeof(TiledImage),
                                       propertyChanged: InvalidateProperties);

        public float TranslateY
        {
            set { SetValue(TranslateYProperty, value); }
            get { return (float)GetValue(TranslateYProperty); }
        }

        /// <summary>
        /// ImageChanged decides whether the bitmap is fetched again; in both cases the surface is
        /// only marked for repaint, and the drawing happens later in SKCanvasView_PaintSurface.
        /// </summary>
        void Invalidate(bool ImageChanged)
        {
            if (ImageChanged)
            {
                image = SKBitmapCache.GetBitmap(Image);
            }

            canvasView.InvalidateSurface();
        }

        static void InvalidateImage(BindableObject bindable, object oldValue, object newValue)
        {
            TiledImage tiledImage = (TiledImage)bindable;
            tiledImage.Invalidate(true);
        }

        static void InvalidateProperties(BindableObject bindable, object oldValue, object newValue)
        {
            TiledImage tiledImage = (TiledImage)bindable;
            tiledImage.Invalidate(false);
        }

        void SKCanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            // With no bitmap loaded, clear the canvas so earlier drawing does not remain.
            if (image == null)
            {
                e.Surface.Canvas.Clear();
                return;
            }

            using (SKPaint paint = new SKPaint())
            {
                SKMatrix shaderMatrix = SKMatrix.CreateIdentity();

                // A clamped axis is scaled to span the whole surface: a 400 px wide surface and a
                // 100 px wide image give ScaleX 4, so one copy fills the width. Any other mode
                // keeps scale 1 and draws tiles at the bitmap's own pixel size.
                shaderMatrix.ScaleX = TileModeX == SKShaderTileMode.Clamp ? (float)e.Info.Width / image.Width : 1;
                shaderMatrix.ScaleY = TileModeY == SKShaderTileMode.Clamp ? (float)e.Info.Height / image.Height : 1;

                // The offsets move the shader's pattern in surface pixels, not the rectangle, so
                // the tiles slide while the whole surface stays covered.
                shaderMatrix.TransX = this.TranslateX;
                shaderMatrix.TransY = this.TranslateY;

                paint.Shader = SKShader.CreateBitmap(image,
                                                     TileModeX,
                                                     TileModeY,
                                                     shaderMatrix);

                // The rectangle is the full surface in pixels, so the shader decides what every
                // pixel shows.
                e.Surface.Canvas.DrawRect(e.Info.Rect, paint);
            }
        }
    }
}
