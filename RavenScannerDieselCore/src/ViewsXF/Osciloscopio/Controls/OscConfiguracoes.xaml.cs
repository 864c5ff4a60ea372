/*
 * Settings panel for the oscilloscope grid opacity and channel line thickness. Value-change
 * handlers wired in the XAML write each new value into the bound DadosOsciloscopio instance, then
 * run the matching bound command with no parameter, so the host reads the updated data object
 * itself. DadosOsciloscopio must be bound before any value changes.
 */
using System.Windows.Input;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OscConfiguracaoes : ContentView
    {
        public ICommand OnGridOpacidadeCommand
        {
            get => (ICommand) GetValue(OnGridOpacidadeCommandProperty);
            set => SetValue(OnGridOpacidadeCommandProperty, value);
        }

        public ICommand OnEspessuraLinhaCanalCommand
        {
            get => (ICommand) GetValue(OnEspessuraLinhaCanalCommandProperty);
            set => SetValue(OnEspessuraLinhaCanalCommandProperty, value);
        }

        public DadosOsciloscopio DadosOsciloscopio
        {
            get => (DadosOsciloscopio) GetValue(DadosOsciloscopioProperty);
            set => SetValue(DadosOsciloscopioProperty, value);
        }

        /// <summary>
        /// No change callback is set, so assigning a new instance does not refresh the controls.
        /// The handlers just use whichever instance is current when they run.
        /// </summary>
        public static readonly BindableProperty DadosOsciloscopioProperty =
            BindableProperty.Create(nameof(DadosOsciloscopio), typeof(DadosOsciloscopio),
                typeof(OscConfiguracaoes), propertyChanged:null, defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty OnGridOpacidadeCommandProperty =
            BindableProperty.Create(nameof(OnGridOpacidadeCommand), typeof(ICommand),
                typeof(OscConfiguracaoes), propertyChanged:null, defaultBindingMode: BindingMode.OneWay);
        
        public static readonly BindableProperty OnEspessuraLinhaCanalCommandProperty =
            BindableProperty.Create(nameof(OnEspessuraLinhaCanalCommand), typeof(ICommand),
                typeof(OscConfiguracaoes), propertyChanged:null, defaultBindingMode: BindingMode.OneWay);

        public OscConfiguracaoes()
        {
            InitializeComponent();
        }

        private void sdCorGrid_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // The cast truncates toward zero, so 45.7 is stored as 45. This throws if
            // DadosOsciloscopio is still null.
            DadosOsciloscopio.OpacidadeGridAtualizar = (int)e.NewValue;
            // If no command is bound, the value is stored but nothing is notified.
            OnGridOpacidadeCommand?.Execute(null);
        }

        private void sdEspessuraLinhaCanal_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // The value is written before the command runs, so the command sees the new thickness.
            DadosOsciloscopio.EspessuraLinhaCanal = (float)e.NewValue;
            OnEspessuraLinhaCanalCommand?.Execute(null);
        }
    }
}
