/*
 * A press-and-hold button: pressing runs the bound command once and starts a 100 ms timer, timer
 * ticks may run the command again on the UI thread, and releasing stops the timer. The bindable
 * properties hold text, colour, font size, style, layout options and the command with its
 * parameter, each read and written through a plain property wrapper. The press handler, the tick
 * handler and the release handler share the timer and a tick counter. The press resets the
 * counter, so each hold starts the same slow-then-fast pattern.
 */
using System.Timers;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Logger = NLog.Logger;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RepeatButton : ContentView
    {
        private static readonly Logger logger = NLog.LogManager.GetLogger(typeof(RepeatButton).FullName);
        /// <summary>
        /// Text and the other appearance properties are one-way with no change callback, so setting
        /// them runs no code in this class.
        /// </summary>
        public static BindableProperty TextProperty =
            BindableProperty.Create(
                propertyName: nameof(Text),
                returnType: typeof(string),
                declaringType: typeof(RepeatButton),
                defaultValue: "",
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: null);

        public static BindableProperty TextColorProperty =
            BindableProperty.Create(
                propertyName: nameof(TextColor),
                returnType: typeof(Color),
                declaringType: typeof(RepeatButton),
                defaultValue: Color.Black,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: null);

        public static BindableProperty FontSizeProperty =
            BindableProperty.Create(
                propertyName: nameof(FontSize),
                returnType: typeof(double),
                declaringType: typeof(RepeatButton),
                defaultValue: 12.0,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: null);

		public static BindableProperty ContentButtonStyleProperty =
			BindableProperty.Create(
				propertyName: nameof(ContentButtonStyle),
				returnType: typeof(Style),
				declaringType: typeof(RepeatButton),
				defaultValue: null,
				defaultBindingMode: BindingMode.OneWay,
				propertyChanged: null);

		/// <summary>
		/// Command runs both on press and on repeating ticks; when it is null nothing runs, but the
		/// timer still starts and ticks.
		/// </summary>
		public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(
                propertyName: nameof(Command),
                returnType: typeof(ICommand),
                declaringType: typeof(RepeatButton),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(
                propertyName: nameof(CommandParameter),
                returnType: typeof(object),
                declaringType: typeof(RepeatButton),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: null);

        public static readonly BindableProperty TextHorizontalOptionsProperty =
            BindableProperty.Create(
                propertyName: nameof(TextHorizontalOptions),
                returnType: typeof(LayoutOptions),
                declaringType: typeof(SimpleButton),
                defaultValue: LayoutOptions.Center,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: null);

        public static readonly BindableProperty TextVerticalOptionsProperty =
            BindableProperty.Create(
                propertyName: nameof(TextVerticalOptions),
                returnType: typeof(LayoutOptions),
                declaringType: typeof(SimpleButton),
                defaultValue: LayoutOptions.Center,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: null);

        public static readonly BindableProperty IsPressedProperty =
            BindableProperty.Create(
                propertyName: nameof(IsPressed),
                returnType: typeof(bool),
                declaringType: typeof(SimpleButton),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: null);

		/// <summary>
		/// Raises Elapsed on a thread-pool thread rather than the UI thread, which is why ticks
		/// send the command back to the UI thread.
		/// </summary>
		private System.Timers.Timer repeatTimer;
        /// <summary>
        /// Counts ticks since the last press; the press handler and the tick handler both use it.
        /// </summary>
        private int repeatCount;

        public RepeatButton()
        {
            InitializeComponent();

            // The interval is in milliseconds; the timer is created stopped and starts only on
            // press.
            repeatTimer = new System.Timers.Timer(interval: 100);
            repeatTimer.Elapsed += RepeatTimer_Elapsed;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

		public Style ContentButtonStyle
		{
			get => (Style)GetValue(ContentButtonStyleProperty);
			set => SetValue(ContentButtonStyleProperty, value);
		}

		public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public LayoutOptions TextHorizontalOptions
        {
            get => (LayoutOptions)GetValue(TextHorizontalOptionsProperty);
            set => SetValue(TextHorizontalOptionsProperty, value);
        }

        public LayoutOptions TextVerticalOptions
        {
            get => (LayoutOptions)GetValue(TextVerticalOptionsProperty);
            set => SetValue(TextVerticalOptionsProperty, value);
        }

        public bool IsPressed
        {
            get => (bool)GetValue(IsPressedProperty);
            set => SetValue(IsPressedProperty, value);
        }


        void ContentButton_Pressed(object sender, System.EventArgs e)
        {
            logger.Trace("ContentButton_Pressed");

            // A disabled control neither runs the command nor starts repeating.
            if (IsEnabled)
            {
                // Resetting before Start makes the skip pattern in the tick handler begin again
                // from the first tick of this hold.
                repeatCount = 0;
                // The first run happens at once on press, not on a tick.
                Command?.Execute(CommandParameter);
                repeatTimer.Start();
            }
        }

        void ContentButton_Released(object sender, System.EventArgs e)
        {
            logger.Trace("ContentButton_Released");

            // Stopping ends repetition, but a tick already under way can still arrive afterwards;
            // the Enabled check in the tick handler drops it.
            repeatTimer.Stop();
        }

        private void RepeatTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Enabled is false after Stop, so a tick delivered late after release is ignored.
            if (repeatTimer.Enabled)
            {
                repeatCount++;
                // Skipping ticks 1, 2 and 4 gives an initial delay. With 100 ms ticks after a
                // press at 0 ms, the command runs at 0, 300 and 500 ms. From count 5 no tick is
                // skipped, so it then runs on every tick from 600 ms onward.
                if (repeatCount == 1 || (repeatCount % 2 == 0 && repeatCount < 5))
                {
                    return;
                }

                // Execute is sent to the UI thread because the tick handler runs on a timer
                // thread.
                Aplicativo.Instance.RunOnUIThread(() =>
                {
                    Command?.Execute(CommandParameter);
                });
            }
        }
    }
}
