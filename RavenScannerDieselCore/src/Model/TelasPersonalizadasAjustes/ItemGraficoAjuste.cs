/*
 * Drives a live line chart for one value. The constructor builds a PlotModel with a Y axis, an X
 * axis and one three-colour series. AtualizaAnnotations resets tracking and draws the limit bands,
 * ConfiguraGrafico sets the axis ranges, and AtualizaValor appends points in a 50-point sliding
 * window while tracking the current, lowest and highest values. All methods reach the axes and
 * series by index (Axes[0] is Y, Axes[1] is X, Series[0] is the line), so the constructor's order
 * must be kept. CasasDecimais must be set before any values are scaled.
 */
using Raven.ScannerDiesel.Core.Helpers;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Model.Conectar;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Linq;

namespace Raven.ScannerDiesel.Core.Model.TelasPersonalizadasAjustes
{
    public class ItemGraficoAjuste :
        BaseNotifyPropertyChanged
    {

        private bool _Exibir;
        private string _Titulo;
        private int? _Valor;
        private int? _ValorMinimo;
        private int? _ValorMaximo;
        private int _CasasDecimais;
        private int _Unidade;
        private PlotModel _PlotModel;
        /// <summary>
        /// Caps both the point buffer and the initial X-axis range.
        /// </summary>
        private const int MaxChartPoints = 50;
        /// <summary>
        /// Red at alpha 50 of 255, so the out-of-range bands stay translucent over the line.
        /// </summary>
        private static readonly OxyColor AnnotationColor = OxyColor.FromAColor(50, OxyColors.Red);
        private double annotationMin;
        private double annotationMax;

        public bool Exibir
        {
            get => _Exibir;
            set => ChangeProperty(ref _Exibir, value);
        }

        public string Titulo
        {
            get => _Titulo;
            set => ChangeProperty(ref _Titulo, value);
        }

        /// <summary>
        /// Valor, ValorMinimo and ValorMaximo hold raw integers, with null meaning nothing has been
        /// recorded since the last AtualizaAnnotations. Each setter also names its formatted
        /// property.
        /// </summary>
        public int? Valor
        {
            get => _Valor;
            set => ChangeProperty(ref _Valor, value, nameof(Valor), nameof(ValorFormatado));
        }

        public int? ValorMinimo
        {
            get => _ValorMinimo;
            set => ChangeProperty(ref _ValorMinimo, value, nameof(ValorMinimo), nameof(ValorMinimoFormatado));
        }

        public int? ValorMaximo
        {
            get => _ValorMaximo;
            set => ChangeProperty(ref _ValorMaximo, value, nameof(ValorMaximo), nameof(ValorMaximoFormatado));
        }

        public int CasasDecimais
        {
            get => _CasasDecimais;
            set => ChangeProperty(ref _CasasDecimais, value);
        }

        public int Unidade
        {
            get => _Unidade;
            set => ChangeProperty(ref _Unidade, value);
        }

        /// <summary>
        /// Uses the same FormataValor call as Leitura, but passes "---" as the last argument
        /// instead of a space.
        /// </summary>
        public string ValorFormatado => LeiturasHelper.FormataValor(Valor, Unidade, CasasDecimais, "---");

        public string ValorMinimoFormatado => LeiturasHelper.FormataValor(ValorMinimo, Unidade, CasasDecimais, "---");

        public string ValorMaximoFormatado => LeiturasHelper.FormataValor(ValorMaximo, Unidade, CasasDecimais, "---");

        public PlotModel PlotModel
        {
            get => _PlotModel;
            set => ChangeProperty(ref _PlotModel, value);
        }

        public ItemGraficoAjuste()
        {
            PlotModel = new PlotModel
            {
                Axes =
                {
                    new LinearAxis //ordenadas
                    {
                        Position = AxisPosition.Left,
                        TickStyle = TickStyle.Outside,
                        MinorTickSize = 0,
                        IntervalLength = 20
                    },
                    new LinearAxis //abcissas
                    {
                        Position = AxisPosition.Bottom,
                        Maximum = MaxChartPoints,
                        TickStyle = TickStyle.Outside,
                        MinorTickSize = 0,
                        IntervalLength = 40
                    }
                }
            };

            // The line is drawn green between LimitLo and LimitHi and red outside them;
            // AtualizaAnnotations fills in those limits.
            PlotModel.Series.Add(new ThreeColorLineSeries
            {
                Color = OxyColors.Green,
                ColorHi = OxyColors.Red,
                ColorLo = OxyColors.Red,
                MarkerType = MarkerType.None
            });

            PlotModel.Background = OxyColors.White;
        }

        /// <summary>
        /// The parameters shadow the properties, so this. is needed to clear the tracked values.
        /// Series limits are set and old annotations removed before the check. An int.MaxValue
        /// minimum means the layout defines no limits, and in that case the method returns without
        /// invalidating the plot.
        /// </summary>
        public void AtualizaAnnotations(int ValorMinimo, int ValorMaximo)
        {
            Valor = null;
            this.ValorMinimo = null;
            this.ValorMaximo = null;

            //limpa pontos
            var series = (ThreeColorLineSeries)PlotModel.Series[0];
            series.Points.Clear();
            series.LimitHi = GetRealValue(ValorMaximo, CasasDecimais);
            series.LimitLo = GetRealValue(ValorMinimo, CasasDecimais);

            PlotModel.Annotations.Clear();

            //verifica se as annotations foram definidas no layout
            if (ValorMinimo == int.MaxValue)
                return;

            annotationMin = GetRealValue(ValorMinimo, CasasDecimais);
            annotationMax = GetRealValue(ValorMaximo, CasasDecimais);

            // Adds two bands: one reaching up to the scaled minimum and one starting at the scaled
            // maximum, with their other edges left unset. Example: limits 100 and 200 with
            // CasasDecimais 1 shade everything below 10 and above 20.
            PlotModel.Annotations.Add(new OxyPlot.Annotations.RectangleAnnotation
            {
                Fill = AnnotationColor,
                MaximumY = annotationMin
            });

            PlotModel.Annotations.Add(new OxyPlot.Annotations.RectangleAnnotation
            {
                Fill = AnnotationColor,
                MinimumY = annotationMax
            });

            PlotModel.InvalidatePlot(true);
        }

        /// <summary>
        /// Turns a fixed-point integer into a double: 1234 with CasasDecimais 2 gives 12.34.
        /// </summary>
        private double GetRealValue(int Valor, int CasasDecimais)
        {
            return Valor / Math.Pow(10, CasasDecimais);
        }

        /// <summary>
        /// Scales the raw Y limits the same way as the points, and calls Reset so the new range
        /// replaces any zoom. A blank or whitespace UnidadeX clears the X unit. The X axis returns
        /// to 0 to 50, and nothing is redrawn here.
        /// </summary>
        public void ConfiguraGrafico(int LimiteInferior, int LimiteSuperior, string UnidadeX)
        {
            //configura eixo Y
            var axisY = PlotModel.Axes[0];

            axisY.Minimum = GetRealValue(LimiteInferior, CasasDecimais);
            axisY.Maximum = GetRealValue(LimiteSuperior, CasasDecimais);
            axisY.Reset();

            //configura eixo X
            var axisX = PlotModel.Axes[1];

            if (!string.IsNullOrWhiteSpace(UnidadeX))
            {
                axisX.Unit = UnidadeX;
            }
            else
            {
                axisX.Unit = null;
            }

            axisX.Minimum = 0;
            axisX.Maximum = MaxChartPoints;
        }

        /// <summary>
        /// Drops the oldest point before adding once 50 are held. The X maximum only grows toward
        /// the largest X, and once the buffer is full the minimum follows the oldest point, so the
        /// window scrolls. Example: after X values 1 to 60, the points and the axis both cover 11
        /// to 60. The raw ValorY then updates Valor and the running extremes; for instance, 120, 80
        /// and 150 leave a minimum of 80 and a maximum of 150.
        /// </summary>
        public void AtualizaValor(int ValorX, int ValorY)
        {
            var series = (ThreeColorLineSeries)PlotModel.Series[0];

            if (series.Points.Count == MaxChartPoints)
                series.Points.RemoveAt(0);

            var data = new DataPoint(ValorX, GetRealValue(ValorY, CasasDecimais));
            series.Points.Add(data);

            //configurações o movimento
            var axisX = PlotModel.Axes[1];
            axisX.Maximum = (axisX.Maximum < series.Points.Max(p => p.X)) ? series.Points.Max(p => p.X) : axisX.Maximum;
            axisX.Minimum = (series.Points.Count == MaxChartPoints) ? series.Points.Min(p => p.X) : axisX.Minimum;
            axisX.Reset();

            Valor = ValorY;

            if (ValorMinimo == null || Valor < ValorMinimo)
                ValorMinimo = Valor;

            if (ValorMaximo == null || Valor > ValorMaximo)
                ValorMaximo = Valor;

            PlotModel.InvalidatePlot(false);
        }

    }
}
