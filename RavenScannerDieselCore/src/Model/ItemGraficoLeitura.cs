/*
 * Drives one live reading chart. It keeps the latest, minimum and maximum raw values with
 * formatted text for binding, plus an OxyPlot model that draws a red line over a sliding window of
 * recent points. AtualizaAnnotations clears the chart and the statistics and shades the area
 * outside the expected range. AtualizaValor then appends each reading, rescales both axes and
 * updates the statistics. Values are scaled integers divided by 10^CasasDecimais for plotting, so
 * CasasDecimais should be set before either method runs.
 */
using System;
using System.Linq;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Helpers;

using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Annotations;

namespace Raven.ScannerDiesel.Core.Model
{
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    public class ItemGraficoLeitura : BaseNotifyPropertyChanged
    {
        private bool _Exibir;
        public bool Exibir { get { return _Exibir; } set { ChangeProperty(ref _Exibir, value); } }

        private string _Titulo;
        public string Titulo { get { return _Titulo; } set { ChangeProperty(ref _Titulo, value); } }

        private int? _Valor;
        /// <summary>
        /// Also signals ValorFormatado, which is derived from this value; the minimum and maximum
        /// setters do the same for their formatted twins.
        /// </summary>
        public int? Valor { get { return _Valor; } set { ChangeProperty(ref _Valor, value, "Valor", "ValorFormatado"); } }

        private int? _ValorMinimo;
        public int? ValorMinimo { get { return _ValorMinimo; } set { ChangeProperty(ref _ValorMinimo, value, "ValorMinimo", "ValorMinimoFormatado"); } }

        private int? _ValorMaximo;
        public int? ValorMaximo { get { return _ValorMaximo; } set { ChangeProperty(ref _ValorMaximo, value, "ValorMaximo", "ValorMaximoFormatado"); } }

        private int _CasasDecimais;
        public int CasasDecimais { get { return _CasasDecimais; } set { ChangeProperty(ref _CasasDecimais, value); } }

        private int _Unidade;
        public int Unidade { get { return _Unidade; } set { ChangeProperty(ref _Unidade, value); } }

        public string ValorFormatado
        {
            get { return LeiturasHelper.FormataValor(Valor, Unidade, CasasDecimais, "---"); }
        }

        public string ValorMinimoFormatado
        {
            get { return LeiturasHelper.FormataValor(ValorMinimo, Unidade, CasasDecimais, "---"); }
        }

        public string ValorMaximoFormatado
        {
            get { return LeiturasHelper.FormataValor(ValorMaximo, Unidade, CasasDecimais, "---"); }
        }

        private PlotModel _PlotModel;
        public PlotModel PlotModel {  get { return _PlotModel; } set { ChangeProperty(ref _PlotModel, value); } }

        /// <summary>
        /// Number of points kept on screen; the X axis is fixed to this width.
        /// </summary>
        const int MaxChartPoints = 50;
        /// <summary>
        /// Next X coordinate. It keeps growing so the window scrolls, and AtualizaAnnotations
        /// resets it to 0.
        /// </summary>
        int nextXValue;

        private static readonly OxyColor AnnotationColor = OxyColor.FromAColor(50, OxyColors.Red);

        public ItemGraficoLeitura()
        {
            // Axes are added Y first, then X. AtualizaValor addresses them as Axes[0] and Axes[1],
            // and the single series as Series[0].
            PlotModel = new PlotModel();

            // Eixo Y
            PlotModel.Axes.Add(new LinearAxis()
            {
                Position = AxisPosition.Left,
                TickStyle = TickStyle.Outside,
                MinorTickSize = 0,
            });

            // Eixo X
            PlotModel.Axes.Add(new LinearAxis()
            {
                Position = AxisPosition.Bottom,
                IsAxisVisible = false,
                Maximum = MaxChartPoints,
            });

            PlotModel.Series.Add(new LineSeries { Color = OxyColors.Red, MarkerType = MarkerType.None });
            PlotModel.Background = OxyColors.White;
        }

        double annotationMin;
        double annotationMax;

        public void AtualizaAnnotations(int ValorMinimo, int ValorMaximo, int IdentificadorLeitura)
        {
            Valor = null;
            this.ValorMinimo = null;
            this.ValorMaximo = null;

            ((LineSeries)PlotModel.Series[0]).Points.Clear();
            nextXValue = 0;

            PlotModel.Annotations.Clear();

            Dados Config = Dados.Instance;
            // A minimum of int.MaxValue marks that no range was given. A lambda-sensor reading
            // then falls back to 0 to 1000 mV or 0 to 1 V, and any other reading gets no bands.
            if (ValorMinimo != int.MaxValue)
            {
                annotationMin = GetRealValue(ValorMinimo, CasasDecimais);
                annotationMax = GetRealValue(ValorMaximo, CasasDecimais);
            }

            else if ((Unidade == Config.IDUnidadeMilliVolts || Unidade == Config.IDUnidadeVolts) && Config.VerificaSondaLambda(IdentificadorLeitura))
            {
                int MaxValue = Unidade == Config.IDUnidadeMilliVolts ? 1000 : 1;
                annotationMin = 0;
                annotationMax = MaxValue;
            }

            else
                return;

            // Two bands shade everything below the minimum and everything above the maximum,
            // leaving the valid range clear.
            PlotModel.Annotations.Add(new RectangleAnnotation()
            {
                Fill = AnnotationColor,
                MaximumY = annotationMin,
            });

            PlotModel.Annotations.Add(new RectangleAnnotation()
            {
                Fill = AnnotationColor,
                MinimumY = annotationMax,
            });

            PlotModel.InvalidatePlot(true);
        }

        private double GetRealValue(int Valor, int CasasDecimais)
        {
            // For example, 1234 with 2 decimal places gives 12.34.
            return Valor / Math.Pow(10, CasasDecimais);
        }

        public void AtualizaValor(int Valor)
        {
            var Serie = ((LineSeries)PlotModel.Series[0]);
            // Once 50 points are shown, the oldest one is dropped before the new one is added.
            bool Old = Serie.Points.Count == MaxChartPoints;

            if(Old)
            {
                Serie.Points.RemoveAt(0);
            }

            var x = nextXValue++;
            var y = GetRealValue(Valor, CasasDecimais);

            Serie.Points.Add(new DataPoint(x, y));
            double YMin = Serie.Points.Min(o => o.Y);
            double YMax = Serie.Points.Max(o => o.Y);

            // When bands are present, the Y range is widened to include them so they stay visible.
            if (PlotModel.Annotations.Count > 0)
            {
                YMin = Math.Min(YMin, annotationMin);
                YMax = Math.Max(YMax, annotationMax);
            }

            // Adds 10% padding on each side. For example, points from 10 to 20 give an axis of 9
            // to 21. A span of 0.1 or less uses 100 instead.
            double YExtra = (YMax - YMin);

            if (YExtra <= 0.1) //Valor esta muito proximo ou igual, estourando validacao do OxyPlot
                YExtra = 100;

            var YAxis = PlotModel.Axes[0];
            YAxis.Minimum = YMin - YExtra * 0.1;
            YAxis.Maximum = YMax + YExtra * 0.1;
            YAxis.Reset();
            // Axes[1] is the X axis. Before 50 points it spans 0 to 49; after that it covers the
            // last 50 X values, so x = 60 gives 11 to 60.
            YAxis = PlotModel.Axes[1];
            YAxis.Maximum = (x < MaxChartPoints) ? (MaxChartPoints - 1) : x;
            YAxis.Minimum = (x < MaxChartPoints) ? 0 : (x - MaxChartPoints + 1);
            YAxis.Reset();

            this.Valor = Valor;
            // The running minimum and maximum are kept on the raw integers and restart from null
            // on each call to AtualizaAnnotations.
            if ((ValorMinimo == null) || (Valor < ValorMinimo))
                ValorMinimo = Valor;
            if ((ValorMaximo == null) || (Valor > ValorMaximo))
                ValorMaximo = Valor;


            PlotModel.InvalidatePlot(false);
        }

    }
}
