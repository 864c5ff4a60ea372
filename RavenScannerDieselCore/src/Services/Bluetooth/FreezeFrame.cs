/*
 * Collects the freeze frame data of one fault from the scanner by running the
 * "Ajuste_FreezeFrameData" adjustment. Executar starts the adjustment, clearing readings and the
 * actuator while the kernel reports busy, then waits on a TaskCompletionSource that OnAjuste
 * completes when the scanner sends a final status, or that the cancellation token completes.
 * Meanwhile OnAjuste answers the scanner's request for the fault code, parses readings and group
 * headers into dadosFreezeFrame, and gathers log lines. A 2-second timer started on AjusteIniciar
 * sends the fault code if the scanner has not asked for it by then.
 */
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Presenter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Java.Nio;

namespace Raven.ScannerDiesel.Core.Services.Bluetooth
{
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    public class FreezeFrame : IDisposable
    {
        private BluetoothService bt;
        private Model.Falha falha;
        private string grupoAtual;
        private string grupoNovo;
        /// <summary>
        /// Final status codes stored in DadosFreezeFrame.StatusAjuste for "OK", "Cancelado" and
        /// "Erro".
        /// </summary>
        private const int StatusAjuste_Ok = -2;
        private const int StatusAjuste_Cancelado = -3;
        private const int StatusAjuste_Erro = -4;
        /// <summary>
        /// Created once and never replaced, so one instance can carry only one freeze frame run.
        /// </summary>
        private TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
        private StringBuilder dadosLog = new StringBuilder();
        private DadosFreezeFrame dadosFreezeFrame = new DadosFreezeFrame();
        private List<Leitura> tmpLeituras = new List<Leitura>();
        /// <summary>
        /// Fires 2000 ms after AjusteIniciar unless OnAjuste stops it first.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer(2000);

        public FreezeFrame(BluetoothService bt, Model.Falha falha)
        {
            this.bt = bt;
            this.falha = falha;
            bt.AddHandler(ComandosBluetooth.Ajuste, OnAjuste);
            bt.AddHandler(ComandosBluetooth.AjusteIniciar, OnAjusteIniciar);

            timer.Elapsed += Timer_Elapsed;
        }

        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The Enabled check keeps the fault code from being sent twice when OnAjuste stopped
            // the timer just as it fired; stopping also prevents the timer from firing again.
            if (timer.Enabled)
            {
                timer.Stop();
                bt.EnviarComando(ComandosBluetooth.Ajuste, $"Falha_{falha.CodigoExibicao}");
                dadosLog.AppendLine("Demorando 2s para iniciar Freeze Frame - ATENÇÃO DESENVOLVEDOR: Arrumar o ajuste de Freeze Frame");
            }
        }

        public async Task<DadosFreezeFrame> Executar(CancellationToken cancellationFreezeFrame)
        {
            var iniciado = await bt.Protocolo.IniciarAjusteAsync(Dados.Instance.EnumAjustes["Ajuste_FreezeFrameData"]);
            // Retries with no limit for as long as the kernel reports busy, freeing it each time
            // by turning off all readings and the actuator.
            while (iniciado == IniciarAjusteResult.ErroKernelOcupado)
            {
                await bt.Protocolo.DesativarTodasLeiturasAsync();
                await bt.Protocolo.DesativarAtuadorAsync();
                iniciado = await bt.Protocolo.IniciarAjusteAsync(Dados.Instance.EnumAjustes["Ajuste_FreezeFrameData"]);
            }

            // Any other refusal leaves no adjustment running, so no final status would come.
            if (iniciado != IniciarAjusteResult.Ok)
            {
                return null;
            }

            // Cancellation completes the wait with null so Executar does not hang when the scanner
            // never sends a final status.
            cancellationFreezeFrame.Register(() => tcs.TrySetResult(null));
            await tcs.Task;
            // A cancelled run returns null even if data had already arrived.
            if (cancellationFreezeFrame.IsCancellationRequested)
            {
                return null;
            }

            return dadosFreezeFrame;
        }

