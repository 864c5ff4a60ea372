// Test helper: Xamarin.Forms platform services for plain .NET (no renderer), and a core with a recording main view.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Dados;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

// The core and Xamarin.Forms keep global state (Aplicativo.Instance, Device.PlatformServices).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Framework
{
    /// <summary>
    /// Answers Xamarin.Forms' platform queries without a device: hashes return their input
    /// unchanged, every named size is 14, every native size is 10 by 10, and timers run on
    /// thread-pool timers.
    /// </summary>
    class TestPlatformServices : IPlatformServices
    {
        /// <summary>
        /// Installs these services for one test; Dispose puts back the ones installed before
        /// (the Android stand-in's, whose main looper may have quit with its test).
        /// </summary>
        public static IDisposable Install()
        {
            // Reading Device.PlatformServices throws InvalidOperationException when no services
            // are installed; in that case null is kept, and Dispose installs null again.
            IPlatformServices anteriores = null;
            try { anteriores = Device.PlatformServices; }
            catch (InvalidOperationException) { }
            Device.PlatformServices = new TestPlatformServices();
            // Clearing the cached default ticker makes the next Ticker.Default come from
            // CreateTicker on the services just installed.
            Ticker.SetDefault(null);
            // The provider is registered only when none is found, so repeated installs never
            // register it twice and keep one registered elsewhere.
            if (DependencyService.Get<ISystemResourcesProvider>() == null)
                DependencyService.Register<ISystemResourcesProvider, TestResources>();
            // Nothing is restored until the returned object is disposed, so callers wrap the test
            // in using.
            return new Restauracao(anteriores);
        }

        class Restauracao : IDisposable
        {
            readonly IPlatformServices anteriores;
            public Restauracao(IPlatformServices anteriores) { this.anteriores = anteriores; }
            public void Dispose()
            {
                Device.PlatformServices = anteriores;
                // The animation ticker is made again from the services put back.
                Ticker.SetDefault(null);
            }
        }

        public bool IsInvokeRequired => false;
        public string RuntimePlatform => "Test";
        /// <summary>
        /// Main-thread work runs inline on the calling thread, so posted UI actions have finished
        /// when BeginInvokeOnMainThread returns, which matches IsInvokeRequired being false.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
        public void BeginInvokeOnMainThread(Action action) => action();
        public Ticker CreateTicker() => new TestTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        /// <summary>
        /// Hashes return the input string itself, so any cache keyed on them uses the raw input.
        /// </summary>
        public string GetHash(string input) => input;
        public string GetMD5Hash(string input) => input;
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// The stream is null, so any image or resource fetched by URI comes back empty.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(null);
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) { }
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            // Each tick runs the callback on a thread-pool thread, with the first tick after one
            // interval; when the callback returns false, the timer disposes itself. The lambda
            // reaches timer through the closure.
            timer = new Timer(_ => { if (!callback()) timer.Dispose(); }, null, interval, interval);
        }
        public void QuitApplication() { }
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(10, 10));
    }

    // Animations run on a timer thread; nothing is drawn.
    class TestTicker : Ticker
    {
        Timer timer;
        /// <summary>
        /// SendSignals runs every millisecond on the thread pool while animations are active;
        /// DisableTimer uses ?. so it also works when no timer was made.
        /// </summary>
        protected override void EnableTimer() => timer = new Timer(_ => SendSignals(), null, 1, 1);
        protected override void DisableTimer() => timer?.Dispose();
    }

    class TestResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// Main view that records what the core asks it to show.
    /// </summary>
    class RecordingMainView : IMainView
    {
        /// <summary>
        /// One entry per call, in call order, written as kind:TypeName; for example, showing a view
        /// of type MenuPrincipal adds "show:MenuPrincipal".
        /// </summary>
        public readonly List<string> Log = new List<string>();
        public IView Current;
        public bool ExibirBarraDeStatus { get; set; }
        public event EventHandler CurrentViewChanging;
        public void SetStatusBarView(IView StatusBarView) => Log.Add("status:" + StatusBarView.GetType().Name);
        public void AddView(IView View) => Log.Add("add:" + View.GetType().Name);
        public Task ShowView(IView View) { Current = View; Log.Add("show:" + View.GetType().Name); return Task.CompletedTask; }
        /// <summary>
        /// The returned task completes after about 5 ms, so a caller awaiting the dialog resumes on
        /// another turn, not inline.
        /// </summary>
        public Task ShowDialogView(IDialogView View) { Log.Add("dialog:" + View.GetType().Name); return Task.Delay(5); }
        public Task CloseDialogView(IDialogView View) { Log.Add("close:" + View.GetType().Name); return Task.CompletedTask; }
        public void Finish() => Log.Add("finish");
        /// <summary>
        /// Sub-views are not logged; the host shows them itself.
        /// </summary>
        public Task ShowSubView(ISubView view, ISubViewHost host) => host.ShowSubView(view);
    }

    class TestAplicativo : Aplicativo
    {
        /// <summary>
        /// Static and shared by every instance, so it must be set before the core reads
        /// DebugKeyPath.
        /// </summary>
        public static string ChaveDebug;
        public TestAplicativo(IMainView view) : base(view) { }
        protected override string DebugKeyPath => ChaveDebug;
        protected override Database InitializeDatabase() => null;
    }
}
