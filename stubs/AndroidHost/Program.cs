// Stand-in for the Android OS: creates the application and MainActivity, runs their lifecycle on a main looper,
// prints the page the app shows as text and takes one typed command per line (tap, type, back, quit).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Android.OS;
using Android.Runtime;
using Raven.ScannerDiesel.Core.ViewsXF;
using Scanner3.Droid;
using Xamarin.Forms;

namespace AndroidHost
{
    public class Host
    {
        static readonly TimeSpan Espera = TimeSpan.FromSeconds(15);

        public MainActivity Activity { get; private set; }
        public Looper Looper { get; private set; }
        public bool Finished => Activity.IsFinishing || Looper.HasQuit;
        public Page Page => Application.Current?.MainPage;

        /// <summary>Called when the app is about to replace what it shows (the screen is drawn once more before).</summary>
        public event Action ViewChanging;

        /// <summary>
        /// Prepares the main looper on this thread, creates the application and the activity and runs
        /// them to resumed (with createOnly, the activity is only created: the app is loaded, not started).
        /// </summary>
        public void Start(bool createOnly = false)
        {
            Looper.PrepareMainLooper();
            Looper = Looper.MainLooper;
            new Scanner3.Droid.AppContext(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
            Activity = new MainActivity();
            Activity.PerformCreate(null);
            if (Page is IMainView mainView)
                mainView.CurrentViewChanging += (s, e) => ViewChanging?.Invoke();
            if (createOnly) return;
            Activity.PerformStart();
            Activity.PerformResume();
        }

        /// <summary>Pauses, stops and destroys the activity.</summary>
        public void Stop()
        {
            Activity.PerformPause();
            Activity.PerformStop();
            Activity.PerformDestroy();
        }

        /// <summary>Runs the app's work until it has been idle for the given time (animations run on: at most a second).</summary>
        public void RunIdle(double seconds = 0.3) => Looper.RunPending(TimeSpan.FromSeconds(seconds), TimeSpan.FromSeconds(Math.Max(1, seconds)));

        public bool RunUntil(Func<bool> condition, TimeSpan? timeout = null) => Looper.RunUntil(condition, timeout ?? Espera);

        /// <summary>Waits until an item with that text or name shows, then touches it.</summary>
        public string Tap(string key)
        {
            PageItem item = null;
            RunUntil(() => (item = PageText.Find(Page, key, i => i.Tap != null)) != null);
            if (item == null) return $"nothing to tap named '{key}'";
            item.Tap();
            return null;
        }

        public string Type(string key, string text)
        {
            PageItem item = null;
            RunUntil(() => (item = PageText.Find(Page, key, i => i.Kind == "entry")) != null);
            if (item == null) return $"no entry named '{key}'";
            ((InputView)item.Element).Text = text;
            return null;
        }

        /// <summary>Runs one command line; returns an error text, or null.</summary>
        public string Execute(string line)
        {
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0].ToLowerInvariant())
            {
                case "tap":
                    return Tap(arg);
                case "type":
                    var typeArgs = arg.Split(' ', 2);
                    return Type(typeArgs[0], typeArgs.Length > 1 ? typeArgs[1] : "");
                case "back":
                    Activity.OnBackPressed();
                    return null;
                case "quit":
                    Activity.Finish();
                    return null;
                default:
                    return $"unknown command '{parts[0]}' (tap <text or name>, type <entry> <text>, back, quit)";
            }
        }

        static int Main(string[] args)
        {
            var host = new Host();
            string shown = null;
            void Show()
            {
                var text = PageText.Render(host.Page);
                if (text != shown)
                    Console.Write(shown = text);
            }
            host.ViewChanging += Show;
            host.Start();

            // Commands are read on their own thread, so the app keeps running while none is typed.
            var input = new BlockingCollection<string>();
            new Thread(() =>
            {
                string l;
                while ((l = Console.ReadLine()) != null) input.Add(l);
                input.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!host.Finished)
            {
                host.RunIdle(0.3);
                if (host.Finished) break;
                Show();
                if (input.TryTake(out var line, 100))
                {
                    Console.WriteLine($"> {line}");
                    var error = host.Execute(line);
                    if (error != null) Console.WriteLine(error);
                }
                else if (input.IsCompleted)
                {
                    host.RunIdle(2);
                    break;
                }
            }
            if (!host.Looper.HasQuit)
            {
                host.RunIdle();
                Show();
                host.Stop();
            }
            Console.WriteLine(Android.OS.Process.LastSignal == Signal.Kill ? "[android] process killed" : "[android] activity finished");
            return 0;
        }
    }
}
