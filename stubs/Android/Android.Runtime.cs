// Stand-in for the Android.Runtime types the app calls (no JNI here).
using System;
using System.IO;

namespace Android.Runtime
{
    /// <summary>
    /// Imitates Xamarin.Android runtime types with no Java bridge: an asset stream only wraps a
    /// .NET stream, and an escaped exception counts as handled whenever any handler is subscribed,
    /// whatever the handler sets Handled to.
    /// </summary>
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) { Exception = e; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary>Hands an exception that escaped the UI loop to the app's handlers; false when none handled it.</summary>
        public static bool RaiseUnhandled(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return UnhandledExceptionRaiser != null;
        }
    }

    /// <summary>The stream an asset opens as; BaseInputStream reports the bytes left.</summary>
    public class InputStreamInvoker : Stream
    {
        readonly Stream inner;
        public InputStreamInvoker(Stream inner) { this.inner = inner; BaseInputStream = new Java.IO.InputStream(inner); }
        public Java.IO.InputStream BaseInputStream { get; }
        public override bool CanRead => true;
        public override bool CanSeek => inner.CanSeek;
        public override bool CanWrite => false;
        public override long Length => inner.Length;
        public override long Position { get => inner.Position; set => inner.Position = value; }
        public override void Flush() { }
        public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => inner.Seek(offset, origin);
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        protected override void Dispose(bool disposing) { if (disposing) inner.Dispose(); base.Dispose(disposing); }
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}