        public void Dispose()
        {
            bt.RemoveHandler(ComandosBluetooth.Ajuste, OnAjuste);
            bt.RemoveHandler(ComandosBluetooth.AjusteIniciar, OnAjusteIniciar);
        }

        private void OnAjuste(ComandosBluetooth Comando, string ComandoStr, string Argumentos, ByteBuffer Dados)
        {
            // The scanner's request for the fault code; stopping the timer here keeps the fallback
            // from sending it a second time.
            if (Argumentos.StartsWith("EnviarFalhaFreezeFrame"))
            {
                timer.Stop();

                bt.EnviarComando(ComandosBluetooth.Ajuste, $"Falha_{falha.CodigoExibicao}");
            }
            else if (Argumentos.StartsWith("Lt_"))
            {
                // Fields sit at fixed offsets and are read as hex, for example
                // "Lt_0001020A000000FF" gives 2 decimal places, unit 10 and value 255; an
                // eight-digit value with the top bit set becomes negative, as "FFFFFFFF" gives -1.
                var l = Leitura.Parse(Argumentos.Substring(3));
                l.CasasDecimais = Convert.ToInt32(Argumentos.Substring(7, 2), 16);
                l.Unidade = Convert.ToInt32(Argumentos.Substring(9, 2), 16);
                l.Valor = Convert.ToInt32(Argumentos.Substring(11, 8), 16);

                tmpLeituras.Add(l);
            }
            else if (Argumentos.StartsWith("GrupoLt_"))
            {
                // The group number is hex and becomes a decimal text key, for example "GrupoLt_0A"
                // gives the prefix followed by "textos_10"; the first header sets grupoAtual.
                var broken = Argumentos.Split('_');

                dadosFreezeFrame.TemGrupos = true;
                this.grupoNovo = Kernel.Dados.Instance.Prefixo + "textos_" + Convert.ToInt32(broken[1], 16).ToString();
                this.grupoAtual = this.grupoAtual ?? this.grupoNovo;

                // Readings arrive after their group header, so a new header closes the readings
                // collected so far under the previous group.
                if (grupoNovo != grupoAtual && tmpLeituras.Count > 0)
                {
                    var g = new GrupoLeiturasFF(grupoAtual, tmpLeituras);
                    dadosFreezeFrame.Leituras.Add(g);
                    tmpLeituras.Clear();

                    this.grupoAtual = grupoNovo;
                }
            }
            else if (Argumentos.StartsWith("Log_"))
            {
                dadosLog.AppendLine(Argumentos.Substring(4));
            }
            else if (Argumentos == "OK" || Argumentos == "Erro" || Argumentos == "Cancelado")
            {
                if (Argumentos == "OK")
                {
                    dadosFreezeFrame.StatusAjuste = StatusAjuste_Ok;
                }
                else if (Argumentos == "Erro")
                {
                    dadosFreezeFrame.StatusAjuste = StatusAjuste_Erro;
                }
                else if (Argumentos == "Cancelado")
                {
                    dadosFreezeFrame.StatusAjuste = StatusAjuste_Cancelado;
                }

                if (tmpLeituras.Count > 0)
                {
                    if (grupoAtual == null)
                    {
                        // With no group header ever seen, the readings become a flat list instead
                        // of groups; ToList copies them, so the Clear below does not empty the
                        // result.
                        dadosFreezeFrame.Leituras = tmpLeituras.Cast<object>().ToList();
                    }
                    else
                    {
                        var g = new GrupoLeiturasFF(grupoAtual, tmpLeituras);
                        dadosFreezeFrame.Leituras.Add(g);
                    }
                    tmpLeituras.Clear();
                }

                dadosFreezeFrame.DadosLog = dadosLog.ToString();

                tcs.TrySetResult(dadosFreezeFrame);
            }
        }

        private void OnAjusteIniciar(ComandosBluetooth Comando, string ComandoStr, string Argumentos, ByteBuffer Dados)
        {
            timer.Start();
        }
    }
}
