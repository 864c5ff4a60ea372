/*
 * Draws sample data for up to three channels onto a SkiaSharp canvas. Setting DadosHistorico
 * stores the data in a field and requests a repaint on the main thread. The paint handler then
 * clears the canvas in the theme colour from DadosOsciloscopio and passes each channel that is
 * present and switched on to DesenharCanal. DesenharCanal copies 800 samples into a reused buffer
 * and draws each one as a vertical low-to-high stroke joined to the previous stroke. The scale
 * factors it reads are fields that the paint handler sets first, so DesenharCanal depends on that
 * order.
 */
using System;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GraficoHistorico : ContentView
    {
        #region Propriedades Bindable
        /// <summary>
        /// Has no change callback, so a new value does not cause a repaint. Its TemaGrafico is read
        /// only while painting.
        /// </summary>
        public static readonly BindableProperty DadosOsciloscopioProperty =
            BindableProperty.Create(nameof(DadosOsciloscopio), typeof(DadosOsciloscopio), typeof(GraficoHistorico),
                defaultValue: null, defaultBindingMode: BindingMode.TwoWay);
        public DadosOsciloscopio DadosOsciloscopio {
            get { return (DadosOsciloscopio)GetValue(DadosOsciloscopioProperty); }
            set { SetValue(DadosOsciloscopioProperty, value); }
        }

        /// <summary>
        /// Each change goes through OnDadosHistoricoChanged, which copies the value into the dados
        /// field and requests a repaint.
        /// </summary>
        public static readonly BindableProperty DadosHistoricoProperty =
            BindableProperty.Create(nameof(DadosHistorico), typeof(DadosHistorico), typeof(GraficoHistorico),
                defaultValue: null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnDadosHistoricoChanged);
        public DadosHistorico DadosHistorico {
            get { return (DadosHistorico)GetValue(DadosHistoricoProperty); }
            set { SetValue(DadosHistoricoProperty, value); }
        }
        #endregion

        private float _alturaGrafico;
        public float AlturaGrafico {
            get { return _alturaGrafico; }
            set {
                if (_alturaGrafico != value) {
                    _alturaGrafico = value;
                    OnPropertyChanged();
                }
            }
        }

        private float _larguraGrafico;
        public float LarguraGrafico {
            get { return _larguraGrafico; }
            set {
                if (_larguraGrafico != value) {
                    _larguraGrafico = value;
                    OnPropertyChanged();
                }
            }
        }

        DadosHistorico dados;
        private float _fatorVertical, _fatorHorizontal;
        /// <summary>
        /// One 800-sample buffer is shared by all channels and by every frame. Each successful copy
        /// overwrites all of it, so no data from a previous channel or frame carries over.
        /// </summary>
        private Valor[] _valoresAtuais = new Valor[800];
        private SKPaint _skpPincel;

        public GraficoHistorico() {
            InitializeComponent();
        }

        /// <summary>
        /// Posts the invalidation to the main thread, so background code can call this method too.
        /// </summary>
        public void AtualizarGrafico() {
            Device.BeginInvokeOnMainThread(() => {
                grafico.InvalidateSurface();
            });
        }

        private static void OnDadosHistoricoChanged(BindableObject bindable, object oldValue, object newValue) {
            if (bindable != null) {
                var graficoHistorico = (GraficoHistorico)bindable;
                graficoHistorico.dados = (DadosHistorico)newValue;
                graficoHistorico.AtualizarGrafico();
            }
        }

        void OnPaintSurface(object sender, SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs args) {
            var info = args.Info;
            var surface = args.Surface;
            var canvas = surface.Canvas;

            // Stores the surface size in pixels. The properties raise PropertyChanged only when
            // the size actually changes.
            var alturaGrafico = this.AlturaGrafico = info.Height;
            var larguraGrafico = this.LarguraGrafico = info.Width;

            // The full 4096-count range maps to the canvas height, and the 800 samples map to its
            // width. For example, a 2048×400 surface gives 0.5 px per count and 0.5 px per sample.
            _fatorVertical = alturaGrafico / 4096f;
            _fatorHorizontal = larguraGrafico / 800f;

            if (alturaGrafico < 0)
                return;

            if (DadosOsciloscopio.TemaGrafico == 1) {
                canvas.Clear(Color.Black.ToSKColor());
            }
            else {
                canvas.Clear(Color.White.ToSKColor());
            }

            // Channels draw in order from 1 to 3, so a later channel paints over an earlier one
            // where they overlap.
            if (dados != null && dados.Canal1 != null && dados.Canal1.OnOff) {
                DesenharCanal(dados.Canal1, canvas, alturaGrafico, 0, 0, dados.PosicaoInicialCanalHorizontal, 
                    Color.Yellow, Color.DarkOrange);
            }

            if (dados != null && dados.Canal2 != null && dados.Canal2.OnOff) {
                DesenharCanal(dados.Canal2, canvas, alturaGrafico, 0, 0, dados.PosicaoInicialCanalHorizontal, 
                    Color.Aqua, Color.Blue);
            }

            if (dados != null && dados.Canal3 != null && dados.Canal3.OnOff) {
                DesenharCanal(dados.Canal3, canvas, alturaGrafico, 0, 0, dados.PosicaoInicialCanalHorizontal, 
                    Color.Green, Color.Green);
            }

            canvas.Flush();
        }

        /// <summary>
        /// Receives two colours and uses the first on the black theme (TemaGrafico == 1) and the
        /// second otherwise.
        /// </summary>
        public void DesenharCanal(DadosCanalHistorico canal, SKCanvas canvas, 
            float alturaGrafico, float paddingLeft, float paddingTop, int posicaoInicialHorizontal,
            Color corCanalFundoPreto, Color corCanalFundoBranco) 
        {
            _skpPincel = new SKPaint {
                Style = SKPaintStyle.StrokeAndFill,
                IsAntialias = true,
                StrokeWidth = 0.25f
            };

            var valoresAtuais = _valoresAtuais;
            _skpPincel.Color = (DadosOsciloscopio.TemaGrafico == 1) ? 
                corCanalFundoPreto.ToSKColor() : corCanalFundoBranco.ToSKColor();
            // The copy throws if Valores is null or holds fewer than posicaoInicialHorizontal +
            // 800 entries. In that case the error is reported and this channel is skipped, while
            // the other channels still draw.
            try {
                Array.Copy(canal.Valores, posicaoInicialHorizontal, valoresAtuais, 
                    0, 800);
            } catch (Exception ex) {
                Aplicativo.Instance.NotificarErro(ex, $"Valores.Length: {canal.Valores?.Length} - posicaoInicialHorizontal: {posicaoInicialHorizontal} - valoresAtuais: {valoresAtuais?.Length}");
                return;
            }
            var posicao = canal.Posicao;
            float xAnterior = 0;
            float yAnterior = 0;
            // imax is the bottom edge of the drawing band. Strokes are clamped between paddingTop
            // and imax.
            var imax = paddingTop + alturaGrafico;
            var x = paddingLeft;
            foreach (Valor valor in valoresAtuais) {
                // Int32.MinValue marks a gap in the data. Nothing is drawn for the sample, and the
                // next sample is not joined back to the one before the gap.
                if (valor.low == Int32.MinValue) {
                    yAnterior = Int32.MinValue;
                } else {
                    // Counts become y pixels measured down from the channel's Posicao. With
                    // Posicao 2048, low 1000 and a factor of 0.5, the result is (2048−1000)×0.5 =
                    // 524. If inversion is on, it is (2048+1000)×0.5 = 1524.
                    var low = (posicao - (canal.InverterOnOff ? valor.low * -1 : valor.low)) * _fatorVertical;
                    var hi = (posicao - (canal.InverterOnOff ? valor.hi * -1 : valor.hi)) * _fatorVertical;
                    // Gives a flat sample a 2-px stroke so that it stays visible.
                    if (low == hi)
                        hi += 2;
                    if (!(low < paddingTop && hi < paddingTop
                        && low > imax && hi > imax)) {
                        // With imax 400, a value of 524 is clamped to 400 and a value of −10 is
                        // clamped to 0, so strokes never leave the band.
                        low = low < paddingTop ? paddingTop : (low > imax ? imax : low);
                        hi = hi < paddingTop ? paddingTop : (hi > imax ? imax : hi);
                        // Samples beyond ±4096 counts are drawn red, the others in the channel's colour.
                        if (valor.hi > 4096 || valor.hi < -4096) {
                            _skpPincel.Color = Color.Red.ToSKColor();
                            canvas.DrawLine(x, low, x, hi, _skpPincel);
                            // Joins the previous stroke's high end to this stroke's low end. The
                            // join is skipped for the first column and right after a gap.
                            if (x != paddingLeft && yAnterior != Int32.MinValue)
                                canvas.DrawLine(xAnterior, yAnterior, x, low, _skpPincel);
                        } else {
                            _skpPincel.Color = (DadosOsciloscopio.TemaGrafico == 1) ?
                                corCanalFundoPreto.ToSKColor() : corCanalFundoBranco.ToSKColor();
                            canvas.DrawLine(x, low, x, hi, _skpPincel);
                            if (x != paddingLeft && yAnterior != Int32.MinValue)
                                canvas.DrawLine(xAnterior, yAnterior, x, low, _skpPincel);
                        }
                        // Moves forward only for samples that were drawn, so a join always starts
                        // from the last stroke that was actually drawn.
                        xAnterior = x;
                        yAnterior = hi;
                    }
                }
                // x advances for every sample, including gaps, so sample i always sits at
                // paddingLeft + i × _fatorHorizontal.
                x += _fatorHorizontal;
            }
        }
    }
}
