/*
 * Shows a plot with a title, a current value and minimum and maximum values, each exposed as a
 * bindable property for XAML binding. The constructor builds the layout, then makes the plot
 * ignore user input.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
    using OxyPlot;
    using Raven.ScannerDiesel.Core.Xaml.Controls.OxyPlot;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemGraficoPersonalizado : ContentView
    {
        /// <summary>
        /// Each property below defaults to null and binds two-way, so a bound source also receives
        /// values set on this view.
        /// </summary>
        public static BindableProperty ModelProperty = BindableProperty.Create(nameof(Model), typeof(PlotModel), typeof(ItemGraficoPersonalizado), null, BindingMode.TwoWay);
        public static BindableProperty ValorProperty = BindableProperty.Create(nameof(Valor), typeof(string), typeof(ItemGraficoPersonalizado), null, BindingMode.TwoWay);
        public static BindableProperty ValorMinimoProperty = BindableProperty.Create(nameof(ValorMinimo), typeof(string), typeof(ItemGraficoPersonalizado), null, BindingMode.TwoWay);
        public static BindableProperty ValorMaximoProperty = BindableProperty.Create(nameof(ValorMaximo), typeof(string), typeof(ItemGraficoPersonalizado), null, BindingMode.TwoWay);
        public static BindableProperty TituloProperty = BindableProperty.Create(nameof(Titulo), typeof(string), typeof(ItemGraficoPersonalizado), null, BindingMode.TwoWay);

        /// <summary>
        /// The values are plain strings, so any number formatting happens before they are set.
        /// </summary>
        public string Titulo { get => (string)GetValue(TituloProperty); set => SetValue(TituloProperty, value); }
        public string ValorMaximo { get => (string)GetValue(ValorMaximoProperty); set => SetValue(ValorMaximoProperty, value); }
        public string ValorMinimo { get => (string)GetValue(ValorMinimoProperty); set => SetValue(ValorMinimoProperty, value); }
        public string Valor { get => (string)GetValue(ValorProperty); set => SetValue(ValorProperty, value); }
        public PlotModel Model { get => (PlotModel)GetValue(ModelProperty); set => SetValue(ModelProperty, value); }

        public ItemGraficoPersonalizado()
		{
			InitializeComponent();
            // The new controller has every input binding removed, so pan, zoom and tracker
            // gestures do nothing. This must follow InitializeComponent, which creates plotView.
            plotView.Controller = new PlotController();
            plotView.Controller.UnbindAll();
        }
    }

}
