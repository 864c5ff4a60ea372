/*
 * Turns a Label into a tappable button: a tap recognizer added in the constructor runs the bound
 * Command with CommandParameter, and IsEnabled follows the command's CanExecute. The changing and
 * changed callbacks move the CanExecuteChanged subscription from the old command to the new one.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    public class LabelButton : Label
    {
        #region bindable

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            propertyName: "Command",
            returnType: typeof(ICommand),
            declaringType: typeof(LabelButton),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanging: OnCommandChanging,
            propertyChanged: OnCommandChanged
        );

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            propertyName: "CommandParameter",
            returnType: typeof(object),
            declaringType: typeof(LabelButton),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay
        );

        #endregion

        #region constructor

        public LabelButton()
        {
            // click
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += Control_Tapped;
            GestureRecognizers.Add(tapGestureRecognizer);
        }

        void Control_Tapped (object sender, EventArgs e)
        {
            // Only IsEnabled is checked here, so a tap runs the command whenever the last
            // CanExecute result, or a manual IsEnabled value, allows it. With no command, a tap
            // does nothing.
            if (IsEnabled) Command?.Execute(CommandParameter);
        }

        #endregion

        #region command

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// IsEnabled is recomputed from CanExecute using the current CommandParameter, and a null
        /// command leaves the label enabled.
        /// </summary>
        void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            if (Command != null)
                this.IsEnabled = Command.CanExecute(CommandParameter);
            else
                this.IsEnabled = true;
        }

        static void OnCommandChanging(BindableObject bindable, object oldValue, object newValue)
        {
            var ctrl = (LabelButton)bindable;
            // Without this unsubscribe, the old command would still call this label's handler and
            // overwrite IsEnabled.
            if (oldValue != null)
            {
                ((ICommand)oldValue).CanExecuteChanged -= ctrl.OnCommandCanExecuteChanged;
            }
        }

        static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var ctrl = (LabelButton)bindable;
            if (newValue is ICommand command)
            {
                command.CanExecuteChanged += ctrl.OnCommandCanExecuteChanged;
            }
            // This runs even when the new value is null, so clearing the command resets IsEnabled
            // to true. A new command whose CanExecute returns false disables the label at once.
            ctrl.OnCommandCanExecuteChanged(ctrl, EventArgs.Empty);
        }

        #endregion
    }
}
