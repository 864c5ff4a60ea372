// Stand-in for the Android.Content types the app calls: app folders under one data folder, preferences in files, broadcasts in process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, GrantReadUriPermission = 1 }

    public abstract class Context : Java.Lang.Object
    {
        /// <summary>Folder that holds the app's files, cache, obb and preferences: $ANDROID_DATA_DIR, else .data/android under the working folder.</summary>
        public static string DataFolder =>
            Path.GetFullPath(System.Environment.GetEnvironmentVariable("ANDROID_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), ".data", "android"));

        /// <summary>Folder the app's assets are read from: $ANDROID_ASSETS_DIR, else Assets/ beside the program.</summary>
        public static string AssetsFolder =>
            System.Environment.GetEnvironmentVariable("ANDROID_ASSETS_DIR") ?? Path.Combine(AppContext.BaseDirectory, "Assets");

        static readonly Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();
        static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();

        /// <summary>A new application is a new process: preferences are read again from their files.</summary>
        internal static void NewProcess()
        {
            lock (preferences) preferences.Clear();
            lock (receivers) receivers.Clear();
        }

        static Java.IO.File Folder(string name)
        {
            var path = Path.Combine(DataFolder, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public virtual Context ApplicationContext => Android.App.Application.Context ?? this;
        public virtual Java.IO.File CacheDir => Folder("cache");
        public virtual Java.IO.File ObbDir => Folder("obb");
        /// <summary>
        /// The files folder (.NET's personal folder) is fixed for the process, under the first data folder:
        /// the head keeps paths under it in static fields.
        /// </summary>
        public virtual Java.IO.File FilesDir
        {
            get
            {
                filesFolder = filesFolder ?? Path.Combine(DataFolder, "files");
                Directory.CreateDirectory(filesFolder);
                return new Java.IO.File(filesFolder);
            }
        }
        static string filesFolder;
        public virtual AssetManager Assets { get; } = new AssetManager();
        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();
        public virtual PackageManager PackageManager { get; } = new PackageManager();
        /// <summary>
        /// Fixed in this stub; on Android it is the installed package's name.
        /// </summary>
        public virtual string PackageName => "raven.scannerdiesel";
        public virtual Resources Resources { get; } = new Resources();

        /// <summary>No other app is installed here: the intent is logged and nothing starts.</summary>
        public virtual void StartActivity(Intent intent)
        {
            // Unlike Android, no ActivityNotFoundException is thrown when nothing can handle the
            // intent.
            Console.WriteLine($"[android] start activity: {intent}");
        }

        /// <summary>
        /// Ignored in this stub; Android grants the package access to the URI.
        /// </summary>
        public virtual void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags) { }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            var file = Path.Combine(DataFolder, "shared_prefs", name + ".json");
            lock (preferences)
            {
                if (!preferences.TryGetValue(file, out var prefs))
                    preferences.Add(file, prefs = new SharedPreferences(file));
                return prefs;
            }
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers) receivers.Add((receiver, filter));
            // Always null here, whereas Android returns the last sticky broadcast that matches the
            // filter.
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            // A receiver that was never registered is silently ignored here, where Android throws
            // IllegalArgumentException.
            lock (receivers) receivers.RemoveAll(r => r.receiver == receiver);
        }

        public virtual void SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> targets;
            // Only the action is matched here; Android also checks a filter's categories and data.
            lock (receivers) targets = receivers.Where(r => r.filter.Actions.Contains(intent.Action)).Select(r => r.receiver).ToList();
            // Receivers run at once on the sending thread, before SendBroadcast returns, whereas
            // Android delivers broadcasts later on the main thread.
            foreach (var r in targets)
                r.OnReceive(this, intent);
        }
    }

    public class ContextWrapper : Context { }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { AddAction(action); }
        public void AddAction(string action) => Actions.Add(action);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public string Package { get; set; }
        public ActivityFlags Flags { get; set; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetPackage(string package) { Package = package; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent PutExtra(string name, Android.OS.IParcelable value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, Android.OS.IParcelable[] value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { extras[name] = value; return this; }
        public int GetIntExtra(string name, int defaultValue) => extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue;
        public Java.Lang.Object GetParcelableExtra(string name) => extras.TryGetValue(name, out var v) ? v as Java.Lang.Object : null;
        public Android.OS.IParcelable[] GetParcelableArrayExtra(string name) => extras.TryGetValue(name, out var v) ? v as Android.OS.IParcelable[] : null;

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.extras[ExtraIntent] = target;
            return chooser;
        }

        public override string ToString()
        {
            var target = extras.TryGetValue(ExtraIntent, out var t) ? $" {t}" : "";
            return $"{Action}{(Data != null ? " " + Data : "")}{(Type != null ? " type=" + Type : "")}{target}";
        }
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>No content provider exists here.</summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        float GetFloat(string key, float defValue);
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
        void Apply();
    }

    /// <summary>Preferences of one name, kept as a JSON object in shared_prefs/NAME.json under the data folder.</summary>
    class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        readonly string file;
        readonly Dictionary<string, JsonElement> values;

        public SharedPreferences(string file)
        {
            this.file = file;
            values = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
                : new Dictionary<string, JsonElement>();
        }

        T Get<T>(string key, T defValue, Func<JsonElement, T> read)
        {
            lock (values)
                return values.TryGetValue(key, out var v) && v.ValueKind != JsonValueKind.Null ? read(v) : defValue;
        }

        public string GetString(string key, string defValue) => Get(key, defValue, v => v.GetString());
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue, v => v.GetBoolean());
        public int GetInt(string key, int defValue) => Get(key, defValue, v => v.GetInt32());
        public float GetFloat(string key, float defValue) => Get(key, defValue, v => v.GetSingle());
        /// <summary>
        /// A key put with a null string stays here as a JSON null, so Contains gives true while
        /// GetString gives the default. Android treats putting null as removing the key.
        /// </summary>
        public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);

        void Commit(Dictionary<string, JsonElement> changes, HashSet<string> removed)
        {
            lock (values)
            {
                foreach (var k in removed) values.Remove(k);
                foreach (var c in changes) values[c.Key] = c.Value;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, JsonSerializer.Serialize(values));
            }
        }

        class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, JsonElement> changes = new Dictionary<string, JsonElement>();
            readonly HashSet<string> removed = new HashSet<string>();
            public Editor(SharedPreferences owner) { this.owner = owner; }

            ISharedPreferencesEditor Put<T>(string key, T value) { changes[key] = JsonSerializer.SerializeToElement(value); return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) { removed.Add(key); changes.Remove(key); return this; }
            /// <summary>
            /// Always true here, because a failed write throws instead of returning false as it
            /// does on Android.
            /// </summary>
            public bool Commit() { owner.Commit(changes, removed); return true; }
            /// <summary>
            /// Writes the file before returning, whereas Android's Apply updates memory at once and
            /// writes to disk in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}

