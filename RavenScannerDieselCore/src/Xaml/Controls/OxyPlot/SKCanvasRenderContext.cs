/*
 * Adapter that lets OxyPlot render onto a SkiaSharp canvas. The owner creates it with the display
 * scale, calls SetTarget with the canvas of the current paint pass and then lets OxyPlot draw
 * through it. Every coordinate, stroke width, dash length and font size is multiplied by scale on
 * the way to Skia, while MeasureText divides widths back into plot units. Each drawing call builds
 * its own SKPaint, SKPath or SKFont and disposes of it afterwards. SetClip and ResetClip push and
 * pop the canvas save stack, so they must come in pairs.
 */
using System;
using System.Collections.Generic;
using OxyPlot;
using SkiaSharp;

namespace Raven.ScannerDiesel.Core.Xaml.Controls.OxyPlot
{
    /// <summary>
    /// Draws an OxyPlot model on the SkiaSharp canvas of the current paint pass: lines, polygons
    /// and text; the other shapes come from these through RenderContextBase. Coordinates are
    /// multiplied by the view's scale.
    /// </summary>
    public class SKCanvasRenderContext : RenderContextBase
    {
        /// <summary>
        /// Plot-to-pixel factor: at 2.0 the point (10, 5) is drawn at (20, 10).
        /// </summary>
        private readonly float scale;
        /// <summary>
        /// Null until SetTarget; every drawing and clipping call dereferences it.
        /// </summary>
        private SKCanvas canvas;

        public SKCanvasRenderContext(double Scale)
        {
            scale = (float)Scale;
            RendersToScreen = true;
        }

        /// <summary>
        /// Must be called before each render with that pass's canvas; no other per-pass state is
        /// kept.
        /// </summary>
        public void SetTarget(SKCanvas Canvas)
        {
            canvas = Canvas;
        }

        private SKPaint Pincel(OxyColor Cor, double Espessura, double[] Tracejado, bool Preencher, bool Serrilhado)
        {
            var pincel = new SKPaint
            {
                Color = Cor.ToSKColor(),
                StrokeWidth = (float)Espessura * scale,
                Style = Preencher ? SKPaintStyle.Fill : SKPaintStyle.Stroke,
                IsAntialias = !Serrilhado
            };
            // Dash lengths are scaled like coordinates, so {4, 2} at scale 2 becomes {8, 4}; a
            // null or single-value array draws a solid line.
            if (Tracejado != null && Tracejado.Length > 1)
                pincel.PathEffect = SKPathEffect.CreateDash(Array.ConvertAll(Tracejado, d => (float)d * scale), 0);
            return pincel;
        }

        /// <summary>
        /// An empty list gives an empty path; the first point starts the contour and each later
        /// point adds a straight segment.
        /// </summary>
        private SKPath Caminho(IList<ScreenPoint> Pontos, bool Fechar)
        {
            var caminho = new SKPath();
            for (var i = 0; i < Pontos.Count; i++)
            {
                var p = new SKPoint((float)Pontos[i].X * scale, (float)Pontos[i].Y * scale);
                if (i == 0)
                    caminho.MoveTo(p);
                else
                    caminho.LineTo(p);
            }
            if (Fechar)
                caminho.Close();
            return caminho;
        }

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
        {
            // Fewer than two points cannot form a segment, and an invisible colour would draw
            // nothing.
            if (!stroke.IsVisible() || points.Count < 2)
                return;
            using (var caminho = Caminho(points, false))
            using (var pincel = Pincel(stroke, thickness, dashArray, false, aliased))
                canvas.DrawPath(caminho, pincel);
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
        {
            // The path is closed so the outline returns to the first point.
            using (var caminho = Caminho(points, true))
            {
                // Fill is painted before the outline so the stroke stays on top; either step is
                // skipped when its colour is invisible.
                if (fill.IsVisible())
                    using (var pincel = Pincel(fill, 0, null, true, aliased))
                        canvas.DrawPath(caminho, pincel);
                if (stroke.IsVisible())
                    using (var pincel = Pincel(stroke, thickness, dashArray, false, aliased))
                        canvas.DrawPath(caminho, pincel);
            }
        }

        private SKFont Fonte(double Tamanho, double Peso)
        {
            // The family name is passed as null, so Skia picks its default face and OxyPlot's
            // fontFamily is not passed on; weight 600 or more selects bold, so 700 is bold and 500
            // normal.
            return new SKFont(SKTypeface.FromFamilyName(null, Peso >= 600 ? SKFontStyle.Bold : SKFontStyle.Normal), (float)Tamanho * scale);
        }

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
            if (string.IsNullOrEmpty(text) || !fill.IsVisible())
                return;
            using (var fonte = Fonte(fontSize, fontWeight))
            using (var pincel = Pincel(fill, 0, null, true, false))
            {
                var largura = fonte.MeasureText(text);
                // Line height is taken as the scaled font size, not read from the font's metrics.
                var altura = (float)fontSize * scale;
                // Skia draws from the left end of the baseline; for a width of 40 px, Center
                // shifts by -20 and Right by -40.
                var dx = halign == HorizontalAlignment.Center ? -largura / 2 : halign == HorizontalAlignment.Right ? -largura : 0;
                // Top moves the baseline down one line height so the text hangs below the anchor;
                // Middle moves it half that, and Bottom leaves it on the anchor.
                var dy = valign == VerticalAlignment.Top ? altura : valign == VerticalAlignment.Middle ? altura / 2 : 0;
                // Save and Restore undo the translate and rotate so later calls see an unchanged
                // canvas; rotation turns around the anchor point.
                canvas.Save();
                canvas.Translate((float)p.X * scale, (float)p.Y * scale);
                canvas.RotateDegrees((float)rotate);
                canvas.DrawText(text, dx, dy, SKTextAlign.Left, fonte, pincel);
                canvas.Restore();
            }
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text))
                return OxySize.Empty;
            using (var fonte = Fonte(fontSize, fontWeight))
                return new OxySize(fonte.MeasureText(text) / scale, fontSize);
        }

        public override bool SetClip(OxyRect rect)
        {
            // ResetClip pops this saved state; a SetClip with no matching ResetClip leaves the
            // clip in place for the rest of the pass.
            canvas.Save();
            canvas.ClipRect(new SKRect((float)rect.Left * scale, (float)rect.Top * scale, (float)rect.Right * scale, (float)rect.Bottom * scale));
            return true;
        }

        public override void ResetClip()
        {
            canvas.Restore();
        }
    }
}
