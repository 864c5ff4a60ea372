/*
 * Draws a multi-channel waveform chart and a paged navigation strip with SkiaSharp, and turns
 * touches on either surface into trigger, time-marker and horizontal-scroll changes. The main
 * paint handler works in a fixed order: it scales the data to the canvas, moves overlay labels
 * when the size changes, draws the grid, then references, then channels, and then places the
 * icons, trigger line, cursor and measurement views. The navigation paint draws every page at
 * once, with a red box over the page on screen. Both touch handlers write
 * DadosOsciloscopio.PosicaoInicialCanalHorizontal and call AtualizarGrafico, so dragging on either
 * surface scrolls the same view.
 */
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Util;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls
{
    public partial class Grafico : ContentView
    {
        /// <summary>
        /// Paint handler for the main chart. The canvas size it stores in AlturaGrafico,
        /// LarguraGrafico and the _fator fields is read later in the same frame by the label,
        /// trigger and touch code, so those must be set before anything else runs.
        /// </summary>
        private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            // Obter co Info, superfÃ­cie e canvas atuais  
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            // The chained assignment keeps a pixel copy in the properties, which alinhaLabels,
            // desenhaPosicaoTrigger and OnTouch read outside this method.
            float alturaGrafico = AlturaGrafico = info.Height;
            float larguraGrafico = LarguraGrafico = info.Width;

            // The grid has 8 major divisions per axis, each split into 5 minor steps. For an 800
            // by 1600 canvas that gives divVertical 100 and divHorizontal 200, with minor steps of
            // 20 and 40 pixels.
            float divVertical = alturaGrafico / 8f;
            float divHorizontal = larguraGrafico / 8f;
            float spaceDivHorizontal = divHorizontal / 5;
            float spaceDivVertical = divVertical / 5;

            // Converts data units to pixels. With a height of 800, _fatorVertical is 800 / 4096 ≈
            // 0.195, so a value of 2048 lands at y 400. With a width of 1600, _fatorHorizontal is
            // 2, so point 800 reaches the right edge. _fatorEscalaVertical is used with the
            // voltage table in the trigger and touch formulas.
            _fatorVertical = alturaGrafico / 4096f;
            _fatorHorizontal = larguraGrafico / 800f;
            _fatorEscalaVertical = 512f;

            AtualizaValoresReferencias();
            // Labels are only moved when a previous size was recorded (greater than 0) and a
            // dimension changed. graficoSizeChanged reads _tamanhoTelaAnterior as the old size, so
            // it has to run before that field is overwritten below.
            if (_tamanhoTelaAnterior.Width > 0 && _tamanhoTelaAnterior.Width != info.Width)
            {
                graficoSizeChanged(info);
            }
            else if (_tamanhoTelaAnterior.Height > 0 && _tamanhoTelaAnterior.Height != info.Height)
            {
                graficoSizeChanged(info);
            }

            // From here on _tamanhoTelaAnterior holds the current size, which the next frame
            // compares against.
            _tamanhoTelaAnterior = info;
            alinhaLabels();

            //Evitar crash durante Animação
            if (alturaGrafico < 0)
            {
                // This exit comes after the label steps, so labels are still moved and realigned
                // on a frame that draws nothing.
                return;
            }

            // The grid paint is created once and reused on every frame. Only its colour changes
            // per frame, below.
            if (!_inicialize)
            {
                _paintGrade = new SKPaint()
                {
                    Style = SKPaintStyle.Stroke,
                    IsStroke = true,
                    StrokeWidth = 1,
                };
                _inicialize = true;
            }

            // The grid colour contrasts with the theme: white lines on theme 1 and black lines
            // otherwise. Alpha is twice the opacity setting, so an opacity of 50 gives alpha 100.
            _paintGrade.Color = DadosOsciloscopio.TemaGrafico == 1 ? Color.White.ToSKColor().WithAlpha((byte)(2 * DadosOsciloscopio.OpacidadeGridAtualizar)) : Color.Black.ToSKColor().WithAlpha((byte)(2 * DadosOsciloscopio.OpacidadeGridAtualizar));

            // Theme 1 uses a black background and any other theme uses white. Clearing every frame
            // removes the previous traces before the grid is redrawn.
            if (DadosOsciloscopio.TemaGrafico == 1)
            {
                canvas.Clear(Color.Black.ToSKColor());
            }
            else
            {
                canvas.Clear(Color.White.ToSKColor());
            }

            // Nine passes draw the 9 major lines on each axis, at 0 through 8 divisions, so both
            // the first and last edges get a line.
            for (int i = 0; i < 9; i++)
            {
                //desenha grade tela
                float divVerticalPosicaoX = (divHorizontal * i);
                float divHorizontalPosicaoY = (divVertical * i);

                canvas.DrawLine(new SKPoint(divVerticalPosicaoX, 0), new SKPoint(divVerticalPosicaoX, alturaGrafico), _paintGrade);
                canvas.DrawLine(new SKPoint(0, divHorizontalPosicaoY), new SKPoint(larguraGrafico, divHorizontalPosicaoY), _paintGrade);

                // Minor ticks are 6 pixels long and centred on the current major line, running
                // from 3 pixels before it to 3 pixels after.
                float newX = divVerticalPosicaoX - 3;
                float newY = divHorizontalPosicaoY - 3;

                // j runs over the 40 minor steps of the whole axis and skips every fifth, because
                // those positions already have a major line. With a 20-pixel step the ticks fall
                // at 20, 40, 60, 80, 120 and so on. Each major line therefore gets a full row of
                // ticks.
                for (int j = 1; j < 40; j++)
                {
                    if ((j % 5) != 0)
                    {
                        float newPosicaoVerticalY = (spaceDivVertical * j);
                        float newPosicaoHorizontalX = (spaceDivHorizontal * j);

                        canvas.DrawLine(new SKPoint(newX, newPosicaoVerticalY), new SKPoint(newX + 6, newPosicaoVerticalY), _paintGrade);
                        canvas.DrawLine(new SKPoint(newPosicaoHorizontalX, newY), new SKPoint(newPosicaoHorizontalX, newY + 6), _paintGrade);
                    }
                }
            }

            //aqui desenha
            for (int i = 0; i < DadosReferencias.Length; i++)
            {
                // References are drawn before channels, so live channel traces appear on top of
                // stored references that share a position.
                if (DadosReferencias[i].OnOff)
                {
                    desenhaDadosCanaisEReferencias(Referencias[i], canvas, alturaGrafico, larguraGrafico, DadosReferencias[i].InverterOnOff, DadosReferencias[i].Posicao, _fatorVertical, _fatorHorizontal, DadosOsciloscopio.TotalTelas, false);
                }
            }
            for (int i = 0; i < DadosCanais.Length; i++)
            {
                // Only channels switched on are drawn, each with its own inversion flag and
                // vertical offset.
                if (DadosCanais[i].OnOff)
                {
                    desenhaDadosCanaisEReferencias(Canais[i], canvas, alturaGrafico, larguraGrafico, DadosCanais[i].InverterOnOff, DadosCanais[i].Posicao, _fatorVertical, _fatorHorizontal, DadosOsciloscopio.TotalTelas, false);
                }
            }

            // Each icon follows its trace's vertical offset, clamped to the chart. If Posicao
            // times _fatorVertical is 0 or less, the icon sits at _posicaoBaseIconeHorizontal.
            // Above AlturaGrafico − _alturaTopoTexto it is pinned to that limit. Otherwise it is
            // placed at the scaled position plus the base. For example, with a factor of 0.195,
            // Posicao 2048 gives 400 plus the base.
            if (_atualizarIconesCanal)
            {
                //atualiza posicao icone horizontal canais
                imgCh1.TranslationY = DadosCanais[0].Posicao * _fatorVertical <= 0 ? _posicaoBaseIconeHorizontal : DadosCanais[0].Posicao * _fatorVertical > AlturaGrafico - _alturaTopoTexto ? AlturaGrafico - _alturaTopoTexto : (DadosCanais[0].Posicao * _fatorVertical) + _posicaoBaseIconeHorizontal;
                imgCh2.TranslationY = DadosCanais[1].Posicao * _fatorVertical <= 0 ? _posicaoBaseIconeHorizontal : DadosCanais[1].Posicao * _fatorVertical > AlturaGrafico - _alturaTopoTexto ? AlturaGrafico - _alturaTopoTexto : (DadosCanais[1].Posicao * _fatorVertical) + _posicaoBaseIconeHorizontal;
                imgCh3.TranslationY = DadosCanais[2].Posicao * _fatorVertical <= 0 ? _posicaoBaseIconeHorizontal : DadosCanais[2].Posicao * _fatorVertical > AlturaGrafico - _alturaTopoTexto ? AlturaGrafico - _alturaTopoTexto : (DadosCanais[2].Posicao * _fatorVertical) + _posicaoBaseIconeHorizontal;
            }
            // The same clamped placement is applied to the three reference icons, using the
            // reference offsets.
            if (_atualizarIconesReferencia)
            {
                //atualiza posicao icone horizontal ref
                imgRefCh1.TranslationY = DadosReferencias[0].Posicao * _fatorVertical <= 0 ? _posicaoBaseIconeHorizontal : DadosReferencias[0].Posicao * _fatorVertical > AlturaGrafico - _alturaTopoTexto ? AlturaGrafico - _alturaTopoTexto : (DadosReferencias[0].Posicao * _fatorVertical) + _posicaoBaseIconeHorizontal;
                imgRefCh2.TranslationY = DadosReferencias[1].Posicao * _fatorVertical <= 0 ? _posicaoBaseIconeHorizontal : DadosReferencias[1].Posicao * _fatorVertical > AlturaGrafico - _alturaTopoTexto ? AlturaGrafico - _alturaTopoTexto : (DadosReferencias[1].Posicao * _fatorVertical) + _posicaoBaseIconeHorizontal;
                imgRefCh3.TranslationY = DadosReferencias[2].Posicao * _fatorVertical <= 0 ? _posicaoBaseIconeHorizontal : DadosReferencias[2].Posicao * _fatorVertical > AlturaGrafico - _alturaTopoTexto ? AlturaGrafico - _alturaTopoTexto : (DadosReferencias[2].Posicao * _fatorVertical) + _posicaoBaseIconeHorizontal;
            }

            // The trigger line and cursor are repositioned only while their flags are set, after
            // the channel state has been refreshed.
            AtualizarCanaisAtivos();
            if (_atualizarTrigger)
            {
                desenhaPosicaoTrigger();
            }
            if (_atualizarCursor)
            {
                PosicaoDadosCursor();
            }

            // Measurement output depends on whether any measurement is selected for a channel:
            // bindings are configured when the list has items, and montaDadosMedidas is called
            // with the empty list otherwise.
            var teste = MedidasSelecionadasCanal.ToList();

            if (teste.Count > 0)
            {
                ConfiguraBindingMedidas();
            }
            else
            {
                montaDadosMedidas(teste);
            }
            canvas.Flush();  // Despeja a saída da superfície para a tela
        }

        /// <summary>
        /// Paint handler for the navigation strip. It scales the whole capture (TotalTelas pages of
        /// 800 points) to the strip width, draws only the channels, and outlines the visible page.
        /// </summary>
        private void OnPaintSurfaceGraficoNavegacao(object sender, SKPaintSurfaceEventArgs args)
        {
            // Obter co Info, superfÃ­cie e canvas atuais  
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            //define Altura e Largura
            float alturaGrafico = info.Height;
            float larguraGrafico = info.Width;
            float fatorVertical = alturaGrafico / 4096f;
            // The horizontal factor covers all pages. With a width of 1200 and TotalTelas 3, it is
            // 1200 / 2400 = 0.5 pixels per point.
            float fatorHorizontal = larguraGrafico / (DadosOsciloscopio.TotalTelas * 800);

            //Evitar crash durante Animação
            if (alturaGrafico < 0)
            {
                return;
            }

            if (DadosOsciloscopio.TemaGrafico == 1)
            {
                canvas.Clear(Color.Black.ToSKColor());
            }
            else
            {
                canvas.Clear(Color.White.ToSKColor());
            }

            /*
             * A variável de DadosOsciloscopio.TotalTelas é usada pra coletar o número de telas
             * que vai trabalhar no gráfico no caso dele ser 4 ele divide o tamanho do gráfico que está de 800 para
             * multiplicar com 4. Então o gráfico que tinha 800 de tamanho cada página, agora terá 4 páginas com 800.
             * A variavel irá dividir esses valores para exibir unica imagem no gráfico para a experiencia do usuario.
             */

            //Desenhar canais na Bitmap
            for (int i = 0; i < DadosCanais.Length; i++)
            {
                // References are not drawn here, and the last argument, true, tells Desenhar it is
                // drawing for navigation.
                if (DadosCanais[i].OnOff)
                {
                    desenhaDadosCanaisEReferencias(Canais[i], canvas, alturaGrafico, larguraGrafico, DadosCanais[i].InverterOnOff, DadosCanais[i].Posicao, fatorVertical, fatorHorizontal, DadosOsciloscopio.TotalTelas, true);
                }
            }

            //Box da posição atual com o tamanho de uma tela do grafico
            var posicaoHorizontal = (float)DadosOsciloscopio.PosicaoInicialCanalHorizontal * fatorHorizontal;
            // The box starts at the current scroll offset and is one page (800 points) wide.
            // Continuing the example, with PosicaoInicialCanalHorizontal 800 the box spans x 400
            // to 800 across the full height.
            SKRect posicaoBoxHorizontal = new SKRect(posicaoHorizontal, 0, posicaoHorizontal + (fatorHorizontal * 800), alturaGrafico);

            // A new paint is built on every frame for the 2.5-pixel red outline.
            SKPaint paintBox = new SKPaint()
            {
                Style = SKPaintStyle.Stroke,
                IsAntialias = true,
                StrokeWidth = 2.5f,
                Color = Color.Red.ToSKColor()
            };

            //Desenhar box de selecionar posição do grafico
            canvas.DrawRect(posicaoBoxHorizontal, paintBox);

            canvas.Flush();  // despeja a saída da superfície para a tela
        }

        /// <summary>
        /// Shared by both paint handlers. It passes the caller's size and factors to
        /// DesenhaCanal.Desenhar, adds the global horizontal start, theme and line thickness from
        /// DadosOsciloscopio, and passes 0 for two fixed arguments.
        /// </summary>
        private void desenhaDadosCanaisEReferencias(DesenhaCanal dadosDesenhar, SKCanvas canvas, float alturaGrafico, float larguraGrafico, bool InverterOnOff, int posicaoVertical, float fatorVertical, float fatorHorizontal, int telas, bool nagevacao)
        {
            dadosDesenhar.Desenhar(canvas, alturaGrafico, larguraGrafico, 0, 0, fatorHorizontal, fatorVertical, posicaoVertical, DadosOsciloscopio.PosicaoInicialCanalHorizontal, DadosOsciloscopio.TemaGrafico, DadosOsciloscopio.EspessuraLinhaCanal, InverterOnOff, telas, nagevacao);
        }

        /// <summary>
        /// Moves the five overlay labels to fit a new canvas size, comparing against
        /// _tamanhoTelaAnterior, which still holds the old size. Horizontally, a label whose right
        /// edge was within 2 units of the old right edge stays stuck to the new edge. Any other
        /// label keeps the same fraction of the width.
        /// </summary>
        private void graficoSizeChanged(SKImageInfo args)
        {
            //Posições horizontais das labels
            if (args.Width > 0)
            {
                double xPosicaoMedidasCh1 = LabelDadosMedidasCh1.TranslationX;
                double xPosicaoMedidasCh2 = LabelDadosMedidasCh2.TranslationX;
                double xPosicaoMedidasCh3 = LabelDadosMedidasCh3.TranslationX;
                double xPosicaoCursorAmp = LabelDadosCursorAmplitude.TranslationX;
                double xPosicaoCursorTempo = LabelDadosCursorTempo.TranslationX;

                // The label was against the right edge, so it is set flush with the new right
                // edge.
                if (xPosicaoMedidasCh1 + LabelDadosMedidasCh1.Width >= _tamanhoTelaAnterior.Width - 2)
                {
                    LabelDadosMedidasCh1.TranslationX = args.Width - LabelDadosMedidasCh1.Width;
                }
                else
                {
                    // The position is kept as a fraction of the width. For example, x 250 on an
                    // old width of 1000 becomes 200 on a new width of 800.
                    double percentualPosicao = xPosicaoMedidasCh1 / _tamanhoTelaAnterior.Width;
                    LabelDadosMedidasCh1.TranslationX = percentualPosicao * args.Width;

                    // LarguraGrafico already holds the new width here, so a measurement label that
                    // would overflow on the right is pulled back inside.
                    if (Math.Abs(LabelDadosMedidasCh1.TranslationX) + LabelDadosMedidasCh1.Width > LarguraGrafico)
                    {
                        LabelDadosMedidasCh1.TranslationX = LarguraGrafico - LabelDadosMedidasCh1.Width;
                    }
                }

                if (xPosicaoMedidasCh2 + LabelDadosMedidasCh2.Width >= _tamanhoTelaAnterior.Width - 2)
                {
                    LabelDadosMedidasCh2.TranslationX = args.Width - LabelDadosMedidasCh2.Width;
                }
                else
                {
                    double percentualPosicao = xPosicaoMedidasCh2 / _tamanhoTelaAnterior.Width;
                    LabelDadosMedidasCh2.TranslationX = percentualPosicao * args.Width;

                    if (Math.Abs(LabelDadosMedidasCh2.TranslationX) + LabelDadosMedidasCh2.Width > LarguraGrafico)
                    {
                        LabelDadosMedidasCh2.TranslationX = LarguraGrafico - LabelDadosMedidasCh2.Width;
                    }
                }

                if (xPosicaoMedidasCh3 + LabelDadosMedidasCh3.Width >= _tamanhoTelaAnterior.Width - 2)
                {
                    LabelDadosMedidasCh3.TranslationX = args.Width - LabelDadosMedidasCh3.Width;
                }
                else
                {
                    double percentualPosicao = xPosicaoMedidasCh3 / _tamanhoTelaAnterior.Width;
                    LabelDadosMedidasCh3.TranslationX = percentualPosicao * args.Width;

                    if (Math.Abs(LabelDadosMedidasCh3.TranslationX) + LabelDadosMedidasCh3.Width > LarguraGrafico)
                    {
                        LabelDadosMedidasCh3.TranslationX = LarguraGrafico - LabelDadosMedidasCh3.Width;
                    }
                }

                // The cursor labels keep the same pinned-or-proportional rule but are not clamped
                // to the chart width afterwards.
                if (xPosicaoCursorAmp + LabelDadosCursorAmplitude.Width >= _tamanhoTelaAnterior.Width - 2)
                {
                    LabelDadosCursorAmplitude.TranslationX = args.Width - LabelDadosCursorAmplitude.Width;
                }
                else
                {
                    double percentualPosicao = xPosicaoCursorAmp / _tamanhoTelaAnterior.Width;
                    LabelDadosCursorAmplitude.TranslationX = percentualPosicao * args.Width;
                }

                if (xPosicaoCursorTempo + LabelDadosCursorTempo.Width >= _tamanhoTelaAnterior.Width - 2)
                {
                    LabelDadosCursorTempo.TranslationX = args.Width - LabelDadosCursorTempo.Width;
                }
                else
                {
                    double percentualPosicao = xPosicaoCursorTempo / _tamanhoTelaAnterior.Width;
                    LabelDadosCursorTempo.TranslationX = percentualPosicao * args.Width;
                }

            }


            //Posições verticais das labels
            if (args.Height > 0)
            {
                // Vertical placement uses the same pattern. A label counts as bottom-pinned when
                // the distance between its offset and its height reaches the old height minus 2.
                // Pinned labels are set to a negative offset of the new height minus the label
                // height.
                double yPosicaoMedidasCh1 = LabelDadosMedidasCh1.TranslationY;
                double yPosicaoMedidasCh2 = LabelDadosMedidasCh2.TranslationY;
                double yPosicaoMedidasCh3 = LabelDadosMedidasCh3.TranslationY;
                double yPosicaoCursorAmp = LabelDadosCursorAmplitude.TranslationY;
                double yPosicaoCursorTempo = LabelDadosCursorTempo.TranslationY;

                // Math.Abs lets the pinned test match the negative offsets this method itself
                // assigns to pinned labels.
                if (Math.Abs(yPosicaoMedidasCh1 - LabelDadosMedidasCh1.Height) >= _tamanhoTelaAnterior.Height - 2)
                {
                    LabelDadosMedidasCh1.TranslationY = (-1) * (args.Height - LabelDadosMedidasCh1.Height);
                }
                else
                {
                    // The label is scaled proportionally. For example, y 150 on an old height of
                    // 600 becomes 225 on a new height of 900.
                    double percentualPosicao = yPosicaoMedidasCh1 / _tamanhoTelaAnterior.Height;
                    LabelDadosMedidasCh1.TranslationY = percentualPosicao * args.Height;

                    // If the scaled label would run past the bottom, it is placed flush with the
                    // bottom. The flag makes alinhaLabels keep it there on every later frame.
                    if (Math.Abs(LabelDadosMedidasCh1.TranslationY) + LabelDadosMedidasCh1.Height > AlturaGrafico)
                    {
                        LabelDadosMedidasCh1.TranslationY = AlturaGrafico - LabelDadosMedidasCh1.Height;
                        _posicaoLabelInicialCh1 = true;
                    }
                }
                if (Math.Abs(yPosicaoMedidasCh2 - LabelDadosMedidasCh2.Height) >= _tamanhoTelaAnterior.Height - 2)
                {
                    LabelDadosMedidasCh2.TranslationY = (-1) * (args.Height - LabelDadosMedidasCh2.Height);
                }
                else
                {
                    double percentualPosicao = yPosicaoMedidasCh2 / _tamanhoTelaAnterior.Height;
                    LabelDadosMedidasCh2.TranslationY = percentualPosicao * args.Height;

                    if (Math.Abs(LabelDadosMedidasCh2.TranslationY) + LabelDadosMedidasCh2.Height > AlturaGrafico)
                    {
                        LabelDadosMedidasCh2.TranslationY = AlturaGrafico - LabelDadosMedidasCh2.Height;
                        _posicaoLabelInicialCh2 = true;
                    }
                }
                if (Math.Abs(yPosicaoMedidasCh3 - LabelDadosMedidasCh3.Height) >= _tamanhoTelaAnterior.Height - 2)
                {
                    LabelDadosMedidasCh3.TranslationY = (-1) * (args.Height - LabelDadosMedidasCh3.Height);
                }
                else
                {
                    double percentualPosicao = yPosicaoMedidasCh3 / _tamanhoTelaAnterior.Height;
                    LabelDadosMedidasCh3.TranslationY = percentualPosicao * args.Height;

                    if (Math.Abs(LabelDadosMedidasCh3.TranslationY) + LabelDadosMedidasCh3.Height > AlturaGrafico)
                    {
                        LabelDadosMedidasCh3.TranslationY = AlturaGrafico - LabelDadosMedidasCh3.Height;
                        _posicaoLabelInicialCh3 = true;
                    }
                }
                if (Math.Abs(yPosicaoCursorAmp - LabelDadosCursorAmplitude.Height) >= _tamanhoTelaAnterior.Height - 2)
                {
                    LabelDadosCursorAmplitude.TranslationY = (-1) * (args.Height - LabelDadosCursorAmplitude.Height);
                }
                else
                {
                    double percentualPosicao = yPosicaoCursorAmp / _tamanhoTelaAnterior.Height;
                    LabelDadosCursorAmplitude.TranslationY = percentualPosicao * args.Height;
                }
                if (Math.Abs(yPosicaoCursorTempo - LabelDadosCursorTempo.Height) >= _tamanhoTelaAnterior.Height - 2)
                {
                    LabelDadosCursorTempo.TranslationY = (-1) * (args.Height - LabelDadosCursorTempo.Height);
                }
                else
                {
                    double percentualPosicao = yPosicaoCursorTempo / _tamanhoTelaAnterior.Height;
                    LabelDadosCursorTempo.TranslationY = percentualPosicao * args.Height;
                }
            }
        }

        /// <summary>
        /// Método ajusta a posição vertical das labels de medidas, mantendo-as dentro da altura do gráfico.
        /// </summary>
        private void alinhaLabels()
        {
            // The offsets are captured before the flagged labels are moved, so the height-growth
            // check below works from where each label was at the start of the frame.
            double LabelDadosMedidasCh1PosY = LabelDadosMedidasCh1.TranslationY;
            double LabelDadosMedidasCh2PosY = LabelDadosMedidasCh2.TranslationY;
            double LabelDadosMedidasCh3PosY = LabelDadosMedidasCh3.TranslationY;

            // A label flagged by graficoSizeChanged is reset to the bottom edge (AlturaGrafico
            // minus its height) on each call. Unflagged labels keep their offset.
            LabelDadosMedidasCh1.TranslationY = _posicaoLabelInicialCh1 ? AlturaGrafico - LabelDadosMedidasCh1.Height : LabelDadosMedidasCh1.TranslationY;
            LabelDadosMedidasCh2.TranslationY = _posicaoLabelInicialCh2 ? AlturaGrafico - LabelDadosMedidasCh2.Height : LabelDadosMedidasCh2.TranslationY;
            LabelDadosMedidasCh3.TranslationY = _posicaoLabelInicialCh3 ? AlturaGrafico - LabelDadosMedidasCh3.Height : LabelDadosMedidasCh3.TranslationY;

            // This check is skipped on the first frame, while the stored height is still 0. When a
            // label has grown and its captured bottom edge passes the chart height, it is moved up
            // by the growth. For example, growing from 40 to 60 at y 760 on an 800-pixel chart
            // moves it to 740.
            if (_tamanhoY_lblDadosMedidasCh1Anterior > 0 && _tamanhoY_lblDadosMedidasCh1Anterior != LabelDadosMedidasCh1.Height)
            {
                if (LabelDadosMedidasCh1PosY + LabelDadosMedidasCh1.Height > AlturaGrafico)
                {
                    double valor = LabelDadosMedidasCh1.Height - _tamanhoY_lblDadosMedidasCh1Anterior;
                    LabelDadosMedidasCh1.TranslationY = LabelDadosMedidasCh1PosY - valor;
                }
            }
            if (_tamanhoY_lblDadosMedidasCh2Anterior > 0 && _tamanhoY_lblDadosMedidasCh2Anterior != LabelDadosMedidasCh2.Height)
            {
                if (LabelDadosMedidasCh2PosY + LabelDadosMedidasCh2.Height > AlturaGrafico)
                {
                    double valor = LabelDadosMedidasCh2.Height - _tamanhoY_lblDadosMedidasCh2Anterior;
                    LabelDadosMedidasCh2.TranslationY = LabelDadosMedidasCh2PosY - valor;
                }
            }
            if (_tamanhoY_lblDadosMedidasCh3Anterior > 0 && _tamanhoY_lblDadosMedidasCh3Anterior != LabelDadosMedidasCh3.Height)
            {
                if (LabelDadosMedidasCh3PosY + LabelDadosMedidasCh3.Height > AlturaGrafico)
                {
                    double valor = LabelDadosMedidasCh3.Height - _tamanhoY_lblDadosMedidasCh3Anterior;
                    LabelDadosMedidasCh3.TranslationY = LabelDadosMedidasCh3PosY - valor;
                }
            }

            // The current heights are stored so the next frame can detect a change.
            _tamanhoY_lblDadosMedidasCh1Anterior = LabelDadosMedidasCh1.Height;
            _tamanhoY_lblDadosMedidasCh2Anterior = LabelDadosMedidasCh2.Height;
            _tamanhoY_lblDadosMedidasCh3Anterior = LabelDadosMedidasCh3.Height;
        }


        /// <summary>
        /// Places the horizontal trigger line and its icon on the selected channel, and places the
        /// vertical time line and its icon. Nothing moves when that channel is off.
        /// </summary>
        private void desenhaPosicaoTrigger()
        {
            // CanalSelecionado 0 and 1 both map to index 0, 2 maps to 1, and 3 maps to 2.
            int canal = DadosTrigger.CanalSelecionado == 0 ? 0 : DadosTrigger.CanalSelecionado - 1;

            if (DadosCanais[canal].OnOff)
            {
                int posicao = DadosCanais[canal].Posicao;
                int escalaTensao = DadosCanais[canal].EscalaTensao;

                // The y position is the channel offset in pixels minus the trigger voltage in
                // pixels, clamped to the range 0 to AlturaGrafico. Voltage is converted by
                // multiplying by _fatorEscalaVertical and _fatorVertical and dividing by the table
                // entry for the channel's scale. For example, with a factor of 1 and an entry of
                // 256, Posicao 2048 and Tensao 100 put the line at 2048 − 200 = 1848. The sign of
                // Tensao flips when the trigger channel is inverted.
                LineTrigger.TranslationY = Math.Min(Math.Max(0, ((posicao * _fatorVertical) - ((DadosGrafico.TriggerCanalInvertido ? DadosTrigger.Tensao * -1 : DadosTrigger.Tensao) * _fatorEscalaVertical / OsciloscopioUtil.tensoesValor[escalaTensao] * _fatorVertical))), AlturaGrafico);
                // The icons are offset by about half their size to centre them on the lines, and
                // the trigger icon is placed 41 pixels from the right edge.
                imgIconTrigger.TranslationY = LineTrigger.TranslationY - 10;
                imgIconTrigger.TranslationX = LarguraGrafico - 41;
                // Channel 1 is yellow, 2 is aqua, and any other value, 0 included, is green.
                LineTrigger.Stroke = DadosTrigger.CanalSelecionado == 1 ? Brush.Yellow : DadosTrigger.CanalSelecionado == 2 ? Brush.Aqua : Brush.Green;

                // The time line is measured from the visible page start. With _fatorHorizontal 2,
                // Posicao 500 and a start of 0, it sits at x 1000. Scrolling past Posicao moves it
                // to a negative x.
                LineTempo.TranslationX = (DadosTempo.Posicao - DadosOsciloscopio.PosicaoInicialCanalHorizontal) * _fatorHorizontal;
                imgIconTempo.TranslationX = LineTempo.TranslationX - 10.5;
            }
        }



        /// <summary>
        /// Método do click na tela, pra ajustar a posição do cursor trigger na tela com al para a posição X e Y [Grafico Principal]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnTouch(object sender, SKTouchEventArgs args)
        {
            float x = args.Location.X;
            float y = args.Location.Y;
            SKCanvasView skCanvasView = (SKCanvasView)sender;

            // 800 divided by the view width in Xamarin units converts a finger movement into data
            // points. The point mappings below divide by LarguraGrafico in pixels instead.
            var relacaoCanvasLargura = 800 / skCanvasView.Width;

            //Trigger propriedades

            switch (args.ActionType)
            {
                case SKTouchAction.Pressed:

                    if (DadosTrigger.PosicaoAlvo)
                    {
                        // Applies the rule of three from pixels to one page of 800 points. For
                        // example, x 400 on a 1600-pixel canvas gives 200.
                        int posicaoX = (int)((x * 800) / LarguraGrafico);    //regra de 3 simples 
                        // Uses the same 0 mapping as desenhaPosicaoTrigger.
                        int canal = DadosTrigger.CanalSelecionado == 0 ? 0 : DadosTrigger.CanalSelecionado - 1;
                        int fatorY = DadosCanais[canal].InverterOnOff ? -1 : 1;//pegando fator Y positivo ou negativo
                        float y_Real = DadosCanais[canal].Posicao * (_fatorVertical) - y; //pegando Y posição real.
                        // This inverts the desenhaPosicaoTrigger formula. The pixel distance from
                        // the channel offset to the touch is divided by the pixels per voltage
                        // unit, and the sign comes from the channel's InverterOnOff flag. With a
                        // factor of 1 and a table entry of 256, a touch 200 pixels above the
                        // offset gives 100.
                        int posicaoY = (int)((fatorY * y_Real) / (_fatorEscalaVertical / OsciloscopioUtil.tensoesValor[DadosCanais[canal].EscalaTensao] * _fatorVertical));

                        DadosTrigger.TensaoAtualizar = posicaoY;
                        DadosTrigger.TempoAtualizar = posicaoX;

                        OnTriggerAtualizaPosicaoCommand?.Execute(null);
                    }

                    //click Multiplas telas
                    if (!DadosTrigger.PosicaoMover && DadosOsciloscopio.TotalTelas > 1)
                    {
                        // Records where the drag began, in both pixels and points. On multi-page
                        // captures this lets a press that is not dragging the trigger start
                        // scrolling the main chart.
                        PosicaoInicialNavegacaoPrincipalHorizontalEmPixels = x;
                        PosicaoInicialNavegacaoPrincipalHorizontalEmPontos = DadosOsciloscopio.PosicaoInicialCanalHorizontal;
                        moverNavegacaoPrincipalHorizontal = true;
                    }

                    break;

                case SKTouchAction.Moved:

                    if (args.InContact)
                    {
                        // The time-marker drag takes priority. The trigger level is only dragged
                        // when the time marker is not being moved.
                        if (DadosTempo.PosicaoMover)
                        {
                            int posicaoX = (int)((x * 800) / LarguraGrafico);    //regra de 3 simples 

                            // Clamps the marker to one page: values below 1 become 0 and values
                            // above 800 become 800.
                            if (posicaoX < 1)
                            {
                                posicaoX = 0;
                            }
                            else if (posicaoX > 800)
                            {
                                posicaoX = 800;
                            }

                            DadosTrigger.TempoAtualizar = posicaoX;

                            OnTempoAjustePosicaoMoverCommand?.Execute(null);
                        }

                        else if (DadosTrigger.PosicaoMover)
                        {
                            // Uses the same channel mapping and inverse voltage formula as the
                            // Pressed case, but updates only the level.
                            int canal = DadosTrigger.CanalSelecionado == 0 ? 0 : DadosTrigger.CanalSelecionado - 1;
                            int fatorY = DadosCanais[canal].InverterOnOff ? -1 : 1;//pegando fator Y positivo ou negativo
                            float y_Real = DadosCanais[canal].Posicao * (_fatorVertical) - y; //pegando Y posição real.
                            int posicaoY = (int)((fatorY * y_Real) / (_fatorEscalaVertical / OsciloscopioUtil.tensoesValor[DadosCanais[canal].EscalaTensao] * _fatorVertical));

                            DadosTrigger.TensaoAtualizar = posicaoY;

                            OnTriggerAjustePosicaoMoverCommand?.Execute(null);
                        }

                        //touch Multiplas Telas, grafico paginado
                        if (moverNavegacaoPrincipalHorizontal)
                        {
                            // The movement is start minus current, so dragging the finger left
                            // scrolls forward. For example, a 100-unit drag left on a 400-unit
                            // view (ratio 2) adds 200 points.
                            float movimento = PosicaoInicialNavegacaoPrincipalHorizontalEmPixels - x;

                            int resultado = PosicaoInicialNavegacaoPrincipalHorizontalEmPontos + (int)(movimento * relacaoCanvasLargura);

                            // The start may not pass the beginning of the last page. For 4 pages
                            // the range is 0 to 2400.
                            int limite = (DadosOsciloscopio.TotalTelas - 1) * 800;

                            if (resultado < 0)
                            {
                                resultado = 0;
                            }
                            else if (resultado > limite)
                            {
                                resultado = limite;
                            }

                            // The time-marker flag is set only when the view is back at the first
                            // page start.
                            if (resultado != 0)
                            {
                                DadosTempo.Exibir = false;
                            }
                            else
                            {
                                DadosTempo.Exibir = true;
                            }

                            DadosOsciloscopio.PosicaoInicialCanalHorizontal = resultado;

                            AtualizarGrafico();
                        }
                    }

                    break;

                case SKTouchAction.Entered:
                    break;
                case SKTouchAction.Exited:
                    break;
                case SKTouchAction.Released:
                    // Ending or cancelling the gesture stops the scroll drag. The trigger and time
                    // drags depend on their own flags instead.
                    moverNavegacaoPrincipalHorizontal = false;
                    break;
                case SKTouchAction.Cancelled:
                    moverNavegacaoPrincipalHorizontal = false;
                    break;
            }

            // Marking the event handled keeps SkiaSharp delivering the rest of the gesture,
            // including Moved and Released.
            args.Handled = true;
        }


        /// <summary>
        /// Método do click na tela, pra ajustar a posição do cursor de navegacao horizontal na tela com al para a posição X [Grafico Navegacao]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnTouchGraficoNavegacao(object sender, SKTouchEventArgs args)
        {
            float x = args.Location.X;
            SKCanvasView skCanvasView = (SKCanvasView)sender;

            //Navegacao Horizontal propriedades
            var relacaoCanvasArea = (DadosOsciloscopio.TotalTelas * 800) / skCanvasView.Width;
            // These two ratios are inverses. One gives data points per view unit and the other
            // gives view units per point. With 4 pages on a 400-unit view, they are 8 and 0.125.
            var relacaoCanvasLarguraPixel = skCanvasView.Width / (DadosOsciloscopio.TotalTelas * 800);

            // These are the edges of the visible-page box in view units, matching the red
            // rectangle drawn by OnPaintSurfaceGraficoNavegacao.
            double posicaoInicioPixelAmarelho = DadosOsciloscopio.PosicaoInicialCanalHorizontal * relacaoCanvasLarguraPixel;
            double posicaoFimPixelAmarelho = (DadosOsciloscopio.PosicaoInicialCanalHorizontal + 800) * relacaoCanvasLarguraPixel;

            switch (args.ActionType)
            {
                case SKTouchAction.Pressed:

                    //Verificar se a posição do click esta na área do box, caso esteja, ativa o drag na navegacao horizontal, liberando o movimento
                    if ((x >= posicaoInicioPixelAmarelho) && (x <= posicaoFimPixelAmarelho))
                    {
                        // A drag starts only when the press lands inside the box. The starting
                        // pixel and point position are recorded for the Moved case.
                        PosicaoInicialNavegacaoHorizontalEmPixels = x;
                        PosicaoInicialNavegacaoHorizontalEmPontos = DadosOsciloscopio.PosicaoInicialCanalHorizontal;
                        moverNavegacaoHorizontal = true;
                    }

                    break;

                case SKTouchAction.Moved:

                    if (args.InContact)
                    {
                        //touch horizontal, Multiplas telas
                        if (moverNavegacaoHorizontal)
                        {
                            // Here the movement follows the finger, the opposite of the main
                            // chart. In the example, dragging 50 units right adds 400 points.
                            float movimento = x - PosicaoInicialNavegacaoHorizontalEmPixels;

                            int resultado = PosicaoInicialNavegacaoHorizontalEmPontos + (int)(movimento * relacaoCanvasArea);

                            // Uses the same clamping and time-marker rule as the main chart, so
                            // both surfaces keep the start within 0 to (TotalTelas − 1) × 800.
                            int limite = (DadosOsciloscopio.TotalTelas - 1) * 800;

                            if (resultado < 0)
                            {
                                resultado = 0;
                            }
                            else if (resultado > limite)
                            {
                                resultado = limite;
                            }

                            if (resultado != 0)
                            {
                                DadosTempo.Exibir = false;
                            }
                            else
                            {
                                DadosTempo.Exibir = true;
                            }

                            DadosOsciloscopio.PosicaoInicialCanalHorizontal = resultado;

                            AtualizarGrafico();
                        }
                    }

                    break;

                case SKTouchAction.Entered:
                    break;
                case SKTouchAction.Exited:
                    break;
                case SKTouchAction.Released:
                    // Releasing or cancelling ends the box drag, so a later Moved has no effect
                    // until the box is pressed again.
                    moverNavegacaoHorizontal = false;
                    break;
                case SKTouchAction.Cancelled:
                    moverNavegacaoHorizontal = false;
                    break;
            }

            // The event is marked handled so the strip keeps receiving the drag's later touch
            // events.
            args.Handled = true;
        }
    }
}
