using Raven.ScannerDiesel.Core.Xaml;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

#pragma warning disable CS0169, CS0414, CS0219
namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls
{
    using NLog;

    /// <summary>
    /// Desenha cada canal da aba de teste de compressão
    /// </summary>
    internal class DesenhaCanalTesteCompressao
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger(typeof(DesenhaCanalTesteCompressao).FullName);

        /// <summary>
        /// O pincel usado para desenhar as linhas e os lugares onde o mouse está apontando
        /// </summary>
        private SKPaint paintPincel;

        /// <summary>
        /// Exibir ou não o canal
        /// </summary>
        public bool Exibir { get; set; }

        /// <summary>
        /// Ícone central da ponta para arrastar o canal
        /// </summary>
        private SKBitmap Icone { get; set; }

        /// <summary>
        /// Ícone da ponta para quando estiver acima da área do canal
        /// </summary>
        private SKBitmap IconeTopo { get; set; }

        /// <summary>
        /// Ícone da ponta para quando estiver abaixo da área do canal
        /// </summary>
        private SKBitmap IconeBase { get; set; }

        /// <summary>
        /// Valores para serem plotados
        /// </summary>
        public int[] Valores { get; set; } = null;

        /// <summary>
        /// Construtor usado pelos ScannerModels
        /// </summary>
        /// <param name="canal"></param>
        public DesenhaCanalTesteCompressao(int canal)
        {
            // This single paint's color is rewritten for each sample, so every draw call must set
            // the color first.
            paintPincel = new SKPaint()
            {
                Style = SKPaintStyle.Stroke,
                Color = Color.Blue.ToSKColor(),
                IsAntialias = true,
                StrokeWidth = 1
            };

            // Bitmaps are looked up by channel number, e.g. channel 1 gives
            // "Osciloscopio.oscCanal1.png".
            Icone = SKBitmapCache.GetBitmap("Osciloscopio.oscCanal" + canal + ".png");
            IconeTopo = SKBitmapCache.GetBitmap("Osciloscopio.oscCanal" + canal + "Topo.png");
            IconeBase = SKBitmapCache.GetBitmap("Osciloscopio.oscCanal" + canal + "Base.png");
            this._canal = canal;
        }

        /// <summary>
        /// Canal atual
        /// </summary>
        private int _canal;

        /// <summary>
        /// Método chamado pelo frmOsciloscopio para desenhar cada canal
        /// </summary>
        /// <param name="canvas">Canvas atual</param>
        /// <param name="alturaGrafico">Posição do Y</param>
        /// <param name="larguraGrafico">Posição do X</param>
        /// <param name="paddingLeft">Margem da esquerda</param>
        /// <param name="paddingTop">Margem do topo</param>
        /// <param name="fatorHorizontal">Quantos pixels por ponto veio</param>
        /// <param name="fatorVertical">Quantos ponto por pixel desenha</param>
        internal void Desenhar(
            SKCanvas canvas,
            float alturaGrafico,
            float larguraGrafico,
            float paddingLeft,
            float paddingTop,
            float fatorHorizontal,
            float fatorVertical,
            float posicaoVertical)
        {
            // Valores must be non-null and non-empty (the log line below reads the last element).
            // The loop runs over this copy, so the array is never read while it is being replaced.
            var valoresAtuais = (int[])Valores.Clone();

            float posicaoVerticalCanal = posicaoVertical;
            float y1;
            float y2 = posicaoVerticalCanal;

            float x2 = paddingLeft;
            float x1 = 0;
            float y1Anterior = 0;

            float paddingTopComAltura = paddingTop + alturaGrafico;

            logger.Debug(string.Format("valoresAtuais último valor: {0}", valoresAtuais[valoresAtuais.Length - 1]));
            // Para cada valor checa se deve ser desenhado a linha
            foreach (int valor in valoresAtuais)
            {
                // Se for o limite do equipamento "desconecta" a linha anterior para gerar um "degrau" e não aparece no gráfico
                if (valor == int.MinValue)
                {
                    // A gap sample breaks the line: the check before the connecting segment skips
                    // the segment from the last point into the next real sample.
                    y1Anterior = int.MinValue;
                    // Avança para o próximo ponto
                    x2 += fatorHorizontal;
                    // Continua o loop
                    continue;
                }

                // Linha atual baseada no X, ponto onde o mouse esta apontando, fator que multiplica o valor do ponto atual em volts, pelo fator em Y que calcula quantos volts por ponto tem que avançar
                y1 = posicaoVerticalCanal - ((float)valor * fatorVertical);
                // Screen Y grows downward, so positive values plot above posicaoVertical. With
                // position 100, value 40 and factor 0.5, y is 80.
                y2 = posicaoVerticalCanal - ((float)valor * fatorVertical);

                // Verifica se a linha pode ser desenhada na área especificada
                bool dentroArea = !(y1 < paddingTop && y2 < paddingTop && y1 > paddingTopComAltura && y2 > paddingTopComAltura);
                if (dentroArea == false)
                {
                    // Antes de sair, avança o X exatamente igual no loop normal
                    x2 += fatorHorizontal;

                    // Pula para o próximo ponto
                    continue;
                }

                // "arrasta o ponto" pra dentro da área sem perder o X dele
                y1 = y1 < paddingTop ? paddingTop : y1 > paddingTopComAltura ? paddingTopComAltura : y1;
                y2 = y2 < paddingTop ? paddingTop : y2 > paddingTopComAltura ? paddingTopComAltura : y2;

                // Desenha o ponto atual
                if (valor > 4096 || valor < -4096)
                {
                    // Samples beyond ±4096 turn red but are still drawn at the clamped position.
                    paintPincel.Color = Color.Red.ToSKColor();
                    canvas.DrawLine(x2, y1, x2, y2, paintPincel);

                    // At the first slot, x1 still holds 0 rather than a real point, so no
                    // connecting segment is drawn.
                    if (x2 != paddingLeft && y1Anterior != int.MinValue)
                    {
                        canvas.DrawLine(x1, y1Anterior, x2, y1, paintPincel);
                    }
                }
                else
                {
                    paintPincel.Color = Color.Blue.ToSKColor();
                    canvas.DrawLine(x2, y1, x2, y2, paintPincel);

                    if (x2 != paddingLeft && y1Anterior != int.MinValue)
                    {
                        canvas.DrawLine(x1, y1Anterior, x2, y1, paintPincel);
                    }
                }

                // X moves on by fatorHorizontal for every sample, including gaps and skipped ones,
                // so X stays tied to the index. With paddingLeft 20 and factor 2.5, sample 4 lands
                // at x = 30.
                x1 = x2;
                y1Anterior = y2;
                x2 += fatorHorizontal;
            }

            // Desenha alça do canal 1 e 2 nos pontos de arraste
            if (_canal == 1 || _canal == 2)
            {
                // The handle sits at the right edge of the plot. It is pinned to the top or bottom
                // edge when the channel position lies outside the plot area.
                if (posicaoVertical <= paddingTop)
                {
                    canvas.DrawBitmap(IconeTopo, paddingLeft + larguraGrafico, paddingTop);
                }
                else if (posicaoVertical > paddingTop && posicaoVertical < paddingTop + alturaGrafico)
                {
                    // Subtracting half the icon height centers the handle on the channel position.
                    canvas.DrawBitmap(Icone, paddingLeft + larguraGrafico, posicaoVertical - (Icone.Height / 2));
                }
                else
                {
                    // The bottom edge of this icon sits on the bottom edge of the plot.
                    canvas.DrawBitmap(IconeBase, paddingLeft + larguraGrafico, paddingTop + alturaGrafico - IconeBase.Height);
                }
            }
        }
    }
}
