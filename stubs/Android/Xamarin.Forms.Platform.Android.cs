// Stand-in for the Xamarin.Forms Android platform the app calls: Forms.Init installs plain .NET platform services and reads the
// registered renderers and effects; the page the activity shows gets them created and attached (native views draw nothing).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Installs the platform services Xamarin.Forms needs to build pages, styles and bindings, and reads the renderers and effects the app registers.</summary>
        public static void Init(Context activity, Bundle bundle)
        {
            // A new activity in the same process (the tests start one each) starts with no layout pass pending: one
            // posted to an earlier main loop that quit before running it would hold back every later one.
            var layouts = typeof(Layout).GetField("s_resolutionList", BindingFlags.NonPublic | BindingFlags.Static);
            ((System.Collections.IList)layouts.GetValue(null)).Clear();
            typeof(Layout).GetField("s_relayoutInProgress", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            if (IsInitialized) return;
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            Device.Info = new Platform.Android.AndroidDeviceInfo();
            // The idiom is fixed at Tablet here; Xamarin.Forms on a device picks phone or tablet
            // from the screen's size.
            Device.SetIdiom(TargetIdiom.Tablet);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.ResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportCellAttribute) });
            IsInitialized = true;
        }
    }

    /// <summary>Registers the renderer of an element type.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    /// <summary>Registers the renderer of a cell type.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportCellAttribute : HandlerAttribute
    {
        public ExportCellAttribute(Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    class AndroidPlatformServices : IPlatformServices
    {
        static Looper Main => Looper.MainLooper?.HasQuit == false ? Looper.MainLooper : null;
        public bool IsInvokeRequired => Main != null && !Main.IsCurrentThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light in this stub, where Xamarin.Forms reads the system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            // With no main looper, or one that has quit, the action runs at once on the calling
            // thread and IsInvokeRequired is false; Xamarin.Forms always posts it to the main
            // thread.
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

        /// <summary>
        /// Fixed sizes that ignore targetElementType and useOldSizes, unlike Xamarin.Forms, whose
        /// sizes depend on both; Medium and Default both give 18 here.
        /// </summary>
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

        /// <summary>
        /// Throws here, where Xamarin.Forms returns an isolated store for the app.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// Only writes a console line; Xamarin.Forms starts an activity to open the URI.
        /// </summary>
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
        /// <summary>
        /// Ticks on a 16 ms thread-pool timer passed to the main thread, not on the display's frame
        /// callbacks as in Xamarin.Forms.
        /// </summary>
        protected override void EnableTimer() => timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }

    class AndroidDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// A fixed 1280 by 800 screen at scale 1, where Xamarin.Forms reads the device's display
        /// metrics.
        /// </summary>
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
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage)) Platform.SetPage(application.MainPage, this);
            };
            Platform.SetPage(application.MainPage, this);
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
        void SetElement(VisualElement element);
    }

    /// <summary>
    /// Creates the renderers of the page the activity shows: for each element, the renderer registered for its type (a plain
    /// one when none is), set to its element; views added to the page later get theirs, views removed give theirs up.
    /// </summary>
    public static class Platform
    {
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static IVisualElementRenderer GetRenderer(Element bindable) => (IVisualElementRenderer)bindable?.GetValue(RendererProperty);

        internal static void SetRenderer(Element bindable, IVisualElementRenderer renderer)
        {
            bindable.SetValue(RendererProperty, renderer);
            // An element with a renderer takes part in layout.
            if (bindable is VisualElement view)
                view.IsPlatformEnabled = renderer != null;
        }

        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var type = Registrar.Registered.GetHandlerTypeForObject(element);
            var renderer = type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type)
                ? (IVisualElementRenderer)Activator.CreateInstance(type, context)
                : new DefaultRenderer(context);
            renderer.SetElement(element);
            foreach (var child in ((IElementController)element).LogicalChildren.OfType<VisualElement>())
                ((ViewGroup)renderer.View).AddView(GetRenderer(child)?.View ?? CreateRendererWithContext(child, context).View);
            return renderer;
        }

        internal static void SetPage(Page page, Context context)
        {
            if (page == null || GetRenderer(page) != null) return;
            CreateRendererWithContext(page, context);
            // Laid out on the screen, as the platform does, so that views have a size (a canvas draws once it has one).
            page.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));
            page.DescendantAdded += (s, e) =>
            {
                if (e.Element is VisualElement view && GetRenderer(view) == null)
                    (GetRenderer(view.Parent)?.View as ViewGroup)?.AddView(CreateRendererWithContext(view, context).View);
            };
            page.DescendantRemoved += (s, e) => GetRenderer(e.Element)?.View.Dispose();
        }
    }

    /// <summary>The renderer of an element whose type has none registered: a container for its children and effects.</summary>
    class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(Context context) : base(context) { }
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

    /// <summary>Renderer base: keeps the element, follows its property changes and focus requests, and attaches its platform effects.</summary>
    public abstract class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer, IEffectControlProvider where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        AView IVisualElementRenderer.View => this;
        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            Release();
            Element = element;
            if (element != null)
            {
                Platform.SetRenderer(element, this);
                element.PropertyChanged += OnElementPropertyChanged;
                element.FocusChangeRequested += OnFocusChangeRequested;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
            if (element != null)
                ((IElementController)element).EffectControlProvider = this;
        }

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
                OnRegisterEffect(platformEffect);
        }

        protected virtual void OnRegisterEffect(PlatformEffect effect) => effect.SetContainer(this);

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
        protected virtual void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e) { }

        /// <summary>Lets the element go: its effects are detached.</summary>
        void Release()
        {
            if (Element == null) return;
            Element.PropertyChanged -= OnElementPropertyChanged;
            Element.FocusChangeRequested -= OnFocusChangeRequested;
            ((IElementController)Element).EffectControlProvider = null;
            Platform.SetRenderer(Element, null);
            Element = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Release();
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected virtual TNativeView CreateNativeControl() => default(TNativeView);

        /// <summary>The element's IsFocused follows the native view's focus.</summary>
        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            if (control != null)
                control.FocusChange += (s, e) => ((IElementController)Element)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.HasFocus);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            // The base creates the native control once an element arrives; in Xamarin.Forms each
            // derived renderer calls SetNativeControl itself.
            if (e.NewElement != null && Control == null)
                SetNativeControl(CreateNativeControl());
        }

        protected override void OnRegisterEffect(PlatformEffect effect)
        {
            base.OnRegisterEffect(effect);
            effect.SetControl(Control);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Control?.Dispose();
            base.Dispose(disposing);
        }

    }

    /// <summary>The entry's text is the edit text's: what is typed there is written to the element.</summary>
    public class EntryRenderer : ViewRenderer<Entry, global::Android.Widget.EditText>, ITextWatcher
    {
        public EntryRenderer(Context context) : base(context) { }
        protected override global::Android.Widget.EditText CreateNativeControl() => new global::Android.Widget.EditText(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            // The text is copied only when the element is set; later changes to the entry's Text
            // don't reach the edit text, while the Xamarin.Forms renderer follows them.
            Control.Text = e.NewElement.Text ?? "";
            Control.AddTextChangedListener(this);
        }

        void ITextWatcher.OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count) =>
            ((IElementController)Element)?.SetValueFromRenderer(Entry.TextProperty, s.ToString());
        void ITextWatcher.BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after) { }
        void ITextWatcher.AfterTextChanged(IEditable s) { }
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        public LabelRenderer(Context context) : base(context) { }
        /// <summary>
        /// The label's text is never copied into the text view, unlike Xamarin.Forms, whose
        /// renderer shows it.
        /// </summary>
        protected override global::Android.Widget.TextView CreateNativeControl() => new global::Android.Widget.TextView(Context);
    }

    /// <summary>The native list holds an adapter over the element's rows.</summary>
    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        public ListViewRenderer(Context context) : base(context) { }
        protected override global::Android.Widget.ListView CreateNativeControl() => new global::Android.Widget.ListView(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Control.Adapter = new ListViewAdapter(Context, e.NewElement, Control);
        }
    }

    /// <summary>
    /// The rows of a list as the native list sees them: a grouped list's header, then its rows, for each group. A row's view
    /// is made by the renderer registered for its cell.
    /// </summary>
    class ListViewAdapter : Java.Lang.Object, global::Android.Widget.IListAdapter
    {
        readonly Context context;
        readonly ListView element;

        public ListViewAdapter(Context context, ListView element, global::Android.Widget.AbsListView list)
        {
            this.context = context;
            this.element = element;
            var items = ((ITemplatedItemsView<Cell>)element).TemplatedItems;
            items.CollectionChanged += (s, e) => list.RequestLayout();
            ((ITemplatedItemsList<Cell>)items).GroupedCollectionChanged += (s, e) => list.RequestLayout();
        }

        List<Cell> Cells()
        {
            var items = ((ITemplatedItemsView<Cell>)element).TemplatedItems;
            var cells = new List<Cell>();
            for (int i = 0; i < items.Count; i++)
            {
                cells.Add(items[i]);
                if (element.IsGroupingEnabled) cells.AddRange(items.GetGroup(i));
            }
            return cells;
        }

        public int Count => Cells().Count;
        public object GetItem(int position) => Cells()[position].BindingContext;

        public AView GetView(int position, AView convertView, ViewGroup parent)
        {
            var cell = Cells()[position];
            var renderer = Registrar.Registered.GetHandlerForObject<CellRenderer>(cell) ?? new CellRenderer();
            return renderer.GetCell(cell, convertView, parent, context);
        }
    }

    /// <summary>
    /// No scrolling here: a plain container, unlike the Xamarin.Forms renderer, which wraps a
    /// native scroll view.
    /// </summary>
    public class ScrollViewRenderer : VisualElementRenderer<ScrollView>
    {
        public ScrollViewRenderer(Context context) : base(context) { }
    }

    public class CellRenderer : IRegisterable
    {
        public AView GetCell(Cell item, AView convertView, ViewGroup parent, Context context) => GetCellCore(item, convertView, parent, context);

        /// <summary>
        /// Returns an empty group whatever the cell or convertView, where the Xamarin.Forms base
        /// renderer builds a view that shows the cell and reuses convertView.
        /// </summary>
        protected virtual AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context) => new ViewGroup(context);
    }

    /// <summary>A row of a ViewCell holds the renderer of the cell's view.</summary>
    public class ViewCellRenderer : CellRenderer
    {
        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            var row = new ViewGroup(context);
            var view = ((ViewCell)item).View;
            row.AddView(Platform.GetRenderer(view)?.View ?? Platform.CreateRendererWithContext(view, context).View);
            return row;
        }
    }
}
