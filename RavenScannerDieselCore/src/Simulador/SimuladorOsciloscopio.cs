using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Simulador.Osciloscopio;
using Java.Nio;

namespace Raven.ScannerDiesel.Core.Simulador {
    /// <summary>
    /// Simulates the oscilloscope side of the link by answering commands with config strings
    /// through bt.
    /// </summary>
    public class SimuladorOsciloscopio {
        protected SimuladorBluetooth bt { get; private set; }

        private bool stopRun;
        private bool singleAtivo;

        private int escalaHorizontal = 3;
        private int posicaoHorizontal = 400;

        /// <summary>
        /// There are three channels; MontaRespostaConfig packs them at bit offsets 0, 4 and 8.
        /// </summary>
        private Canal[] canais = new Canal[3] { new Canal(), new Canal(), new Canal() };

        private bool autoSet;

        private bool triggerAutomatico;
        private bool triggerPulso;
        private bool triggerDescida;
        private bool triggerMenor;

        private int triggerCanalSelecionado = 1;
        private int triggerStatus;

        private int tensaoTrigger;
        private int lengthTrigger;

        /// <summary>
        /// The scanner shows one screen at least; at most as many as the app's page buffer (72000 bytes) holds for
        /// three channels.
        /// </summary>
        private int numeroTelas = 1;
        private const int MaximoTelas = 72000 / (1600 * 3);

        /// <summary>
        /// The simulated signals, fixed in volts and time: each channel's DC level and amplitude in mV, and its wave
        /// (from -1 to 1) at a time in µs. Channel 1 is a cranking engine's battery: 4 cylinders at 200 rpm give a
        /// compression stroke every 150 ms, where the voltage dips. Channel 2 is a 1 kHz square wave, channel 3 a
        /// 100 Hz sine.
        /// </summary>
        private static readonly double[] niveis = { 11000, 2500, 0 };
        private static readonly double[] amplitudes = { 1000, 2500, 2000 };
        private static readonly Func<double, double>[] ondas = {
            t => Math.Cos(2 * Math.PI * t / 150000),
            t => t % 1000 < 500 ? 1 : -1,
            t => Math.Sin(2 * Math.PI * t / 10000),
        };


        private System.Timers.Timer timerOnda;

        /// <summary>
        /// The settings commands: each sets the state it names from its argument (hex digits), or toggles or cycles
        /// the flag it names; a forced trigger changes no setting. The channel commands are added for each channel. As
        /// the scanner does, a scale is kept within the ones the app lists: time scales 1 to 18, channel scales 0 (off)
        /// to 12.
        /// </summary>
        private static readonly Dictionary<string, Action<SimuladorOsciloscopio, string>> comandos = new Dictionary<string, Action<SimuladorOsciloscopio, string>> {
            {"OSC_Single", (o, a) => o.singleAtivo = !o.singleAtivo},
            {"OSC_AutoSet", (o, a) => o.AutoSet(Convert.ToInt32(a, 16))},
            {"OSC_Tempo_MudaEscala", (o, a) => o.escalaHorizontal = Math.Min(Math.Max(Convert.ToInt32(a, 16), 1), OsciloscopioUtil.temposValor.Length)},
            {"OSC_Tempo_Horizontal", (o, a) => o.posicaoHorizontal = Convert.ToInt32(a, 16)},
            {"OSC_Trigger_Force", (o, a) => { }},
            {"OSC_Trigger_MudaModo", (o, a) => o.triggerAutomatico = !o.triggerAutomatico},
            {"OSC_Trigger_MudaTipo", (o, a) => o.triggerPulso = !o.triggerPulso},
            {"OSC_Trigger_MudaInclinacao", (o, a) => o.triggerDescida = !o.triggerDescida},
            {"OSC_Trigger_MudaQuandoPulso", (o, a) => o.triggerMenor = !o.triggerMenor},
            {"OSC_Trigger_Nivel", (o, a) => o.tensaoTrigger = Convert.ToInt32(a, 16)},
            {"OSC_Trigger_Length", (o, a) => o.lengthTrigger = Convert.ToInt32(a, 16)},
            {"OSC_Trigger_Canal", (o, a) => o.triggerCanalSelecionado = o.triggerCanalSelecionado % 3 + 1},
            {"OSC_TelaMais", (o, a) => o.numeroTelas = Math.Min(MaximoTelas, o.numeroTelas + 1)},
            {"OSC_TelaMenos", (o, a) => o.numeroTelas = Math.Max(1, o.numeroTelas - 1)},
        };

