/*
 * Simulates a forced air-fuel adjustment using the same timed script as AjusteCombustivel, with an
 * extra 10 s wait and a 1 s message at the start, about 45 s in all. After the continue prompt,
 * EfetuaAjuste reports a fixed reading until Leituras_Continuar ends the adjustment. Cancelar
 * stops the script at the next delay check.
 */
using System.Threading;
using System.Threading.Tasks;
using static Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Raven.ScannerDiesel.Core.Simulador
{
    public class AjusteCombustivelForcado : AjusteSimulacao
    {
        public AjusteCombustivelForcado(SimuladorBluetooth bt, string Identificador, int Tipo, string Texto) : base(bt, DadosScanner.EnumAjustes[Identificador], Tipo, DadosScanner.EnumTextos[Texto])
        {
        }

        CancellationTokenSource cancellation;

        public async override void Iniciar()
        {
            // Each await is followed by a check on this run's own source. The delays take no
            // token, so a cancel during one is noticed only when it ends. Cancelar must come after
            // Iniciar, since this field is unset before then.
            var cts = this.cancellation = new CancellationTokenSource();
            this.bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            this.bt.ComandoRecebido("Ajuste", "BarraAguarde_000A");
            this.IniciarWaitingTimer();
            await Task.Delay(10000);
            if (cts.IsCancellationRequested) return;
            // Uses a fixed text id here rather than a lookup in EnumTextos.
            this.bt.ComandoRecebido("Ajuste", "MsgView_0001");
            await Task.Delay(1000);
            if (cts.IsCancellationRequested) return;
            this.bt.ComandoRecebido("Ajuste", "MsgView_End");
            this.bt.ComandoRecebido("Ajuste", "BarraAguarde_000A");
            await Task.Delay(10000);
            if (cts.IsCancellationRequested) return;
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
        /// Returns false while more requests are expected, and true once OK is sent and the waiting
        /// timer stopped.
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
                // Unlike AjusteCombustivel, the reading value is a fixed literal rather than a
                // constructor argument.
                this.bt.ComandoRecebido("Ajuste", "Lt_" + DadosScanner.EnumLeituras["Lt_Div_RelArComb"].ToHexString(4) + "000000000009");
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
