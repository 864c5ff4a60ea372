// Stand-in for the Android.Graphics types the app calls (nothing is drawn here).
using System;
using System.IO;

namespace Android.Graphics
{
    /// <summary>
    /// Imitates Android bitmap types without pixel data: decoding gives an empty Bitmap for any
    /// existing file or non-null stream, and Compress writes nothing and returns false.
    /// </summary>
    public struct Color
    {
        public static Color Transparent => new Color();
    }

    public class Rect : Java.Lang.Object { }

    public class Canvas : Java.Lang.Object { }

    public class Bitmap : Java.Lang.Object
    {
        public enum CompressFormat { Jpeg, Png, Webp }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap();
        public bool Compress(CompressFormat format, int quality, Stream stream) => false;
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InScaled { get; set; }
        }

        public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) ? new Bitmap() : null;
        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts) => stream != null ? new Bitmap() : null;
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public void SetBounds(int left, int top, int right, int bottom) { }
        public virtual void Draw(Canvas canvas) { }
    }

    public class NinePatchDrawable : Drawable
    {
        public NinePatchDrawable(Android.Content.Res.Resources res, Bitmap bitmap, byte[] chunk, Rect padding, string srcName) { }
    }
}
