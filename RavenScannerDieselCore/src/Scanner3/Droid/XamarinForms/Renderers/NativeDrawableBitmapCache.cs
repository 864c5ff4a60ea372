using System;
using System.Collections.Generic;
using System.IO;
using Android.Graphics;
using Android.Content;
using Raven.ScannerDiesel.Core;
using Android.Graphics.Drawables;
using Android.OS;
using Raven.ScannerDiesel.Core.Xaml;
using System.Text;
using Android.App;
using Raven.ScannerDiesel.Core.Services;

namespace Scanner3.Droid.XamarinForms.Renderers
{
    /// <summary>
    /// Process-wide cache keyed by the lower-cased resource name, so names differing only in case
    /// share one entry. It holds either a Bitmap or a NinePatchDrawable.
    /// </summary>
    public static class NativeDrawableBitmapCache
    {
        static readonly object syncLock = new object();
        static Dictionary<string, object> bitmaps = new Dictionary<string, object>();


        /// <summary>
        /// Clears the list of saved Bitmaps to free up resources and memory
        /// </summary>
        /// <remarks>
        /// Can be of particular help when the app is being backgrounded (so other apps can have the resources we arent actively using and to help the system free memory)
        /// </remarks>
        public static int Clear()
        {
            // Objects handed out earlier are disposed too, so views still holding them must get
            // fresh ones after Clear.
            lock (syncLock)
            {
                // The returned count is the number of entries before clearing; an empty cache
                // returns 0.
                int n = bitmaps.Count;

                foreach (var item in bitmaps)
                {
                    var bitmap = item.Value as Bitmap;
                    if (bitmap != null)
                    {
                        bitmap.Dispose();
                        continue;
                    }

                    var nptBitmap = item.Value as Android.Graphics.Drawables.NinePatchDrawable;
                    if (nptBitmap != null)
                    {
                        nptBitmap.Dispose();
                        continue;
                    }
                }

                bitmaps.Clear();

                return n;
            }
        }


        /// <summary>
        /// Returns the native <em>Android Drawable</em> for the resource
        /// </summary> 
        /// <remarks>
        /// Returns a Bitmap or a Nine Patch drawable; may return null when the resource is not found
        /// </remarks>
        public static object GetCachedDrawable(string ImageResourceName, Context AndroidContext)
        {
            // One lock covers lookup, decoding and insertion, so two callers never decode the same
            // name at once.
            lock (syncLock)
            {
                object drawabled;

                // Look for bitmap in cache
                if (!bitmaps.TryGetValue(ImageResourceName.ToLower(), out drawabled))
                {
                    var resolvedImageResourceName = ImageResourceLocator.ResolveImageResourceName(ImageResourceName);

                    var resourcesService = Aplicativo.Instance.GetService<ResourcesService>();

                    using (var stream = resourcesService.GetResourceStream(resolvedImageResourceName))
                    {
                        // Decided from the resolved name, while CachedImageRenderer decides from
                        // the element source.
                        var isNinePatch = resolvedImageResourceName.ToLower().EndsWith(".npt");

                        int paddingTop = 0;
                        int paddingLeft = 0;
                        int paddingBottom = 0;
                        int paddingRight = 0;

                        // Nothing is cached when the stream is null. The method returns null, and
                        // the next call tries the lookup again.
                        if (stream != null)
                        {

                            // The header takes 5 + 1 + 4×4 = 22 bytes, so the bitmap decode below
                            // starts right after them. BinaryReader reads the Int32 values as
                            // little-endian.
                            if (isNinePatch)
                            {
                                //Harvest the nine patch chunk using the new 
                                //header mechanism.
                                //Format:
                                //
                                //  HEADER       - 5 bytes
                                //  VERSION      - 1 byte
                                //  PADDING TOP  - 4 bytes
                                //  PADDING LEFT - 4 bytes
                                //  PADDING BOT  - 4 bytes
                                //  PADDING RT   - 4 bytes
                                //  DATA
                                var chunkreader = new BinaryReader(stream, Encoding.ASCII);

                                string header = Encoding.ASCII.GetString(chunkreader.ReadBytes(5));
                                // A bad header or version throws before anything is added, so the
                                // entry stays uncached.
                                if (header != "9PTCH")
                                    throw new Exception("Arquivo inválido");

                                var version = chunkreader.ReadByte();
                                if (version != 1)
                                    throw new Exception("Arquivo inválido");

                                paddingTop = chunkreader.ReadInt32();
                                paddingLeft = chunkreader.ReadInt32();
                                paddingBottom = chunkreader.ReadInt32();
                                paddingRight = chunkreader.ReadInt32();
                            }

                            // InScaled = false decodes at the image's own pixel size, without
                            // density scaling, so the padding values refer to real pixels.
                            var bitmap = BitmapFactory.DecodeStream(stream, null, new BitmapFactory.Options() { InScaled = false });

                            //NinePatch drawables bitmap 
                            if (isNinePatch)
                            {
                                
                                var chunk = BuildChunk(paddingTop, paddingLeft, paddingBottom, paddingRight);


                                drawabled = new NinePatchDrawable(AndroidContext.Resources, bitmap, chunk, new Rect(),
                                    ImageResourceName.ToLower());
                            }
                            else
                            {
                                drawabled = bitmap; 
                            }

                            // This runs only when the key was absent, so Add never hits a
                            // duplicate key.
                            bitmaps.Add(ImageResourceName.ToLower(), drawabled);
                        }
                    }
                }

                return drawabled;

            }
        }

        /// <summary>
        /// Builds the NinePatch chunk controling the resizable areas of an image.
        /// </summary>
        /// <param name="top">Top position of the restric region.</param>
        /// <param name="left">Left position of the restric region.</param>
        /// <param name="bottom">Bottom position of the restric region.</param>
        /// <param name="right">Right position of the restric region.</param>
        /// <returns></returns>
        public static byte[] BuildChunk(int top, int left, int bottom, int right)
        {
            // The capacity of 84 equals 4 single bytes plus 20 four-byte ints (7 zeros, 4 edges, 9
            // ones).
            var memoryStream = new MemoryStream(84);
            using (var e = new BinaryWriter(memoryStream))
            {
                // The (sbyte) casts write one byte each; without them the values would be written
                // as 4-byte ints and shift every field after them.
                e.Write((sbyte)0x01);
                e.Write((sbyte)0x02);
                e.Write((sbyte)0x02);
                e.Write((sbyte)0x09);

                e.Write(0);
                e.Write(0);
                e.Write(0);
                e.Write(0);
                e.Write(0);
                e.Write(0);
                e.Write(0);
                // The edges are written in the order left, right, top, bottom, each as a
                // little-endian Int32 whatever the parameter order.
                e.Write(left);
                e.Write(right);
                e.Write(top);
                e.Write(bottom);
                e.Write(1);
                e.Write(1);
                e.Write(1);
                e.Write(1);
                e.Write(1);
                e.Write(1);
                e.Write(1);
                e.Write(1);
                e.Write(1);

                return memoryStream.ToArray();
            }
        }

    }
}
