/*
 * Backs a XAML-defined content view with bindable properties for text, colour, font size, style,
 * text layout, a command with its parameter and a pressed flag, so pages can set or data-bind
 * them. Each CLR property only reads or writes its BindableProperty through GetValue and SetValue,
 * so bindings, styles and code all share one stored value per instance.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleButton : ContentView
    {
        /// <summary>
        /// The default is an empty string, so Text reads as empty rather than null until something
        /// sets it.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SimpleButton), "");
        public static BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SimpleButton), Color.Black);
        /// <summary>
        /// The default must be the double literal 12.0; an int 12 would not match the declared
        /// double type when the property is created.
        /// </summary>
        public static BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SimpleButton), 12.0);
        /// <summary>
        /// A null default means no style is applied until a caller supplies one.
        /// </summary>
        public static BindableProperty ContentButtonStyleProperty = BindableProperty.Create(nameof(ContentButtonStyle), typeof(Style), typeof(SimpleButton), null);
        /// <summary>
        /// When unset, Command reads as null.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SimpleButton), null);
        /// <summary>
        /// The parameter is typed as object, so any value can be stored with the command.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(SimpleButton), null);

        /// <summary>
        /// Both text alignments default to Center, centring the text in each direction unless
        /// overridden.
        /// </summary>
        public static readonly BindableProperty TextHorizontalOptionsProperty = BindableProperty.Create(nameof(TextHorizontalOptions), typeof(LayoutOptions), typeof(SimpleButton), LayoutOptions.Center);
        public static readonly BindableProperty TextVerticalOptionsProperty = BindableProperty.Create(nameof(TextVerticalOptions), typeof(LayoutOptions), typeof(SimpleButton), LayoutOptions.Center);
        public static readonly BindableProperty IsPressedProperty = BindableProperty.Create(nameof(IsPressed), typeof(bool), typeof(SimpleButton), null);

        public SimpleButton()
        {
            // Loads the markup, which the XamlCompilation attribute compiles at build time.
            InitializeComponent();

        }

        public string Text
        {
            set { SetValue(TextProperty, value); }
            get { return (string)GetValue(TextProperty); }
        }

        public Color TextColor
        {
            set { SetValue(TextColorProperty, value); }
            get { return (Color)GetValue(TextColorProperty); }
        }

        public double FontSize
        {
            set { SetValue(FontSizeProperty, value); }
            get { return (double)GetValue(FontSizeProperty); }
        }

        public Style ContentButtonStyle
        {
            set { SetValue(ContentButtonStyleProperty, value); }
            get { return (Style)GetValue(ContentButtonStyleProperty); }
        }
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            // No cast is needed here because the property's type is already object.
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public LayoutOptions TextHorizontalOptions
        {
            set { SetValue(TextHorizontalOptionsProperty, value); }
            get { return (LayoutOptions)GetValue(TextHorizontalOptionsProperty); }
        }

        public LayoutOptions TextVerticalOptions
        {
            set { SetValue(TextVerticalOptionsProperty, value); }
            get { return (LayoutOptions)GetValue(TextVerticalOptionsProperty); }
        }

        public bool IsPressed
        {
            set { SetValue(IsPressedProperty, value); }
            get { return (bool)GetValue(IsPressedProperty); }
        }
    }
}
