// Stand-in for the Android.OS types the app calls: the main looper (UI thread), folders and process.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public interface IParcelable { }

    public static class Build
    {
        public static string Model => "AndroidHost";
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(System.IO.Path.Combine(Android.Content.Context.DataFolder, "sdcard"));
    }

    public enum Signal { Quit = 3, Kill = 9 }

    public static class Process
    {
        /// <summary>The last signal sent to this process; Kill stops the main looper, so the app runs no further.</summary>
        public static Signal? LastSignal { get; private set; }
        public static int MyPid() => System.Environment.ProcessId;
        internal static void NewProcess() => LastSignal = null;

        public static void SendSignal(int pid, Signal signal)
        {
            LastSignal = signal;
            if (signal == Signal.Kill && pid == MyPid())
                Looper.MainLooper?.Quit();
        }
    }

    /// <summary>
    /// The UI thread: actions posted to it run one after another on the thread that prepared it,
    /// which also gets a SynchronizationContext that posts here.
    /// </summary>
    public sealed class Looper
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        volatile bool quit;

        public static Looper MainLooper { get; private set; }
        public Thread Thread { get; private set; }
        public bool IsCurrentThread => Thread == Thread.CurrentThread;
        public bool HasQuit => quit;

        public static void PrepareMainLooper()
        {
            MainLooper = new Looper { Thread = Thread.CurrentThread };
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(MainLooper));
        }

        public void Post(Action action)
        {
            if (!quit)
                queue.Add(action);
        }

        public void Quit() { quit = true; queue.Add(() => { }); }

        /// <summary>Runs posted actions until Quit.</summary>
        public void Loop()
        {
            while (!quit)
                RunOne(Timeout.InfiniteTimeSpan);
        }

        /// <summary>Runs posted actions until the condition holds, the looper quits or the time is up; returns the condition.</summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (!condition() && !quit)
            {
                var left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) break;
                RunOne(left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
            }
            return condition();
        }

        /// <summary>Runs what is queued and what it posts, until the queue stays empty for the idle time or the longest time is up.</summary>
        public void RunPending(TimeSpan idle, TimeSpan longest)
        {
            var end = DateTime.UtcNow + longest;
            while (!quit && DateTime.UtcNow < end && RunOne(idle)) { }
        }

        bool RunOne(TimeSpan wait)
        {
            if (!queue.TryTake(out var action, wait))
                return false;
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (!Android.Runtime.AndroidEnvironment.RaiseUnhandled(e))
                    Console.Error.WriteLine(e);
            }
            return true;
        }
    }

    class LooperSynchronizationContext : SynchronizationContext
    {
        readonly Looper looper;
        public LooperSynchronizationContext(Looper looper) { this.looper = looper; }
        public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (looper.IsCurrentThread) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                looper.Post(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }
        public override SynchronizationContext CreateCopy() => this;
    }
}
