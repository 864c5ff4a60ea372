/*
 * Wraps an inner masked entry named txt in a ContentView and exposes its settings as bindable
 * properties. Each property's changed callback pushes the new value into txt, either by setting a
 * member of txt directly (IsReadOnly, Text, Mask, FontSize) or through EntryOptionsEffect settings
 * attached to txt (Uppercase, AllowedChars, DisableVirtualKeyboard). Text flows both ways: a
 * change from outside is written into txt, and typing in txt is copied back into Text.
 */
using Raven.ScannerDiesel.Core.Xaml.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaskedTextBox : ContentView, ITextBox
    {
        /// <summary>
        /// The default of false keeps the virtual keyboard available; only a later value change
        /// reaches EntryOptionsEffect through the callback.
        /// </summary>
        public static readonly BindableProperty DisableVirtualKeyboardProperty = BindableProperty.Create(
            nameof(DisableVirtualKeyboard),
            typeof(bool),
            typeof(MaskedTextBox),
            false,
            BindingMode.OneWay,
            null,
            DisableVirtualKeyboardPropertyChanged);
        public static readonly BindableProperty AllowedCharsProperty = BindableProperty.Create(
            nameof(AllowedChars),
            typeof(string),
            typeof(MaskedTextBox),
            null,
            BindingMode.OneWay,
            null,
            AllowedCharsPropertyChanged);
        public static readonly BindableProperty UppercaseProperty = BindableProperty.Create(
            propertyName: nameof(Uppercase),
            returnType: typeof(bool),
            declaringType: typeof(MaskedTextBox),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: UppercasePropertyChanged);
        public static readonly BindableProperty IsReadOnlyProperty = BindableProperty.Create(
            nameof(IsReadOnly),
            typeof(bool),
            typeof(MaskedTextBox),
            null,
            BindingMode.OneWay,
            null,
            IsReadOnlyPropertyChanged);
        /// <summary>
        /// TwoWay is the default mode so that edits copied back from txt by Txt_TextChanged also
        /// reach a bound source without the binding having to ask for it.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text),
            typeof(string),
            typeof(MaskedTextBox),
            null,
            BindingMode.TwoWay,
            null,
            TextPropertyChanged);
        public static readonly BindableProperty MaskProperty = BindableProperty.Create(
            nameof(Mask),
            typeof(string),
            typeof(MaskedTextBox),
            null,
            BindingMode.OneWay,
            null,
            MaskPropertyChanged);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
            nameof(FontSize),
            typeof(double),
            typeof(MaskedTextBox),
            null,
            BindingMode.OneWay,
            null,
            FontSizePropertyChanged);

        public MaskedTextBox()
        {
            // This has to run before the subscription below, because it builds txt from the XAML.
            InitializeComponent();

            txt.TextChanged += Txt_TextChanged;
        }

        /// <summary>
        /// Copies the text typed into txt into Text.
        /// </summary>
        private void Txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The inequality check ends the round trip: assigning Text runs TextPropertyChanged,
            // which writes the same string back into txt and raises this handler again, but then
            // Text equals txt.Text and nothing more is assigned. For example, typing "7" into an
            // empty box makes Text "7" once, and the echoed event stops here.
            if (Text != txt.Text) Text = txt.Text;
        }

        public bool Uppercase
        {
            get => (bool) GetValue(UppercaseProperty);
            set => SetValue(UppercaseProperty, value);
        }

        private static void UppercasePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The bindable is checked to be a MaskedTextBox before its txt is used, and newValue
            // is unboxed as a bool for the effect.
            if (bindable is MaskedTextBox maskedTextBox) EntryOptionsEffect.SetUppercase(maskedTextBox.txt, (bool) newValue);
        }

        public string AllowedChars
        {
            get => (string) GetValue(AllowedCharsProperty);
            set => SetValue(AllowedCharsProperty, value);
        }

        private static void AllowedCharsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The string is handed to the effect unchanged, including null.
            if (bindable is MaskedTextBox maskedTextBox) EntryOptionsEffect.SetAllowedChars(maskedTextBox.txt, (string) newValue);
        }

        public bool DisableVirtualKeyboard
        {
            get => (bool) GetValue(DisableVirtualKeyboardProperty);
            set => SetValue(DisableVirtualKeyboardProperty, value);
        }

        private static void DisableVirtualKeyboardPropertyChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            if (bindable is MaskedTextBox maskedTextBox)
                EntryOptionsEffect.SetDisableVirtualKeyboard(maskedTextBox.txt, (bool) newValue);
        }

        public bool IsReadOnly
        {
            get => (bool) GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        private static void IsReadOnlyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Read-only state is set on txt itself rather than through the effect.
            if (bindable is MaskedTextBox maskedTextBox) maskedTextBox.txt.IsReadOnly = (bool) newValue;
        }

        public string Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        private static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Writing txt.Text here raises txt's TextChanged, which Txt_TextChanged then ignores
            // because both values already match.
            if (bindable is MaskedTextBox maskedTextBox) maskedTextBox.txt.Text = (string) newValue;
        }

        public string Mask
        {
            get => (string) GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        private static void MaskPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The mask string is stored on txt unchanged; this class does not read or apply it.
            if (bindable is MaskedTextBox maskedTextBox) maskedTextBox.txt.Mask = (string) newValue;
        }

        public double FontSize
        {
            get => (double) GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        private static void FontSizePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is MaskedTextBox maskedTextBox) maskedTextBox.txt.FontSize = (double) newValue;
        }

        /// <summary>
        /// Gives input focus to the inner entry, since txt is the part that actually takes
        /// keystrokes.
        /// </summary>
        public void FocusTextBox() => txt.Focus();

        /// <summary>
        /// Reports focus from txt, the part that takes typing.
        /// </summary>
        public bool IsTextBoxFocused => txt.IsFocused;
    }
}