        static SimuladorOsciloscopio() {
            for (var i = 0; i < 3; i++) {
                var c = i;
                comandos[$"OSC_CH{c + 1}_MudaEscala"] = (o, a) => o.canais[c].EscalaTensao = Math.Min(Convert.ToInt32(a, 16), OsciloscopioUtil.tensoesValor.Length - 1);
                comandos[$"OSC_CH{c + 1}_MudaAcoplamento"] = (o, a) => o.canais[c].AcoplamentoCA = !o.canais[c].AcoplamentoCA;
                comandos[$"OSC_CH{c + 1}_MudaAutoRange"] = (o, a) => o.canais[c].AutoRange = !o.canais[c].AutoRange;
                comandos[$"OSC_CH{c + 1}_MudaDetecPico"] = (o, a) => o.canais[c].DetectaPico = !o.canais[c].DetectaPico;
                comandos[$"OSC_CH{c + 1}_MudaFiltro"] = (o, a) => o.canais[c].FiltroAtivo = !o.canais[c].FiltroAtivo;
            }
        }

        public static IEnumerable<string> Comandos => comandos.Keys;

        public SimuladorOsciloscopio(SimuladorBluetooth bt) {
            this.bt = bt;

            // The timer fires every 250 ms on a thread-pool thread, not on the caller's thread.
            timerOnda = new System.Timers.Timer(250);
            timerOnda.Elapsed += TimerOnda_Elapsed;
        }

        private void TimerOnda_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
            // A channel counts as active only when its scale is above 0; with none active, no
            // reply is sent.
            int canaisAtivos = canais.Count(c => c.EscalaTensao > 0);
            if (canaisAtivos == 0) {
                return;
            }

            // Once the link is stopped (the app left simulator mode or ended), no frame is sent.
            if (!bt.BluetoothConectado) {
                return;
            }

            // One frame at a time, so that its packets do not mix with the next one's.
            lock (timerOnda) {
                // The frame announces the size of its samples, 1600 bytes per active channel and screen (two
                // active channels on one screen give 3200); they follow in packets of 9 header bytes and 200
                // bytes of samples, the last one as OSC_BinU.
                var amostras = Amostras();
                bt.ComandoRecebido("OSC_ConURC", MontaRespostaConfig(1600 * canaisAtivos * numeroTelas));
                bt.ComandoBinRecebido("OSC_BinS", null);
                for (var i = 0; i < amostras.Length; i += 200) {
                    var pacote = new byte[209];
                    Array.Copy(amostras, i, pacote, 9, 200);
                    bt.ComandoBinRecebido(i + 200 < amostras.Length ? "OSC_BinP" : "OSC_BinU", new ByteBuffer(pacote));
                }
            }
        }

        /// <summary>
        /// The active channels' samples, in channel order: screens × 800 little-endian Int16 each, a count being
        /// 1/512 of the channel's division and a point 1/100 of the time division. AC coupling leaves the DC
        /// level out.
        /// </summary>
        private byte[] Amostras() {
            var pontos = numeroTelas * DadosOsciloscopio.PontosHorizontal;
            var ativos = Enumerable.Range(0, 3).Where(c => canais[c].EscalaTensao > 0).ToArray();
            var dados = new byte[ativos.Length * pontos * 2];
            var passo = OsciloscopioUtil.temposValor[escalaHorizontal - 1] / 100.0;
            for (var a = 0; a < ativos.Length; a++) {
                var c = ativos[a];
                var contagens = 512.0 / OsciloscopioUtil.tensoesValor[canais[c].EscalaTensao];
                for (var i = 0; i < pontos; i++) {
                    var mV = (canais[c].AcoplamentoCA ? 0 : niveis[c]) + amplitudes[c] * ondas[c](i * passo);
                    BinaryPrimitives.WriteInt16LittleEndian(dados.AsSpan((a * pontos + i) * 2), (short)Math.Clamp(Math.Round(mV * contagens), short.MinValue, short.MaxValue));
                }
            }
            return dados;
        }