namespace Android.Content.Res
{
    public enum Access { Unknown = 0, Random = 1, Streaming = 2, Buffer = 3 }

    /// <summary>Reads the app's assets from the assets folder (see Context.AssetsFolder).</summary>
    public class AssetManager : Java.Lang.Object
    {
        public System.IO.Stream Open(string fileName) => Open(fileName, Access.Streaming);

        public System.IO.Stream Open(string fileName, Access accessMode)
        {
            var path = Path.Combine(Context.AssetsFolder, fileName);
            // Android throws FileNotFoundException, a subclass of IOException, for a missing
            // asset; the access mode is ignored here.
            if (!File.Exists(path))
                throw new Java.IO.IOException(fileName);
            return new Android.Runtime.InputStreamInvoker(File.OpenRead(path));
        }

        public string[] List(string path)
        {
            var dir = Path.Combine(Context.AssetsFolder, path);
            return Directory.Exists(dir) ? Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).ToArray() : new string[0];
        }
    }

    public class Resources : Java.Lang.Object { }
}

namespace Android.Content.PM
{
    [Flags]
    public enum PackageInfoFlags { MatchDefaultOnly = 0x10000 }

    public class ActivityInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>No other app is installed here.</summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) => new List<ResolveInfo>();
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int GetColumnIndexOrThrow(string columnName);
        bool MoveToFirst();
        string GetString(int columnIndex);
    }
}
