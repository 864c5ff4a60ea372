/*
 * Handles the measurement and cursor overlays of the oscilloscope chart. Pan handlers drag the Ch3
 * measurement label within the chart bounds, and they move vertical ruler marks on a 0 to 800
 * scale while keeping angles consistent with the primary marks at 0 and 720. MontaDadosCursor and
 * the Formata helpers build the cursor label text. ConfiguraBindingMedidas rebuilds the
 * per-channel measurement text and then calls montaDadosMedidas for visibility and colour.
 * AtualizarCanaisAtivos turns overlays on or off based on which channels are on.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls
{
	public partial class Grafico : ContentView
	{
        private void PanGestureRecognizer_DadosMedidasCh3_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // While the finger moves, each axis is moved on its own, so a drag that would leave
            // the chart on one axis still moves the label along the other.
            if (e.StatusType == GestureStatus.Running)
            {
                double novoX = LabelDadosMedidasCh3.TranslationX + e.TotalX;
                double novoY = LabelDadosMedidasCh3.TranslationY + e.TotalY;

                // The move is accepted only if it stays non-negative and the right edge stays
                // inside the chart. For example, with a width of 400 and a label width of 120,
                // novoX = 290 is rejected because 290 + 120 = 410.
                if (novoX >= 0 && Math.Abs(novoX) + LabelDadosMedidasCh3.Width < LarguraGrafico)
                {
                    LabelDadosMedidasCh3.TranslationX = novoX;
                }

                if (novoY >= 0 && (Math.Abs(novoY) + LabelDadosMedidasCh3.Height) < AlturaGrafico)
                {
                    LabelDadosMedidasCh3.TranslationY = novoY;
                    // The label counts as no longer in its initial position only when it has
                    // actually moved vertically.
                    _posicaoLabelInicialCh3 = false;
                }
            }
            else
            {
                // On any status other than Running, the flag is set back to true if the label's
                // bottom edge lies past the chart height.
                if ((Math.Abs(LabelDadosMedidasCh3.TranslationY) + LabelDadosMedidasCh3.Height) > AlturaGrafico)
                {
                    _posicaoLabelInicialCh3 = true;
                }
            }
        }

        private void PanGestureRecognizer_ReguaVertical_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (e.StatusType == GestureStatus.Running)
            {
                Image regua = (Image)sender;
                DadosRegua contextoRegua = (DadosRegua)((Image)sender).BindingContext;

                int posInicial = contextoRegua.Posicao;
                // The pixel drag is scaled to the 0 to 800 position range. For example, with
                // LarguraGrafico = 400 and TotalX = 50, the position moves 50 * 800 / 400 = 100
                // units.
                int novaPos = (int)(posInicial + (((int)e.TotalX) * 800 / LarguraGrafico));

                // The result is clamped so Posicao always ends up between 0 and 800 inclusive.
                if (novaPos < 0)
                {
                    contextoRegua.Posicao = 0;
                }
                else if (novaPos >= 800)
                {
                    contextoRegua.Posicao = 800;
                }
                else
                {
                    contextoRegua.Posicao = novaPos;
                }

                // The image is shifted 11 units toward one side or the other depending on
                // Inverter.
                if (contextoRegua.Inverter)
                {
                    regua.TranslationX = 11;
                }
                else
                {
                    regua.TranslationX = -11;
                }

                List<DadosRegua> lstItensValidos = ReguaItemsVertical.ToList();
                // ReguaItemsVertical must contain primary ("P") marks at angles 0 and 720, because
                // their positions are the reference for every angle computed below.
                int posInicioPrimaria = lstItensValidos.Where(x => x.Tipo == "P" && x.Angulo == 0).FirstOrDefault().Posicao;
                int posFimPrimaria = lstItensValidos.Where(x => x.Tipo == "P" && x.Angulo == 720).FirstOrDefault().Posicao;
                // Integer division: a span of 400 gives 100 units. A span below 4 units gives 0,
                // which the guards below treat as a 0° angle.
                int qtdPixelsPor45Graus = (posFimPrimaria - posInicioPrimaria) / 4;

                // Dragging a primary mark rescales the whole ruler. Dragging any other mark only
                // recomputes that mark's own angle.
                if (contextoRegua.Tipo == "P")
                {
                    foreach (DadosRegua item in lstItensValidos)
                    {
                        if (item.Tipo == "P" && item.Angulo != 0 && item.Angulo != 720)
                        {
                            // Intermediate primary marks are placed back according to their angle.
                            // For example, with a start of 100 and a unit of 100, a mark at 360
                            // goes to 100 + 100 * 2 = 300. Because of this, a dragged intermediate
                            // primary mark is snapped back to that spot.
                            item.Posicao = (int)(posInicioPrimaria + (qtdPixelsPor45Graus * (item.Angulo / 180)));
                        }
                        else if (item.Tipo == "I")
                        {
                            // Each "I" mark keeps its position, and its angle is recomputed from
                            // it. For example, position 250 with a start of 100 and a unit of 100
                            // gives 150 * 1.8 = 270.00º.
                            float angulo = qtdPixelsPor45Graus == 0 ? 0 : (item.Posicao - posInicioPrimaria) * (180f / qtdPixelsPor45Graus);
                            item.Angulo = (decimal)angulo;
                            item.Texto = $"{angulo:N2}º";
                        }
                    }
                }
                else
                {
                    float angulo = qtdPixelsPor45Graus == 0 ? 0 : (contextoRegua.Posicao - posInicioPrimaria) * (180f / qtdPixelsPor45Graus);
                    contextoRegua.Angulo = (decimal)angulo;
                    contextoRegua.Texto = $"{angulo:N2}º";
                }
            }
        }

        public void MontaDadosCursor(TipoDadoCursorEnum tipoDadoCursor, float valor)
        {
            // Only the cursor piece that matches tipoDadoCursor is reformatted. The other pieces
            // keep their last values and are reused when the labels are rebuilt below.
            switch (tipoDadoCursor)
            {
                case TipoDadoCursorEnum.X1:
                    Cursor1Tempo = FormataTempo(valor, "X1");
                    break;

                case TipoDadoCursorEnum.X2:
                    Cursor2Tempo = FormataTempo(valor, "X2");
                    break;

                case TipoDadoCursorEnum.X1_Tensao:
                    // Passing an empty posicao makes FormataTensao leave out the prefix, so the
                    // voltage is shown after the time with no tag.
                    Cursor1TempoTensao = FormataTensao(valor, "");
                    break;

                case TipoDadoCursorEnum.X2_Tensao:
                    Cursor2TempoTensao = FormataTensao(valor, "");
                    break;

                case TipoDadoCursorEnum.DeltaX:
                    CursorTempoDelta = FormataTempoDelta(valor, "X");
                    break;

                case TipoDadoCursorEnum.Y1:
                    Cursor1TensaoAmplitude = FormataTensao(valor, "Y1");
                    break;

                case TipoDadoCursorEnum.Y2:
                    Cursor2TensaoAmplitude = FormataTensao(valor, "Y2");
                    break;

                case TipoDadoCursorEnum.DeltaY:
                    CursorTensaoDeltaAmplitude = FormataTensaoDelta(valor, "Y");
                    break;

                case TipoDadoCursorEnum.Frequencia:
                    CursorFrequenciaDelta = FormataFrequenciaDelta(valor);
                    break;
            }

            if (DadosCursor.ExibirCursorAmplitude)
            {
                string textoLabel = $"Cursor Amplitude:";
                textoLabel += $"{Environment.NewLine}{Cursor1TensaoAmplitude}";
                textoLabel += $"{Environment.NewLine}{Cursor2TensaoAmplitude}";
                textoLabel += $"{Environment.NewLine}{CursorTensaoDeltaAmplitude}";

                DadosCursorAmplitude = textoLabel;

                // This keeps the label's right edge inside the chart. For example, with a width of
                // 400, a label width of 120 and TranslationX = 300, the total is 420, so
                // TranslationX becomes 280.
                if ((Math.Abs(LabelDadosCursorAmplitude.TranslationX) + LabelDadosCursorAmplitude.Width) > LarguraGrafico)
                {
                    LabelDadosCursorAmplitude.TranslationX = LarguraGrafico - LabelDadosCursorAmplitude.Width;
                }
            }

            if (DadosCursor.ExibirCursorTempo)
            {
                string textoLabel = $"Cursor Tempo:";
                textoLabel += $"{Environment.NewLine}{Cursor1Tempo} | {Cursor1TempoTensao}";
                textoLabel += $"{Environment.NewLine}{Cursor2Tempo} | {Cursor2TempoTensao}";
                textoLabel += $"{Environment.NewLine}{CursorTempoDelta}";
                textoLabel += $"{Environment.NewLine}{CursorFrequenciaDelta}";

                DadosCursorTempo = textoLabel;

                if ((Math.Abs(LabelDadosCursorTempo.TranslationX) + LabelDadosCursorTempo.Width) > LarguraGrafico)
                {
                    LabelDadosCursorTempo.TranslationX = LarguraGrafico - LabelDadosCursorTempo.Width;
                }
            }
        }

        public string FormataTensaoDelta(float tensao, string posicao)
        {
            IStringsService strings = Aplicativo.Instance.GetService<IStringsService>();
            // The localized delta prefix is placed before the normal voltage or current text.
            return strings.GetString("oscCursorDelta") + FormataTensao(tensao, posicao);
        }

        public string FormataTempo(float tempo, string posicao)
        {
            return $"{posicao}: " + OsciloscopioUtil.FormataTempo(tempo);
        }

        public string FormataTempoDelta(float tempo, string posicao)
        {
            IStringsService strings = Aplicativo.Instance.GetService<IStringsService>();
            return strings.GetString("oscCursorDelta") + FormataTempo(tempo, posicao);
        }

        public string FormataFrequenciaDelta(float frequencia)
        {
            IStringsService strings = Aplicativo.Instance.GetService<IStringsService>();
            // Produces "1/", then the delta prefix, then "X: ", then the formatted frequency.
            return "1/" + strings.GetString("oscCursorDelta") + "X: " + OsciloscopioUtil.FormataFrequencia(frequencia);
        }

        public string FormataTensao(float tensao, string posicao)
        {
            // The unit follows the cursor's source channel: AtenuacaoModo 1 formats the value as a
            // voltage, and any other mode formats it as a current. An origin outside Ch1 to Ch3
            // returns an empty string.
            switch (DadosCursor.Origem)
            {
                case CanalOrigem.Ch1:
                {
                    return (posicao == string.Empty ? string.Empty : $"{posicao}: ") + (DadosCanais[0].AtenuacaoModo == 1 ? OsciloscopioUtil.FormataTensao(tensao) : OsciloscopioUtil.FormataCorrente(tensao));
                }

                case CanalOrigem.Ch2:
                {
                    return (posicao == string.Empty ? string.Empty : $"{posicao}: ") + (DadosCanais[1].AtenuacaoModo == 1 ? OsciloscopioUtil.FormataTensao(tensao) : OsciloscopioUtil.FormataCorrente(tensao));
                }

                case CanalOrigem.Ch3:
                {
                    return (posicao == string.Empty ? string.Empty : $"{posicao}: ") + (DadosCanais[2].AtenuacaoModo == 1 ? OsciloscopioUtil.FormataTensao(tensao) : OsciloscopioUtil.FormataCorrente(tensao));
                }
            }

            return string.Empty;
        }

        private void ConfiguraBindingMedidas()
        {
            List<OsciloscopioMedidasCanal> medidas = MedidasSelecionadasCanal.ToList();

            // Each channel's text is reset on every call, either to its header or to empty when
            // that channel has no measurements, so lines never pile up from earlier calls.
            DadosMedidasCh1 = medidas.Any(x => x.Canal == 1) ? "Medidas Ch1:" : string.Empty;
            DadosMedidasCh2 = medidas.Any(x => x.Canal == 2) ? "Medidas Ch2:" : string.Empty;
            DadosMedidasCh3 = medidas.Any(x => x.Canal == 3) ? "Medidas Ch3:" : string.Empty;

            // Lines are appended in list order. After each append, the label is pulled back if its
            // right edge has gone past the chart width.
            foreach (OsciloscopioMedidasCanal medidaCanal in medidas)
            {
                if (medidaCanal.Canal == 1)
                {
                    DadosMedidasCh1 += $"{Environment.NewLine}{OsciloscopioUtil.FormataMedida(Aplicativo.Instance.GetService<IStringsService>(), medidaCanal.Canal, medidaCanal.Medida, medidaCanal.Valor)}";

                    if ((Math.Abs(LabelDadosMedidasCh1.TranslationX) + LabelDadosMedidasCh1.Width) > LarguraGrafico)
                    {
                        LabelDadosMedidasCh1.TranslationX = LarguraGrafico - LabelDadosMedidasCh1.Width;
                    }
                }

                if (medidaCanal.Canal == 2)
                {
                    DadosMedidasCh2 += $"{Environment.NewLine}{OsciloscopioUtil.FormataMedida(Aplicativo.Instance.GetService<IStringsService>(), medidaCanal.Canal, medidaCanal.Medida, medidaCanal.Valor)}";

                    if ((Math.Abs(LabelDadosMedidasCh2.TranslationX) + LabelDadosMedidasCh2.Width) > LarguraGrafico)
                    {
                        LabelDadosMedidasCh2.TranslationX = LarguraGrafico - LabelDadosMedidasCh2.Width;
                    }
                }

                if (medidaCanal.Canal == 3)
                {
                    DadosMedidasCh3 += $"{Environment.NewLine}{OsciloscopioUtil.FormataMedida(Aplicativo.Instance.GetService<IStringsService>(), medidaCanal.Canal, medidaCanal.Medida, medidaCanal.Valor)}";

                    if ((Math.Abs(LabelDadosMedidasCh3.TranslationX) + LabelDadosMedidasCh3.Width) > LarguraGrafico)
                    {
                        LabelDadosMedidasCh3.TranslationX = LarguraGrafico - LabelDadosMedidasCh3.Width;
                    }
                }
            }

            montaDadosMedidas(medidas);
        }

        private void montaDadosMedidas(List<OsciloscopioMedidasCanal> medidas)
        {
            // A channel's label is visible only if at least one selected measurement belongs to
            // that channel.
            lblDadosMedidasCh1.IsVisible = medidas.Where(x => x.Canal == 1).ToList().Count > 0;

            if (lblDadosMedidasCh1.IsVisible)
            {
                // Theme 1 uses Yellow for Ch1 and Aqua for Ch2. Other themes use Orange and Blue.
                // The colour of the Ch3 label is not set here.
                lblDadosMedidasCh1.TextColor = DadosOsciloscopio.TemaGrafico == 1 ? Color.Yellow : Color.Orange;
            }

            lblDadosMedidasCh2.IsVisible = medidas.Where(x => x.Canal == 2).ToList().Count > 0;

            if (lblDadosMedidasCh2.IsVisible)
            {
                lblDadosMedidasCh2.TextColor = DadosOsciloscopio.TemaGrafico == 1 ? Color.Aqua : Color.Blue;
            }

            lblDadosMedidasCh3.IsVisible = medidas.Where(x => x.Canal == 3).ToList().Count > 0;

            alinhaLabels();
        }

        private void AtualizarCanaisAtivos()
        {
            // Channels are checked in the order Ch1, Ch2, Ch3, so the first active channel in that
            // order becomes the fallback cursor source.
            List<CanalOrigem> lstCanaisAtivos = new List<CanalOrigem>();

            if (DadosCanais[0].OnOff)
            {
                lstCanaisAtivos.Add(CanalOrigem.Ch1);
            }

            if (DadosCanais[1].OnOff)
            {
                lstCanaisAtivos.Add(CanalOrigem.Ch2);
            }

            if (DadosCanais[2].OnOff)
            {
                lstCanaisAtivos.Add(CanalOrigem.Ch3);
            }

            if (lstCanaisAtivos.Count >= 1)
            {
                // This keeps the cursor source pointing at a channel that is on. If its channel
                // was switched off, it moves to the first active one.
                if (!lstCanaisAtivos.Contains(DadosCursor.Origem))
                {
                    DadosCursor.Origem = lstCanaisAtivos.FirstOrDefault();
                }

                // The time display is turned on only when the horizontal start position is at most
                // 800. Otherwise it keeps its current state.
                if (DadosOsciloscopio.PosicaoInicialCanalHorizontal <= 800)
                {
                    DadosTempo.Exibir = true;
                }

                DadosTrigger.Exibir = true;
            }
            else
            {
                // With no channel on, the cursor, time and trigger overlays are all hidden,
                // including the trigger line.
                DadosCursor.ExibirCursorAmplitude = false;
                DadosCursor.ExibirCursorTempo = false;
                DadosTempo.Exibir = false;
                DadosTrigger.Exibir = false;
                DadosTrigger.ExibirLinha = false;
            }
        }
    }
}
