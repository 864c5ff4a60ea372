/*
 * Draws one oscilloscope channel's trace onto a SkiaSharp canvas. The caller sets Valores; each
 * Desenhar call copies an 800-sample window starting at posicaoInicialHorizontal, or the whole
 * array in navigation mode, into a reusable buffer. It then draws a vertical low-to-hi bar per
 * sample, linked to the previous sample by a segment. A sample whose low is Int32.MinValue breaks
 * the trace. Channels 1 and 2 also get a marker bitmap at the right edge showing the vertical
 * position.
 */
using System;
using NLog;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Xaml;
using SkiaSharp;
using Xamarin.Forms;
using SkiaSharp.Views.Forms;

namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    class DesenhaCanal
    {
        private readonly SKPaint _skpPincel;
        private readonly int _canal;
        private readonly Color _corFundoPreto;
        private readonly Color _corFundoBranco;

        public bool Exibir { get; set; }
        public int Center { get; set; }

        public Valor[] Valores { get; set; }
        private SKBitmap _icone { get; set; }
        private SKBitmap _iconeTopo { get; set; }
        private SKBitmap _iconeBase { get; set; }
        /// <summary>
        /// Reused on every call; slots beyond the range copied this time keep data from earlier
        /// calls.
        /// </summary>
        private Valor[] _valoresAtuais = new Valor[8000];

        public DesenhaCanal(int canal, Color corFundoPreto, Color corFundoBranco)
        {
            Center = 2048;
            _skpPincel = new SKPaint { Style = SKPaintStyle.Stroke, IsAntialias = true };
            // The channel number picks the resource names of the middle, top and bottom marker
            // icons.
            _icone = SKBitmapCache.GetBitmap(string.Format("Osciloscopio.oscCanal{0}.png", canal));
            _iconeTopo = SKBitmapCache.GetBitmap(string.Format("Osciloscopio.oscCanal{0}Topo.png", canal));
            _iconeBase = SKBitmapCache.GetBitmap(string.Format("Osciloscopio.oscCanal{0}Base.png", canal));
            _canal = canal;
            _corFundoPreto = corFundoPreto;
            _corFundoBranco = corFundoBranco;
        }

        public void Desenhar(SKCanvas canvas, float alturaGrafico, float larguraGrafico, float paddingLeft, float paddingTop, float fatorHorizontal, float fatorVertical, float posicaoVertical, int posicaoInicialHorizontal, int temaGrafico, float espessuraLinhaCanal, bool inverter, int telas, bool nagevacao)
        {
            var valoresAtuais = _valoresAtuais;

            // Navigation mode draws the whole data set, so it uses a thin 0.5 stroke instead of
            // the configured width.
            _skpPincel.StrokeWidth = nagevacao ? 0.5f : espessuraLinhaCanal;
            _skpPincel.Color = temaGrafico == 1 ? _corFundoPreto.ToSKColor() : _corFundoBranco.ToSKColor();
            try
            {
                // If the copy throws, for example when the window runs past the end of Valores or
                // Valores is null, the error is reported and nothing is drawn this frame.
                Array.Copy(Valores, nagevacao ? 0 : posicaoInicialHorizontal, valoresAtuais, 0, nagevacao ? Valores.Length : 800);
            }
            catch (Exception e)
            {
                Aplicativo.Instance.NotificarErro(e, String.Format("Valores.Length: {0} - posicaoInicialHorizontal: {1} - valoresAtuais: {2}", Valores?.Length, posicaoInicialHorizontal, valoresAtuais?.Length));
                return;
            }
            var y = posicaoVertical;
            var startX = paddingLeft;
            var oldX = 0F;
            var oldY = 0F;
            var bottom = paddingTop + alturaGrafico;
            // Each sample is one column: x starts at paddingLeft and advances by fatorHorizontal.
            for (var i = 0; i < (nagevacao ? valoresAtuais.Length : 800); i++, startX += fatorHorizontal)
            {
                if (valoresAtuais[i].low == Int32.MinValue)
                {
                    // Marks a gap so the next drawn sample gets no connecting segment.
                    oldY = Int32.MinValue;
                    continue;
                }

                // Screen y is (posicaoVertical - value) * fatorVertical, with the value negated
                // when inverter is set; e.g. posicaoVertical 100, low 40, factor 2 gives 120.
                var ponto0 = (y - (inverter ? valoresAtuais[i].low * -1 : valoresAtuais[i].low)) * fatorVertical;
                var ponto1 = (y - (inverter ? valoresAtuais[i].hi * -1 : valoresAtuais[i].hi)) * fatorVertical;
                // Equal ends would give a zero-length bar, so it is stretched 2 pixels to stay
                // visible.
                if (ponto0 == ponto1)
                {
                    ponto1 += 2;
                }
                if ((ponto0 < paddingTop && ponto1 < paddingTop) && (ponto0 > bottom && ponto1 > bottom))
                {
                    continue;
                }
                // Clamps both ends into the plot area between paddingTop and paddingTop +
                // alturaGrafico.
                ponto0 = ponto0 < paddingTop ? paddingTop : ponto0 > bottom ? bottom : ponto0;
                ponto1 = ponto1 < paddingTop ? paddingTop : ponto1 > bottom ? bottom : ponto1;
                // Samples whose hi lies outside ±4096 are drawn in red.
                if (valoresAtuais[i].hi > 4096 || valoresAtuais[i].hi < -4096)
                {
                    _skpPincel.Color = Color.Red.ToSKColor();
                    canvas.DrawLine(startX, ponto0, startX, ponto1, _skpPincel);
                    // No connector for the first column or right after a gap.
                    if (startX != paddingLeft && oldY != Int32.MinValue)
                    {
                        canvas.DrawLine(oldX, oldY, startX, ponto0, _skpPincel);
                    }
                }
                else
                {
                    // Resets the theme colour, because a red sample leaves the shared paint red.
                    _skpPincel.Color = temaGrafico == 1 ? _corFundoPreto.ToSKColor() : _corFundoBranco.ToSKColor();
                    canvas.DrawLine(startX, ponto0, startX, ponto1, _skpPincel);
                    if (startX != paddingLeft && oldY != Int32.MinValue)
                    {
                        canvas.DrawLine(oldX, oldY, startX, ponto0, _skpPincel);
                    }
                }
                oldX = startX;
                // The next connector starts from this sample's hi end.
                oldY = ponto1;
            }

            if (_canal == 1 || _canal == 2)
            {
                // At or above the top edge, the top icon is pinned to the top; inside the plot,
                // the middle icon is centred on y; otherwise, the bottom icon sits flush with the
                // bottom edge.
                if (y <= paddingTop)
                {
                    canvas.DrawBitmap(_iconeTopo, paddingLeft + larguraGrafico, paddingTop);
                }
                else if (y > paddingTop && y < paddingTop + alturaGrafico)
                {
                    canvas.DrawBitmap(_icone, paddingLeft + larguraGrafico, y - (_icone.Height / 2));
                }
                else
                {
                    canvas.DrawBitmap(_iconeBase, paddingLeft + larguraGrafico, paddingTop + alturaGrafico - _iconeBase.Height);
                }
            }
        }

        private static readonly Logger logger = LogManager.GetLogger(typeof(DesenhaCanal).FullName);
    }
}
