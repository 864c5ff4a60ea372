using LiteDB;
using Raven.ScannerDiesel.Core.Services.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Services.Resources
{
    public abstract class ResourceLoaderBase
    {
        /// <summary>
        /// Static, so all loaders share one lock while opening their databases.
        /// </summary>
        private static readonly object syncLock = new object();

        private LiteDatabase mainDb;
        private LiteDatabase patchDb;

        public abstract string ResourceDataPath { get; }

        protected string PatchPath => System.IO.Path.Combine(ResourceDataPath, ExpansionFileInfo.PatchExpansionFileName);
        protected string MainPath => System.IO.Path.Combine(ResourceDataPath, ExpansionFileInfo.MainExpansionFileName);

        /// <summary>
        /// Errors from Dispose are swallowed, and both fields are set to null so a later lookup
        /// reopens the files.
        /// </summary>
        public void Close()
        {
            if (mainDb != null)
            {
                try
                {
                    mainDb.Dispose();
                }
                catch { }
                mainDb = null;
            }

            if (patchDb != null)
            {
                try
                {
                    patchDb.Dispose();
                }
                catch { }
                patchDb = null;
            }
        }

        /// <summary>
        /// Runs before every lookup; a file that does not exist leaves its field null, the lookups
        /// skip it, and the next call tries to open it again.
        /// </summary>
        private void OpenLiteDBFiles()
        {
            lock (syncLock)
            {
                var settings = Aplicativo.Instance.GetService<SettingsService>();
                if (mainDb == null && System.IO.File.Exists(MainPath))
                {
                    mainDb = new LiteDatabase($"Filename={MainPath};Password={settings.ZipPassword};ReadOnly=true");
                }
                if (patchDb == null && System.IO.File.Exists(PatchPath))
                {
                    patchDb = new LiteDatabase($"Filename={PatchPath};Password={settings.ZipPassword};ReadOnly=true");
                }
            }
        }

        protected List<string> GetLangResourceNamesFromObb()
        {
            OpenLiteDBFiles();
            var result = new List<string>();

            TryGetFileNamesFromObb(patchDb, "Lang", result);
            TryGetFileNamesFromObb(mainDb, "Lang", result);

            return result;
        }

        protected Stream GetStreamFromObb(string Filename)
        {
            OpenLiteDBFiles();
            Stream s = TryGetStreamFromLiteDB(patchDb, Filename);
            if (s != null) return s;
            return TryGetStreamFromLiteDB(mainDb, Filename);
        }

        protected long GetFileSizeFromObb(string Filename)
        {
            OpenLiteDBFiles();
            var l = TryGetSizeFromLiteDB(patchDb, Filename);
            if (l != -1) return l;
            return TryGetSizeFromLiteDB(mainDb, Filename);
        }

        /// <summary>
        /// Picks the patch file when it holds the entry, else the main file; when neither has it
        /// the result is false and no file is written.
        /// </summary>
        protected bool ExtractFileFromObb(string Filename, string Dest)
        {
            OpenLiteDBFiles();
            var db = TryGetSizeFromLiteDB(patchDb, Filename) != -1 ? patchDb : mainDb;
            return TryExtractFromLiteDB(db, Filename, Dest);
        }

        protected void TryGetFileNamesFromObb(LiteDatabase db, string Folder, List<string> Files)
        {
            if (db == null) return;
            var sta = Aplicativo.Instance.GetService<SettingsService>();
            var folderNameHash = HashFileName(Folder);
            // Matches every stored id that begins with the hashed folder name.
            foreach (var item in db.FileStorage.Find(f => f.Id.StartsWith(folderNameHash)).Select(f => "hash://" + f.Id))
            {
                if (!Files.Contains(item))
                    Files.Add(item);
            }
        }

        private Stream TryGetStreamFromLiteDB(LiteDatabase db, string Filename)
        {
            if (db == null) return null;
            Filename = HashFileName(Filename);
            var fsInfo = db.FileStorage.FindById(Filename);
            if (fsInfo != null)
            {
                return fsInfo.OpenRead();
            }
            return null;
        }

        private bool TryExtractFromLiteDB(LiteDatabase db, string Filename, string DestFile)
        {
            if (db == null) return false;
            Filename = HashFileName(Filename);
            var fsInfo = db.FileStorage.FindById(Filename);
            if (fsInfo != null)
            {
                // FileMode.Create replaces any existing destination file.
                using (var ds = new FileStream(DestFile, FileMode.Create, FileAccess.ReadWrite))
                using (var st = fsInfo.OpenRead())
                {
                    st.CopyTo(ds);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// -1 means no database or no such entry, which the callers use to fall back to the main
        /// file.
        /// </summary>
        private long TryGetSizeFromLiteDB(LiteDatabase db, string Filename)
        {
            if (db == null) return -1;
            Filename = HashFileName(Filename);
            var fsInfo = db.FileStorage.FindById(Filename);
            if (fsInfo != null)
            {
                return fsInfo.Length;
            }
            return -1;
        }

        protected string HashFileName(string Filename)
        {
            if (Filename.ToLower().StartsWith("hash://"))
            {
                return Filename.Substring(7);
            }
            else
            {
                var file = Filename.Split('\\');
                for (int i = 0; i < file.Length; i++)
                {
                    file[i] = HashUtil.HashFileName(file[i].ToLower());
                }
                return string.Join("\\", file);
            }
        }
    }
}
