// Stand-in for the Java.Lang, Java.IO and Java.Util types the app calls (plain .NET, no JVM).
using System;
using System.IO;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        bool disposed;
        /// <summary>
        /// A fixed nonzero value until Dispose, not a JNI reference as in Xamarin.Android.
        /// </summary>
        public IntPtr Handle => disposed ? IntPtr.Zero : new IntPtr(1);
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { disposed = true; }
    }

    public interface ICharSequence
    {
        char CharAt(int index);
        int Length();
    }

    public class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public char CharAt(int index) => value[index];
        public int Length() => value.Length;
        public override string ToString() => value;
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
    }

    public class InputStream : Java.Lang.Object
    {
        readonly Stream stream;
        public InputStream(Stream stream) { this.stream = stream; }
        public int Available() => (int)(stream.Length - stream.Position);
    }

    public class IOException : System.Exception
    {
        public IOException(string message) : base(message) { }
    }
}

namespace Java.Util
{
    public class UUID : Java.Lang.Object
    {
        readonly Guid value;
        UUID(Guid value) { this.value = value; }
        /// <summary>
        /// A malformed string throws FormatException from Guid.Parse here, where Java throws
        /// IllegalArgumentException.
        /// </summary>
        public static UUID FromString(string name) => new UUID(Guid.Parse(name));
        public override string ToString() => value.ToString();
    }
}
