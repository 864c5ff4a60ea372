/*
 * Simulates an air-fuel adjustment as a timed script. Iniciar plays wait bars and messages over
 * about 34 seconds and ends on a continue prompt, while the inherited waiting timer keeps sending
 * Waiting notices. EfetuaAjuste then answers each request with a reading frame carrying the
 * configured ratio. Receiving Leituras_Continuar closes the adjustment.
 */
using System.Threading;
using System.Threading.Tasks;
using static Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Raven.ScannerDiesel.Core.Simulador
{
    public class AjusteCombustivel : AjusteSimulacao
    {
        /// <summary>
        /// Sent as the eight-digit value of the Lt_Div_RelArComb reading in every reply that is not
        /// a continue.
        /// </summary>
        int valorRelacaoArCombustivel;

        public AjusteCombustivel(SimuladorBluetooth bt, string Identificador, int Tipo, string Texto, int ValorRelacaoArCombustivel) : base(bt, DadosScanner.EnumAjustes[Identificador], Tipo, DadosScanner.EnumTextos[Texto])
		{
            this.valorRelacaoArCombustivel = ValorRelacaoArCombustivel;
        }

        CancellationTokenSource cancellation;
        bool continuar;

        public async override void Iniciar()
        {
            this.continuar = false;
            // Cancelar uses this field, so it must not run before Iniciar. Cancellation is checked
            // only after each delay, so a cancel takes effect when the current wait ends.
            var cts = this.cancellation = new CancellationTokenSource();
            this.bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            // 0014 and the later 000A are 20 and 10 in hex. They match the 20 s and 10 s delays
            // that follow, the same way AjusteBarraAguarde encodes its seconds.
            this.bt.ComandoRecebido("Ajuste", "BarraAguarde_0014");
            this.IniciarWaitingTimer();
            await Task.Delay(20000);
            if (cts.IsCancellationRequested) return;
            this.bt.ComandoRecebido("Ajuste", "BarraAguarde_end");
            this.bt.ComandoRecebido("Ajuste", "MsgView_" + DadosScanner.EnumTextos["TXT_LigueMotorDireto"].ToHexString(4));
            await Task.Delay(4000);
            if (cts.IsCancellationRequested) return;
            this.bt.ComandoRecebido("Ajuste", "MsgView_End");
            this.bt.ComandoRecebido("Ajuste", "BarraAguarde_000A");
            await Task.Delay(10000);
            if (cts.IsCancellationRequested) return;
            this.bt.ComandoRecebido("Ajuste", "MsgBox_" + DadosScanner.EnumTextos["TXT_ContinuarProc"].ToHexString(4));
        }

        /// <summary>
        /// Returns true only when the exchange ends with OK and the timer stopped. Any other Args,
        /// whatever its content, gets one reading frame and false.
        /// </summary>
        public override bool EfetuaAjuste(string Args)
        {
            if (Args == "Leituras_Continuar")
            {
                this.bt.ComandoRecebido("Ajuste", "OK");
                this.PararWaitingTimer();
                return true;
            }
            else
            {
                this.bt.ComandoRecebido("Ajuste", "Leituras_Start");
                this.bt.ComandoRecebido("Ajuste", "Lt_" + DadosScanner.EnumLeituras["Lt_Div_RelArComb"].ToHexString(4) + "0000" + this.valorRelacaoArCombustivel.ToHexString(8));
                this.bt.ComandoRecebido("Ajuste", "Leituras_Stop");
                return false;
            }
        }

        public override void Cancelar()
        {
            this.cancellation.Cancel();
            base.Cancelar();
        }

    }
}
