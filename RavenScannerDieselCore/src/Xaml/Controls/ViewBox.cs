/*
 * Fits one content view into the space it gets, scaling it evenly and centring it. LayoutChildren
 * measures the content unconstrained, lays it out at that natural size, and shrinks or enlarges it
 * through Scale.
 */
using System;
using NLog;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    /// <summary>
    /// Mostra o conteúdo no tamanho que ele pede (WidthRequest/HeightRequest), ampliado ou reduzido
    /// por igual para caber no espaço, e centralizado.
    /// </summary>
    public class ViewBox : ContentView
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(ViewBox).FullName);

        public static readonly BindableProperty DebugMeasureProperty =
            BindableProperty.Create(nameof(DebugMeasure), typeof(bool), typeof(ViewBox), false);

        /// <summary>
        /// Registra no log os tamanhos usados a cada disposição.
        /// </summary>
        public bool DebugMeasure
        {
            get { return (bool)GetValue(DebugMeasureProperty); }
            set { SetValue(DebugMeasureProperty, value); }
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var conteudo = Content;
            // Empty content or zero space skips layout, which also keeps the divisions below off
            // zero.
            if (conteudo == null || width <= 0 || height <= 0)
                return;

            var pedido = conteudo.Measure(double.PositiveInfinity, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request;
            // A zero requested side falls back to the available space, giving that axis a ratio of
            // 1.
            var largura = pedido.Width > 0 ? pedido.Width : width;
            var altura = pedido.Height > 0 ? pedido.Height : height;
            // Example: space 200x100, content 400x100 gives min(0.5, 1) = 0.5.
            var escala = Math.Min(width / largura, height / altura);
            if (DebugMeasure)
                logger.Debug("ViewBox {0}x{1}, conteúdo {2}x{3}, escala {4}", width, height, largura, altura, escala);

            conteudo.AnchorX = 0.5;
            conteudo.AnchorY = 0.5;
            conteudo.Scale = escala;
            // Centred at natural size and scaled around its centre anchor: content 400 in width
            // 200 starts at -100 and after 0.5 scale covers 0 to 200.
            LayoutChildIntoBoundingRegion(conteudo, new Rectangle(x + (width - largura) / 2, y + (height - altura) / 2, largura, altura));
        }
    }
}
