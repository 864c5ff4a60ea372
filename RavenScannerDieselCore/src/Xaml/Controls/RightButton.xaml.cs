/*
 * Makes a button that runs its bound Command with CommandParameter once when pressed and keeps
 * repeating it while held. The press handler resets the counter, runs the command and starts a 100
 * ms timer. Each timer tick advances the counter, skips the early ticks and otherwise runs the
 * command again. Release stops the timer.
 */
using NLog;
using System;
using System.Timers;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ContentView = Xamarin.Forms.ContentView;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RightButton : ContentView
    {
        #region "Propriedades"

        private static readonly NLog.Logger logger = LogManager.GetLogger(typeof(RightButton).FullName);

        public static BindableProperty ContentButtonStyleProperty = BindableProperty.Create(propertyName: "ContentButtonStyle",
                                                returnType: typeof(Style),
                                                declaringType: typeof(RightButton),
                                                defaultValue: null);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(propertyName: "Command",
                                                returnType: typeof(ICommand),
                                                declaringType: typeof(RightButton),
                                                defaultValue: null);

        public static readonly BindableProperty CommandParameterProperty
            = BindableProperty.Create(
                nameof(CommandParameter), typeof(object), typeof(RightButton), null);

        public static readonly BindableProperty IsPressedProperty = BindableProperty.Create(propertyName: "IsPressed",
                returnType: typeof(bool),
                declaringType: typeof(RightButton),
                defaultValue: null);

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

        public bool IsPressed
        {
            get { return (bool)GetValue(IsPressedProperty); }
            set { SetValue(IsPressedProperty, value); }
        }

        /// <summary>
        /// Ticks every 100 ms between a press and the matching release.
        /// </summary>
        private readonly System.Timers.Timer repeatTimer;
        /// <summary>
        /// Number of timer ticks since the latest press; it sets how fast the repeats come.
        /// </summary>
        private int repeatCount;

        #endregion
        public RightButton()
        {
            InitializeComponent();
            // AutoReset defaults to true, so Elapsed keeps firing every 100 ms until Stop is
            // called.
            repeatTimer = new System.Timers.Timer(100);
            repeatTimer.Elapsed += this.RepeatTimer_Elapsed;
        }

        private void ContentButton_Pressed(object sender, EventArgs e)
        {
            logger.Trace("RightButton_Pressed");
            // A disabled control neither runs the command nor starts repeating.
            if (IsEnabled)
            {
                repeatCount = 0;
                Command?.Execute(CommandParameter);
                repeatTimer.Start();
            }
        }
        private void ContentButton_Released(object sender, System.EventArgs e)
        {
            logger.Trace("RightButton_Released");
            // Stops the timer whether or not the control is enabled, so a hold always ends on
            // release.
            repeatTimer.Stop();
        }

        private void RepeatTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A tick already queued when Stop ran sees Enabled false and does nothing.
            if (repeatTimer.Enabled)
            {
                repeatCount++;
                // Ticks 1, 2 and 4 are skipped, so repeats fire at 300 ms and 500 ms, then every
                // 100 ms from 600 ms on.
                if (repeatCount == 1 || (repeatCount % 2 == 0 && repeatCount < 5))
                    return;
                // Elapsed is raised on a thread-pool thread, so the command is handed to
                // Aplicativo.Instance.RunOnUIThread.
                Aplicativo.Instance.RunOnUIThread(() => Command?.Execute(CommandParameter));
            }
        }
    }
}
