/*
 * Turns any content into a pressable button. A press effect reports touch down and release to the
 * two handlers at the end. A press is accepted only while the control is enabled: it sets
 * IsPressed and raises Pressed. The release that follows clears IsPressed, raises Released and,
 * unless it was canceled or DisableTapGesture is set, runs Command with CommandParameter.
 * IsEnabled follows Command.CanExecute through a CanExecuteChanged subscription, which moves to
 * the new command whenever Command is replaced.
 */
using NLog;
using Raven.ScannerDiesel.Core.Xaml.Effects;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContentButton : ContentView
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(ContentButton).FullName);
        /// <summary>
        /// The changing hook detaches the old command before the value switches, and the changed
        /// hook attaches the new one, so only the current command can toggle IsEnabled.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            propertyName: "Command",
            returnType: typeof(ICommand),
            declaringType: typeof(ContentButton),
            defaultValue: null,
            propertyChanged: OnCommandChanged,
            propertyChanging: OnCommandChanging);

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            propertyName: "CommandParameter",
            returnType: typeof(object),
            declaringType: typeof(ContentButton),
            defaultValue: null);

        public static readonly BindableProperty NinePatchImageProperty =
            BindableProperty.Create(
                propertyName: "NinePatchImage",
                returnType: typeof(string),
                declaringType: typeof(ContentButton),
                defaultValue: default(string));

        public event EventHandler Pressed;
        public event EventHandler Released;

        public static readonly BindableProperty IsPressedProperty = BindableProperty.Create(
            propertyName: "IsPressed",
            returnType: typeof(bool),
            declaringType: typeof(ContentButton),
            defaultValue: null);

        public ContentButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When true, a release still clears IsPressed and raises Released but never executes
        /// Command.
        /// </summary>
        public bool DisableTapGesture { get; set; }

        public string NinePatchImage
        {
            get => (string)GetValue(NinePatchImageProperty);
            set => SetValue(NinePatchImageProperty, value);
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
            get
            {
                return (bool)GetValue(IsPressedProperty);
            }
            set
            {
                SetValue(IsPressedProperty, value);
            }
        }

        /// <summary>
        /// With no command the control is always enabled. Otherwise it is enabled only while
        /// CanExecute(CommandParameter) returns true.
        /// </summary>
        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            if (Command != null)
            {
                IsEnabled = Command.CanExecute(CommandParameter);
            }
            else
            {
                IsEnabled = true;
            }
        }

        private static void OnCommandChanging(BindableObject bindable, object oldValue, object newValue)
        {
            ContentButton contentButton = (ContentButton)bindable;
            // On the first assignment oldValue is null and there is nothing to detach.
            if (oldValue != null)
            {
                ((ICommand)oldValue).CanExecuteChanged -= contentButton.OnCommandCanExecuteChanged;
            }
        }

        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ContentButton contentButton = (ContentButton)bindable;
            if (newValue is ICommand command)
            {
                command.CanExecuteChanged += contentButton.OnCommandCanExecuteChanged;
            }
            // Runs even when the new value is null or not an ICommand, so clearing Command
            // re-enables the control.
            contentButton.OnCommandCanExecuteChanged(contentButton, EventArgs.Empty);
        }

        private void PressedEventEffect_Pressed(object sender, PressedEventArgs e)
        {
            logger.Trace("PressedEventEffect_Pressed");
            // A press on a disabled control leaves IsPressed false, so the matching release
            // neither raises Released nor runs the command.
            if (IsEnabled)
            {
                IsPressed = true;
                Pressed?.Invoke(this, EventArgs.Empty);
                e.Handled = true;
            }
        }

        private void PressedEventEffect_Released(object sender, ReleasedEventArgs e)
        {
            // Only a release that follows an accepted press does anything beyond marking the event
            // handled.
            if (IsPressed)
            {
                IsPressed = false;
                Released?.Invoke(this, EventArgs.Empty);
                // A canceled release still raises Released but never runs the command.
                if (!e.Canceled)
                {
                    if (IsEnabled && !DisableTapGesture)
                    {
                        // CanExecute is checked again at release time because it may have changed
                        // since the press. A null Command yields false.
                        if (Command?.CanExecute(CommandParameter) ?? false)
                        {
                            Command?.Execute(CommandParameter);
                        }
                    }
                }
            }
            // Marked handled whether or not a press was pending.
            e.Handled = true;
        }
    }
}
