/*
 * A base on-screen keypad whose KeyPressedCommand receives each key as a string. The command first
 * focuses TargetInput, then sends the key through the keyboard service: "-" deletes, "<" and ">"
 * move the cursor, and any other string is typed as text. "OK" and "CANCELAR" call virtual hooks
 * that subclasses override. AllowedChars limits which keys the command may execute.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Services;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Controls.Teclados
{
    public class BaseTeclado : ContentView
    {

        public static readonly BindableProperty TargetInputProperty =
            BindableProperty.Create(nameof(TargetInput), typeof(View), typeof(BaseTeclado), null, BindingMode.TwoWay);

    
        private string _AllowedChars;
        public string AllowedChars
        {
            get => _AllowedChars;
            set
            {
                _AllowedChars = value;

                // Re-raising CanExecuteChanged lets bound key buttons re-query CanExecute under
                // the new set. The null-conditional skips this while the command is still unset.
                KeyPressedCommand?.RaiseCanExecuteChanged();
            }
        }


        public AsyncDelegateCommand<string> KeyPressedCommand { get; private set; }

        /// <summary>
        /// Resolved once per keypad instance, when the field is initialised.
        /// </summary>
        IKeyboardService kbService = Aplicativo.Instance.GetService<IKeyboardService>();

        public BaseTeclado()
        {
            KeyPressedCommand = new AsyncDelegateCommand<string>(OnKeyPressed, CanExecute);
        }


        public View TargetInput
        {
            get => (View)GetValue(TargetInputProperty);
            set => SetValue(TargetInputProperty, value);
        }

        /// <summary>
        /// Focusing first makes the keystroke land in the target. A target that already has focus
        /// is left alone. With no target, neither branch runs and the key still goes to the
        /// keyboard service.
        /// </summary>
        private Task OnKeyPressed(string par)
        {
            //Se vier associado
           

            if (TargetInput is ITextBox tbox && !tbox.IsTextBoxFocused)
            {
                tbox.FocusTextBox();
            }
            else 
            if(!(TargetInput is ITextBox) && TargetInput != null && !TargetInput.IsFocused)
            {
                TargetInput.Focus();
            }

            switch (par)
            {
                case "OK":
                    OkPressed();
                    break;
                case "CANCELAR":
                    CancelarPressed();
                    break;
                case "-":
                    kbService.SendDel();
                    break;
                case "<":
                    kbService.SendLeft();
                    break;
                case ">":
                    kbService.SendRight();
                    break;
                // Any unmatched string, including one of several characters, is sent whole as
                // text.
                default:
                    kbService.SendText(par);
                    break;
            }


            // All the work is synchronous, so an already-completed task is returned.
            return Task.CompletedTask;
        }

        protected virtual void OkPressed()
        {

        }

        protected virtual void CancelarPressed()
        {

        }


       

        private bool CanExecute(string arg)
        {
            // With no AllowedChars set, every key is allowed.
            if(AllowedChars == null)
            {
                return true;
            }

            // OK, Cancel, delete and cursor keys stay enabled even when AllowedChars would exclude them.
            if(arg == "-" || arg == "<" || arg == ">" || arg == "OK" || arg == "CANCELAR")
            {
                return true;
            }

            // This is a substring check: with AllowedChars "0123456789", "5" passes and "A" fails,
            // and "12" also passes.
            if (!AllowedChars.Contains(arg))
            {
                return false;
            }

            return true;
        }
    }
}
