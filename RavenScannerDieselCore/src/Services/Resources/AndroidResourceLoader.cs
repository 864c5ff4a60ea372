/*
 * Resolves named resources for the Android build by looking first in the app's OBB directory
 * through the base-class helpers, then falling back to assets packaged in the APK. Language and
 * image resources are the only ones with a packaged fallback, and those are returned as in-memory
 * copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using NLog;

namespace Raven.ScannerDiesel.Core.Services.Resources
{
    class AndroidResourceLoader : ResourceLoaderBase, IResourceLoader
    {
        public override string ResourceDataPath
        {
            get
            {
                return obbPath;
            }
        }

        /// <summary>
        /// Both paths are read when the loader is constructed, so construction throws if
        /// Aplicativo.Instance is not an AplicativoAndroid.
        /// </summary>
        readonly string obbPath = ((Scanner3.Droid.AplicativoAndroid)Aplicativo.Instance).MainActivity.ObbDir.Path;
        readonly string cachePath = Path.Combine(((Scanner3.Droid.AplicativoAndroid)Aplicativo.Instance).MainActivity.CacheDir.Path, "resources");

        private static readonly Logger logger = LogManager.GetLogger(typeof(AndroidResourceLoader).FullName);

        public AndroidResourceLoader()
        { }

        public List<string> GetLangResourceNames()
        {
            List<string> retorn = GetLangResourceNamesFromObb();            
            return retorn;
        }

        public long GetResourceSize(string ResourceName)
        {
            return GetFileSizeFromObb(ResourceName);
        }

        /// <summary>
        /// Returns the OBB stream whenever one exists; packaged assets are consulted only when the
        /// OBB has no such resource, and any other unknown name yields null.
        /// </summary>
        public Stream GetResourceStream(string ResourceName)
        {
            Stream retorn = GetStreamFromObb(ResourceName);
            if (retorn != null) return retorn;

            //Em caso de arquivo de idioma, pode ser arquivo incorporado no próprio apk
            if (ResourceName.ToLower() == "lang\\default")
            {
                // The default language resource resolves to the packaged Portuguese file.
                return GetAssetStream("lang/ptbr.xml");
            }

            if (ResourceName.ToLower().StartsWith(@"imagens\"))
            {
                string[] pts = ResourceName.Split(@"\");
                // Only a single level such as "imagens\logo.png" is served; deeper paths like
                // "imagens\a\b" return null.
                if (pts.Length > 2) return null;
                var estilos = ((Scanner3.Droid.AplicativoAndroid)Aplicativo.Instance).MainActivity.Assets.List("imagens");
                // Matching ignores case, so "Imagens\Logo.PNG" finds an asset listed as
                // "logo.png"; SingleOrDefault throws if two assets differ only by case.
                string name = estilos.SingleOrDefault(i => i.ToLower() == pts[1].ToLower());
                if (name == null) return null;
                return GetAssetStream("imagens/" + name);
            }

            return null;
        }

        /// <summary>
        /// Copies the whole asset into memory and rewinds it, so the asset handle can be disposed
        /// here while the caller still reads from position zero.
        /// </summary>
        private MemoryStream GetAssetStream(string AssetName)
        {
            var mem = new MemoryStream();
            using (var stream = ((Scanner3.Droid.AplicativoAndroid)Aplicativo.Instance).MainActivity.Assets.Open(AssetName))
            {
                stream.CopyTo(mem);
                mem.Seek(0, SeekOrigin.Begin);
                return mem;
            }
        }

        public bool ExtractResource(string ResourceName, string DestFilename)
        {
            return ExtractFileFromObb(ResourceName, DestFilename);
        }
    }
}
