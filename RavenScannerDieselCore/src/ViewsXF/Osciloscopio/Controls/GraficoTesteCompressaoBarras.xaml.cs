/*
 * Draws a bar chart of per-cylinder percentages on the SkiaSharp canvas `grafico` over a dashed,
 * labelled grid. Binding or assigning `ValoresCilindro` runs the change callback, which caches the
 * array in `_valoresCilindro` and asks for a repaint on the main thread. The paint handler always
 * clears the canvas and draws the grid first, then draws bars only when a cached array exists. The
 * grid labels and the bar heights share one scale: the largest value, rounded up.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GraficoTesteCompressaoBarras: ContentView
    {

        /// <summary>
        /// Insets of the plot area from the canvas edges, in pixels, set once in the constructor.
        /// Both drawing methods subtract them from the canvas size to get the plot width and
        /// height.
        /// </summary>
        private float _paddingLeftGrafico;
        private float _paddingTopGrafico;
        private float _paddingRightGrafico;
        private float _paddingBottomGrafico;
        /// <summary>
        /// Number of vertical steps in the grid. It divides both the plot height and the label
        /// scale, and sets the bar height above which a value label moves inside the bar.
        /// </summary>
        private int _numeroDeLinhas;

        /// <summary>
        /// Cached copy of the bound array, written only by the change callback; while it is null,
        /// only the empty grid is painted.
        /// </summary>
        private float[] _valoresCilindro;
        public static readonly BindableProperty ValoresCilindroProperty = BindableProperty.Create("ValoresCilindro",
                                                                typeof(float[]),
                                                                typeof(GraficoTesteCompressaoBarras),
                                                                defaultValue: null,
                                                                defaultBindingMode: BindingMode.TwoWay,
                                                                propertyChanged: OnBarrasValoresChanged);

        /// <summary>
        /// Runs only when the bound value changes, so assigning the same array instance again does
        /// not trigger a redraw, even if its elements were edited.
        /// </summary>
        private static void OnBarrasValoresChanged(BindableObject bindable,
                                               object oldValue,
                                               object newValue)
        {
            GraficoTesteCompressaoBarras stackLayout = (GraficoTesteCompressaoBarras)bindable;
            stackLayout._valoresCilindro = (float[])newValue;
            stackLayout.AtualizarGrafico();
        }
        public float[] ValoresCilindro
        {
            set { SetValue(ValoresCilindroProperty, value); }
            get { return (float[])GetValue(ValoresCilindroProperty); }
        }

        public GraficoTesteCompressaoBarras()
        {
            InitializeComponent();
            _paddingLeftGrafico = 40;
            _paddingTopGrafico = 40;
            _paddingRightGrafico = 40;
            _paddingBottomGrafico = 30;
            _numeroDeLinhas = 5;
        }
        public void AtualizarGrafico()
        {
            // Invalidation is posted to the main thread so a change raised on another thread can
            // still request a repaint; the drawing itself happens later in `OnPaintSurface`.
            Device.BeginInvokeOnMainThread(() =>

            {
                grafico.InvalidateSurface();
            });

        }

        /// <summary>
        /// The order matters: the grid method clears the canvas, so bars drawn before it would be
        /// erased.
        /// </summary>
        private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            DrawnBackGroundAndGrid(sender, args);
            if (_valoresCilindro != null)
            {
                DrawnBarGraph(sender, args);
            }
        }

        private void DrawnBackGroundAndGrid(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            SKPaint linhaDash = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = Color.Gray.ToSKColor(),
                IsStroke = true,
                StrokeWidth = 1,
                StrokeCap = SKStrokeCap.Butt,
                PathEffect = SKPathEffect.CreateDash(new float[] { 5, 5 }, 10)
            };

            SKPaint normalFill = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Gray,
                IsAntialias = true,
                TextSize = 15,
                TextAlign = SKTextAlign.Center,
            };


            SKPaint titulo = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Black,
                IsAntialias = true,
                TextSize = 30,
                FakeBoldText = true,
                TextAlign = SKTextAlign.Center,
            };
            // Plot size inside the paddings. For example, a 400×300 canvas gives a width of 320
            // and a height of 230.
            float height = info.Height - _paddingBottomGrafico - _paddingTopGrafico;
            float width = info.Width - _paddingLeftGrafico - _paddingRightGrafico;
            // With no data the scale tops out at 50, so the empty grid reads 50, 40, 30, 20, 10,
            // 0.
            float maiorValorLista = _valoresCilindro == null ? 50 : retornaMaiorValorCilindro(_valoresCilindro);



            // Esta chamada irá pintar o fundo todo de branco
            canvas.Clear(Color.White.ToSKColor());


            SKRect barras = new SKRect(_paddingLeftGrafico,
                                     _paddingTopGrafico,
                                     width + _paddingLeftGrafico,
                                     height + _paddingTopGrafico);
            canvas.DrawRect(barras, linhaDash);
            canvas.DrawText("Compressão", info.Width / 2, 25, titulo);

            float dashDistance = _paddingTopGrafico;
            decimal labelNumber = Convert.ToDecimal(maiorValorLista);
            // Pixel gap between grid lines. Six lines are drawn, the first at the top padding and
            // the last at the bottom edge of the plot.
            float numeroLinhas = height /_numeroDeLinhas;
            decimal decreasingLabel = Convert.ToDecimal(maiorValorLista / _numeroDeLinhas);


            //desenha as linhas x e seus valores
            for (int i = 0; i <= 5; i++)
            {
                canvas.DrawLine(_paddingLeftGrafico, dashDistance, width + _paddingLeftGrafico, dashDistance, linhaDash);
                canvas.DrawText(labelNumber.ToString(), _paddingLeftGrafico - 15, dashDistance + 5, normalFill); ;
                // Each label is rounded from the previous rounded label, not from the exact step,
                // and is clamped at 0. For example, with a top of 48 and a step of 9.6, the labels
                // are 48, 38, 28, 18, 8 and 0, where -2 is clamped to 0.
                labelNumber = Math.Round(labelNumber - decreasingLabel) < 0 ? 0 : Math.Round(labelNumber - decreasingLabel);
                dashDistance += numeroLinhas;
            }
            // Unit caption placed in the left margin, beside the top grid line.
            canvas.DrawText("%", 12, _paddingTopGrafico + 15, normalFill);
        }

        private void DrawnBarGraph(object sender, SKPaintSurfaceEventArgs args)
        {
            // Bars are captioned by index: the first is A, the second B, and so on.
            char[] letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            SKPaint barrasFill = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = SKColors.Black,
                StrokeWidth = 1,
                IsAntialias = true
            };

            SKPaint barrasPreenchimento = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Orange
            };

            SKPaint normalFill = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Gray,
                IsAntialias = true,
                TextSize = 15,
                TextAlign = SKTextAlign.Center,
            };

            // The text gets smaller as bars get narrower: 16 for up to 4 values, 14 for 5–6, and
            // 12 for more than 6.
            SKPaint valueFill = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Black,
                IsAntialias = true,
                TextSize = _valoresCilindro.Length > 4 ? _valoresCilindro.Length > 6 ? 12 : 14 : 16,

                FakeBoldText = true,
                TextAlign = SKTextAlign.Center,
            };

            SKPaint axisFill = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = SKColors.Black,
                StrokeWidth = 2,
                IsAntialias = true
            };

            // Desenhando o grafico proriamente dito


            float height = info.Height - _paddingBottomGrafico - _paddingTopGrafico;
            float width = info.Width - _paddingLeftGrafico - _paddingRightGrafico;

            SKRect barras = new SKRect();
            // Each bar takes its slot width minus (20 − n) pixels. For example, with a width of
            // 320 and 4 values, the slot is 80 and the bar is 64.
            float barraLargura = width / _valoresCilindro.Length - (20 - _valoresCilindro.Length);
            // Left offset that places a bar inside its slot. In the same example, (320 − 257) / 8
            // = 7.875.
            float barraIdentacaoDireita = (width - (barraLargura * _valoresCilindro.Length + 1)) / (_valoresCilindro.Length * 2);
            float barraInicioDireita = width / _valoresCilindro.Length;
            // Because the left and top paddings are both 40, this equals the bottom edge of the
            // plot, where the last grid line lies.
            float xAxisPosition = height + _paddingLeftGrafico;
            // Uses the same rounded-up maximum as the grid labels, so the bars line up with the
            // label scale.
            float maiorValorLista = retornaMaiorValorCilindro(_valoresCilindro);
            float intervaloXlabel = barraInicioDireita;

            // Desenha o grafico
            for (int i = 0; i < _valoresCilindro.Length; i++)
            {
                // Height in pixels proportional to the value. A value equal to the rounded maximum
                // reaches the top grid line.
                float valorCilindro = (height / maiorValorLista) * _valoresCilindro[i];
                barras.Size = new SKSize(barraLargura, valorCilindro);
                // Both branches give the same x when i is 0. Bars grow upward from the axis, so
                // the top edge is the axis minus the bar height.
                barras.Location = i == 0 ? new SKPoint(_paddingLeftGrafico + barraIdentacaoDireita, (xAxisPosition - valorCilindro)) : new SKPoint(barraInicioDireita * i + _paddingLeftGrafico + barraIdentacaoDireita, (xAxisPosition - valorCilindro));

                // The fill is drawn first so the black outline stays visible on top of it.
                canvas.DrawRect(barras, barrasPreenchimento);
                canvas.DrawRect(barras, barrasFill);

                if (i == 0)
                {
                    // The value label is centred in the slot. If the bar is taller than one grid
                    // step, the label sits 20 px below the bar top, inside the bar; otherwise it
                    // is drawn at a fixed height 30 px above the axis.
                    canvas.DrawText(_valoresCilindro[i].ToString("F1"), (intervaloXlabel / 2) + _paddingLeftGrafico, valorCilindro > height / _numeroDeLinhas ? xAxisPosition-valorCilindro + 20 : xAxisPosition - _paddingBottomGrafico, valueFill);
                    canvas.DrawText(letters[i].ToString(), (intervaloXlabel / 2) + _paddingLeftGrafico,  xAxisPosition + 15, normalFill);

                }
                else
                {
                    canvas.DrawText(_valoresCilindro[i].ToString("F1"), barraInicioDireita * i + _paddingLeftGrafico + (intervaloXlabel / 2),  valorCilindro > height/ _numeroDeLinhas ? xAxisPosition + 20 - valorCilindro : xAxisPosition - _paddingBottomGrafico, valueFill);
                    canvas.DrawText(letters[i].ToString(), barraInicioDireita * i + _paddingLeftGrafico + (intervaloXlabel / 2), xAxisPosition + 15, normalFill);
                }

            }


            // Desenha o eixo horizontal / vertical
            canvas.DrawLine(_paddingLeftGrafico, xAxisPosition, width + _paddingLeftGrafico, xAxisPosition, axisFill);
            // Vertical axis, drawn from the horizontal axis up to the top of the plot.
            canvas.DrawLine(_paddingLeftGrafico + 1, xAxisPosition, _paddingLeftGrafico, _paddingTopGrafico, axisFill);

        }


        /// <summary>
        /// Starts from 0, so negative values never raise the result, and an array of only
        /// non-positive values yields 0.
        /// </summary>
        private float retornaMaiorValorCilindro(float[] _valoresCilindro)
        {
            float maiorValorLista = 0;
            foreach (float cilindro in _valoresCilindro)
            {
                if (cilindro > maiorValorLista)
                {
                    maiorValorLista = cilindro;
                }
            }
            // Rounds up so the scale top is a whole number; for example, a maximum of 47.3 becomes
            // 48.
            return (float)Math.Ceiling(maiorValorLista);
        }

    }
}
