// Stand-in for the Xamarin.Forms Android platform the app calls: Forms.Init installs plain .NET platform services; renderers compile but are not run.
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Installs the platform services Xamarin.Forms needs to build pages, styles and bindings.</summary>
        public static void Init(Context activity, Bundle bundle)
        {
            if (IsInitialized) return;
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            Device.Info = new Platform.Android.AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Tablet);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.ResourcesProvider>();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    class AndroidPlatformServices : IPlatformServices
    {
        static Looper Main => Looper.MainLooper?.HasQuit == false ? Looper.MainLooper : null;
        public bool IsInvokeRequired => Main != null && !Main.IsCurrentThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            if (Main == null) action();
            else Main.Post(action);
        }

        public Ticker CreateTicker() => new AndroidTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            var sb = new StringBuilder();
            foreach (var b in MD5.HashData(Encoding.UTF8.GetBytes(input)))
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 96;
                default: return 18;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new System.Net.Http.HttpClient())
                return await client.GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Console.WriteLine($"[android] open {uri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback()) timer.Dispose();
                else timer.Change(interval, Timeout.InfiniteTimeSpan);
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() { }

        /// <summary>Nothing is measured here: every native view asks for no room.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    class AndroidTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() => timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }

    class AndroidDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1280, 800);
        public override Size ScaledScreenSize => new Size(1280, 800);
        public override double ScalingFactor => 1;
    }

    class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.BodyStyleKey, Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                dictionary[key] = new Style(typeof(Label));
            return dictionary;
        }
    }

    /// <summary>An activity that hosts a Xamarin.Forms application: it starts, sleeps and resumes it with the activity.</summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public Application FormsApplication { get; private set; }

        protected void LoadApplication(Application application)
        {
            FormsApplication = application;
            Application.Current = application;
        }

        protected override void OnStart()
        {
            base.OnStart();
            FormsApplication?.SendStart();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (resumedOnce) FormsApplication?.SendResume();
            resumedOnce = true;
        }
        bool resumedOnce;

        protected override void OnStop()
        {
            base.OnStop();
            FormsApplication?.SendSleep();
        }

        public override void OnBackPressed()
        {
            if (FormsApplication?.MainPage?.SendBackButtonPressed() != true)
                Finish();
        }
    }

    public interface IPopupTrigger
    {
        bool ShowPopupOnFocus { get; set; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        AView View { get; }
    }

    public static class Platform
    {
        /// <summary>Nothing is rendered here, so no element has a renderer.</summary>
        public static IVisualElementRenderer GetRenderer(Element bindable) => null;
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class PlatformEffect : PlatformEffect<ViewGroup, AView> { }

    /// <summary>Renderer base: the element and native control are kept; nothing draws them here.</summary>
    public abstract class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        AView IVisualElementRenderer.View => this;

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null) element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected virtual TNativeView CreateNativeControl() => default(TNativeView);

        protected void SetNativeControl(TNativeView control) => Control = control;

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(CreateNativeControl());
        }

        protected virtual void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e) { }
    }

    public class EntryRenderer : ViewRenderer<Entry, global::Android.Widget.EditText>
    {
        public EntryRenderer(Context context) : base(context) { }
        protected override global::Android.Widget.EditText CreateNativeControl() => new global::Android.Widget.EditText(Context);
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        public LabelRenderer(Context context) : base(context) { }
        protected override global::Android.Widget.TextView CreateNativeControl() => new global::Android.Widget.TextView(Context);
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        public ListViewRenderer(Context context) : base(context) { }
        protected override global::Android.Widget.ListView CreateNativeControl() => new global::Android.Widget.ListView(Context);
    }

    public class ScrollViewRenderer : global::Android.Widget.ScrollView
    {
        public ScrollViewRenderer(Context context) : base(context) { }
    }

    public class CellRenderer
    {
        protected virtual AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context) => new ViewGroup(context);
    }

    public class ViewCellRenderer : CellRenderer { }
}
