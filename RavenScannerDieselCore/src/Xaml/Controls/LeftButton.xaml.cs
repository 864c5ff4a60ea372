/*
 * Turns the content button into an auto-repeating command trigger. Pressing runs Command once and
 * starts a 100 ms timer. While the button stays down, timer ticks run the command again until
 * release stops the timer. Ticks arrive off the UI thread, so each repeat is sent back to the UI
 * thread before Command runs.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NLog;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Util;

namespace Raven.ScannerDiesel.Core.Xaml.Controls {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LeftButton : ContentView {
		readonly static Logger logger = LogManager.GetLogger(typeof(LeftButton).FullName);

		public static BindableProperty ContentButtonStyleProperty = BindableProperty.Create("ContentButtonStyle", typeof(Style), typeof(LeftButton));
		public static readonly BindableProperty CommandProperty      = BindableProperty.Create("Command",      typeof(ICommand), typeof(LeftButton));
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(LeftButton));
		public static readonly BindableProperty IsPressedProperty        = BindableProperty.Create("IsPressed",        typeof(bool),    typeof(LeftButton));
		readonly System.Timers.Timer repeatTimer;
		
		/// <summary>
		/// Counts ticks since the last press and is reset on each press; it is used to slow down
		/// the first repeats.
		/// </summary>
		int repeatCount;

		public LeftButton() {
			InitializeComponent();
			repeatTimer = new System.Timers.Timer(100);
			repeatTimer.Elapsed += RepeatTimer_Elapsed;
		}

		public Style ContentButtonStyle {
			get => (Style)GetValue(ContentButtonStyleProperty);
			set => SetValue(ContentButtonStyleProperty, value);
		}

		public ICommand Command {
			get => (ICommand)GetValue(CommandProperty);
			set => SetValue(CommandProperty, value);
		}

		public object CommandParameter {
			get => GetValue(CommandParameterProperty);
			set => SetValue(CommandParameterProperty, value);
		}

		public bool IsPressed {
			get => (bool)GetValue(IsPressedProperty);
			set => SetValue(IsPressedProperty, value);
		}

		/// <summary>
		/// When the control is disabled, no command runs and the timer is never started.
		/// </summary>
		void ContentButton_Pressed(object sender, EventArgs e) {
			logger.Trace("LeftButton_Pressed");
			if (IsEnabled) {
				repeatCount = 0;
				Command?.Execute(CommandParameter);
				repeatTimer.Start();
			}
		}

		void ContentButton_Released(object sender, EventArgs e) {
			logger.Trace("LeftButton_Released");
			repeatTimer.Stop();
		}

		void RepeatTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
			// A tick that was already raised when Stop ran can still arrive, so checking Enabled
			// keeps a late tick from firing after release.
			if (repeatTimer.Enabled) {
				repeatCount++;
				// Skips ticks 1, 2 and 4. With 100 ms ticks the command repeats at about 300 and
				// 500 ms, then every 100 ms from 600 ms on.
				if (repeatCount == 1 || ((repeatCount % 2) == 0 && repeatCount < 5))
					return;
				Aplicativo.Instance.RunOnUIThread(() => {
					Command?.Execute(CommandParameter);
				});
			}
		}
    }
}
