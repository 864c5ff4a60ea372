/*
 * Wraps an OxyPlot chart in a reusable view alongside a title, a current value and minimum and
 * maximum values. Each property is stored in its own static BindableProperty, so XAML bindings can
 * set and read it. The constructor builds the XAML layout first, then leaves the chart
 * unresponsive to input.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemGrafico : ContentView
    {
        /// <summary>
        /// Created with a null default and two-way mode, so changes can flow back to the bound
        /// source; the four string properties follow the same pattern.
        /// </summary>
        public static BindableProperty ModelProperty = BindableProperty.Create(nameof(Model), typeof(OxyPlot.PlotModel), typeof(ItemGrafico), null, BindingMode.TwoWay);

        public static BindableProperty ValorProperty = BindableProperty.Create(nameof(Valor), typeof(string), typeof(ItemGrafico), null, BindingMode.TwoWay);

        public static BindableProperty ValorMinimoProperty = BindableProperty.Create(nameof(ValorMinimo), typeof(string), typeof(ItemGrafico), null, BindingMode.TwoWay);

        public static BindableProperty ValorMaximoProperty = BindableProperty.Create(nameof(ValorMaximo), typeof(string), typeof(ItemGrafico), null, BindingMode.TwoWay);

        public static BindableProperty TituloProperty = BindableProperty.Create(nameof(Titulo), typeof(string), typeof(ItemGrafico), null, BindingMode.TwoWay);

        public string Titulo
        {
            get => (string)GetValue(TituloProperty);
            set => SetValue(TituloProperty, value);
        }

        public string ValorMaximo
        {
            get => (string)GetValue(ValorMaximoProperty);
            set => SetValue(ValorMaximoProperty, value);
        }

        public string ValorMinimo
        {
            get => (string)GetValue(ValorMinimoProperty);
            set => SetValue(ValorMinimoProperty, value);
        }

        public string Valor
        {
            get => (string)GetValue(ValorProperty);
            set => SetValue(ValorProperty, value);
        }

        public OxyPlot.PlotModel Model
        {
            get => (OxyPlot.PlotModel)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }

        public ItemGrafico()
        {
            InitializeComponent();
            // A new controller is assigned before UnbindAll, so only this view loses its input
            // bindings; gestures such as pan or zoom then do nothing on the chart.
            plotView.Controller = new OxyPlot.PlotController();
            plotView.Controller.UnbindAll();
        }
    }
}
