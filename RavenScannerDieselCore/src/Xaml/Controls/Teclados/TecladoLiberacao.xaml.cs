/*
 * A keypad control that forwards its OK and cancel presses to bindable ICommand properties, so a
 * page can supply its own commands through XAML bindings. The overridden press handlers each run
 * their command only when one is set and its CanExecute allows it.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Controls.Teclados
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TecladoLiberacao
    {
        /// <summary>
        /// Both properties default to null and bind one way, so a keypad with nothing bound ignores
        /// presses.
        /// </summary>
        public static readonly BindableProperty CancelarCommandProperty = BindableProperty.Create(
            nameof(CancelarCommand), typeof(ICommand), typeof(TecladoLiberacao), default(ICommand), BindingMode.OneWay);

        public static readonly BindableProperty OkCommandProperty = BindableProperty.Create(nameof(OkCommand),
            typeof(ICommand), typeof(TecladoLiberacao), default(ICommand), BindingMode.OneWay);

        public TecladoLiberacao()
        {
            InitializeComponent();
        }

        protected override void OkPressed()
        {
            // Null is passed as the parameter to both CanExecute and Execute.
            if (OkCommand != null && OkCommand.CanExecute(null))
                OkCommand.Execute(null);
        }

        protected override void CancelarPressed()
        {
            if (CancelarCommand != null && CancelarCommand.CanExecute(null))
                CancelarCommand.Execute(null);
        }

        /// <summary>
        /// The accessors go through GetValue and SetValue so that bindings and code see the same
        /// value.
        /// </summary>
        public ICommand OkCommand
        {
            get => (ICommand)GetValue(OkCommandProperty);
            set => SetValue(OkCommandProperty, value);
        }

        public ICommand CancelarCommand
        {
            get => (ICommand)GetValue(CancelarCommandProperty);
            set => SetValue(CancelarCommandProperty, value);
        }
    }
}
