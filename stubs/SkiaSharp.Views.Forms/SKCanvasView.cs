// Stand-in of SkiaSharp.Views.Forms: SKCanvasView raises PaintSurface on a raster surface of its size when invalidated.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;
        public event EventHandler<SKTouchEventArgs> Touch;

        public bool IgnorePixelScaling { get; set; }
        public bool EnableTouchEvents { get; set; }
        /// <summary>
        /// Here it is the view's Width and Height, and IgnorePixelScaling has no effect; in
        /// SkiaSharp the canvas is sized in device pixels unless IgnorePixelScaling is set.
        /// </summary>
        public SKSize CanvasSize => new SKSize((float)Width, (float)Height);

        /// <summary>
        /// Draws at once on a surface of the view's size (nothing when it has no size yet).
        /// </summary>
        public void InvalidateSurface()
        {
            var info = new SKImageInfo((int)Math.Max(0, Width), (int)Math.Max(0, Height));
            if (info.Width == 0 || info.Height == 0 || PaintSurface == null)
                return;
            using (var surface = SKSurface.Create(info))
                PaintSurface(this, new SKPaintSurfaceEventArgs(surface, info));
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }

        /// <summary>
        /// Delivers a touch, as the platform does.
        /// </summary>
        public void OnTouch(SKTouchEventArgs e)
        {
            if (EnableTouchEvents)
                Touch?.Invoke(this, e);
        }
    }

    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public enum SKTouchAction { Entered, Pressed, Moved, Released, Cancelled, Exited, WheelChanged }

    public class SKTouchEventArgs : EventArgs
    {
        public SKTouchEventArgs(long id, SKTouchAction type, SKPoint location, bool inContact)
        {
            Id = id;
            ActionType = type;
            Location = location;
            InContact = inContact;
        }

        public long Id { get; }
        public SKTouchAction ActionType { get; }
        public SKPoint Location { get; }
        public bool InContact { get; }
        public bool Handled { get; set; }
    }

    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color)
        {
            return new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
        }

        public static Color ToFormsColor(this SKColor color)
        {
            return Color.FromRgba(color.Red, color.Green, color.Blue, color.Alpha);
        }
    }
}
