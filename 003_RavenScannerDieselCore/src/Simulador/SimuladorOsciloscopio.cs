using System;
using System.Linq;
using System.Threading;
using Raven.ScannerDiesel.Core.Simulador.Osciloscopio;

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

        private int numeroTelas;


        private System.Timers.Timer timerOnda;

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

            // The data size is 1600 per active channel. For example, two active channels give
            // 3200.
            bt.ComandoRecebido("OSC_ConURC", MontaRespostaConfig(1600 * canaisAtivos));
        }

        /// <summary>
        /// Builds a '~'-separated reply. Field widths are fixed in hex digits, so every packed
        /// value must fit its width.
        /// </summary>
        string MontaRespostaConfig(int tamanhoBin = 0) {
            string aux1 = ((stopRun ? 1 : 0) | (singleAtivo ? 2 : 0) | (autoSet ? 4 : 0)).ToHexString(maxCaracteres: 2);

            string aux2 = escalaHorizontal.ToHexString(maxCaracteres: 2);
            string aux3 = posicaoHorizontal.ToHexString(maxCaracteres: 4);
            // With the default scale of 6 on all channels, the scale field is 6 | 6<<4 | 6<<8 =
            // 0x666.
            string aux4 = (canais[0].StatusCanal() | canais[1].StatusCanal() << 4 | canais[2].StatusCanal() << 8).ToHexString(maxCaracteres: 4);
            string aux5 = (canais[0].EscalaTensao | canais[1].EscalaTensao << 4 | canais[2].EscalaTensao << 8).ToHexString(maxCaracteres: 4);
            // Trigger flags take bits 0 to 3, the channel starts at bit 4 and the status at bit 7.
            // The channel must stay below 8 or it overlaps the status. The default channel 1 alone
            // gives 0x10.
            string aux6 = ((triggerAutomatico ? 1 : 0) | (triggerPulso ? 2 : 0) | (triggerDescida ? 4 : 0) | (triggerMenor ? 8 : 0) | triggerCanalSelecionado << 4 | triggerStatus << 7).ToHexString(maxCaracteres: 4);

            string aux7 = tensaoTrigger.ToHexString(maxCaracteres: 8);

            string aux8 = lengthTrigger.ToHexString(maxCaracteres: 8);
            string aux9 = numeroTelas.ToHexString(maxCaracteres: 2);

            // The final field is always eight zero digits.
            return $"01~{aux1}~{aux2}~{aux3}~{aux4}~{aux5}~{aux6}~{aux7}~{aux8}~{aux9}~{(0).ToHexString(maxCaracteres: 8)}~";
        }

        /// <summary>
        /// Sends the same config string under both command names.
        /// </summary>
        public void OscRespostaGenerica() {
            bt.ComandoRecebido("OSC_Config", MontaRespostaConfig());
            bt.ComandoRecebido("OSC_ConURC", MontaRespostaConfig());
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