        /// <summary>
        /// As the scanner does, each active channel gets the smallest scale that holds its signal within the
        /// screen's 4 divisions above and below its zero, and the scope runs. The compression test's first autoset
        /// (3) turns channel 1 on with AC coupling, so that its dips fill the screen, at 250 ms a division for
        /// several strokes; its second (4) turns AC coupling off, so that the battery's level is read.
        /// </summary>
        private void AutoSet(int tipo) {
            autoSet = true;
            if (tipo == 3) {
                canais[0].EscalaTensao = Math.Max(canais[0].EscalaTensao, 1);
                escalaHorizontal = 14;
            }
            if (tipo == 3 || tipo == 4) {
                canais[0].AcoplamentoCA = tipo == 3;
            }
            for (var c = 0; c < 3; c++) {
                if (canais[c].EscalaTensao > 0) {
                    var pico = amplitudes[c] + (canais[c].AcoplamentoCA ? 0 : Math.Abs(niveis[c]));
                    canais[c].EscalaTensao = Enumerable.Range(1, OsciloscopioUtil.tensoesValor.Length - 1).First(e => 4 * OsciloscopioUtil.tensoesValor[e] >= pico);
                }
            }
            stopRun = true;
            timerOnda.Start();
        }

        /// <summary>
        /// Builds a '~'-separated reply. Field widths are fixed in hex digits, so every packed
        /// value must fit its width.
        /// </summary>
        string MontaRespostaConfig(int tamanhoBin = 0) {
            string estado = ((stopRun ? 1 : 0) | (singleAtivo ? 2 : 0) | (autoSet ? 4 : 0)).ToHexString(maxCaracteres: 2);

            string escalaTempo = escalaHorizontal.ToHexString(maxCaracteres: 2);
            string posicaoTempo = posicaoHorizontal.ToHexString(maxCaracteres: 4);
            // With the default scale of 6 on all channels, the scale field is 6 | 6<<4 | 6<<8 =
            // 0x666.
            string statusCanais = (canais[0].StatusCanal() | canais[1].StatusCanal() << 4 | canais[2].StatusCanal() << 8).ToHexString(maxCaracteres: 4);
            string escalasCanais = (canais[0].EscalaTensao | canais[1].EscalaTensao << 4 | canais[2].EscalaTensao << 8).ToHexString(maxCaracteres: 4);
            // Trigger flags take bits 0 to 3, the channel starts at bit 4 and the status at bit 7.
            // The channel must stay below 8 or it overlaps the status. The default channel 1 alone
            // gives 0x10.
            string trigger = ((triggerAutomatico ? 1 : 0) | (triggerPulso ? 2 : 0) | (triggerDescida ? 4 : 0) | (triggerMenor ? 8 : 0) | triggerCanalSelecionado << 4 | triggerStatus << 7).ToHexString(maxCaracteres: 4);

            string tensao = tensaoTrigger.ToHexString(maxCaracteres: 8);

            string comprimento = lengthTrigger.ToHexString(maxCaracteres: 8);
            string telas = numeroTelas.ToHexString(maxCaracteres: 2);

            // The final field is the size of the samples that follow (none with a reply to a command).
            return $"01~{estado}~{escalaTempo}~{posicaoTempo}~{statusCanais}~{escalasCanais}~{trigger}~{tensao}~{comprimento}~{telas}~{tamanhoBin.ToHexString(maxCaracteres: 8)}~";
        }

        /// <summary>
        /// Sends the same config string under both command names.
        /// </summary>
        public void OscRespostaGenerica() {
            bt.ComandoRecebido("OSC_Config", MontaRespostaConfig());
            bt.ComandoRecebido("OSC_ConURC", MontaRespostaConfig());
        }

        /// <summary>
        /// Applies a settings command, then answers with the config frame. An autoset is over once it is answered.
        /// </summary>
        public void Comando(string comando, string args) {
            lock (timerOnda) {
                comandos[comando](this, args);
            }
            OscRespostaGenerica();
            autoSet = false;
        }

        public void OscCalibra0V() {
            bt.ComandoRecebido("OSC_Calibra0V", "OK");
        }

        public void OscStatusCal() {
            bt.ComandoRecebido("OSC_StatusCal", "OK");
        }

        public void OscStop() {
            bt.ComandoRecebido("OSC_Stop", "OK");
            if (timerOnda.Enabled) {
                timerOnda.Stop();
            }
        }

        public void OscStart() {
            bt.ComandoRecebido("OSC_Start", "OK");
            bt.ComandoRecebido("OSC_ConURC", MontaRespostaConfig());
        }

        internal void OscRunStop() {
            // The timer runs while stopRun is true after the toggle, and stops otherwise.
            stopRun = !stopRun;
            if (stopRun) {
                timerOnda.Start();
            } else {
                timerOnda.Stop();
            }

            OscRespostaGenerica();
        }
    }
}
