/*
 * A XAML-defined content view that carries a string image name and a content padding as bindable
 * properties for its markup to bind against, and passes its own binding context down to its
 * content. The context is handed down only when the content has none of its own, so content that
 * was given a context keeps it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BackgroundPanel : ContentView
    {
        public BackgroundPanel()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Nothing happens while Content is null, so a context set before any content exists is
            // not copied over here.
            if (Content != null && Content.BindingContext == null)
            {
                Content.BindingContext = BindingContext;
            }
        }

        /// <summary>
        /// Defaults to null and flows one way, from the binding source to this panel.
        /// </summary>
        public static readonly BindableProperty NinePatchImageProperty =
              BindableProperty.Create(propertyName: "NinePatchImage",
                                      returnType: typeof(string),
                                      declaringType: typeof(BackgroundPanel),
                                      defaultValue: null,
                                      defaultBindingMode: BindingMode.OneWay);

        public string NinePatchImage
        {
            set { SetValue(NinePatchImageProperty, value); }
            get { return (string)GetValue(NinePatchImageProperty); }
        }

        /// <summary>
        /// With nothing set, the padding is 5 on every side.
        /// </summary>
        public static readonly BindableProperty ContentPaddingProperty =
              BindableProperty.Create(propertyName: "ContentPadding",
                                      returnType: typeof(Thickness),
                                      declaringType: typeof(BackgroundPanel),
                                      defaultValue: new Thickness(5),
                                      defaultBindingMode: BindingMode.OneWay);

        public Thickness ContentPadding
        {
            set { SetValue(ContentPaddingProperty, value); }
            get { return (Thickness)GetValue(ContentPaddingProperty); }
        }
    }
}
