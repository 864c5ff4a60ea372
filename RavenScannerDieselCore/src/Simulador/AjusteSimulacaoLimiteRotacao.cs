/*
 * Simulates an on/off engine-speed limit toggle. Iniciar offers disabled and enabled states under
 * a prompt and then reports the current one. Each EfetuaAjuste stores the chosen state, replies OK
 * and stops the waiting timer.
 */
using static Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Raven.ScannerDiesel.Core.Simulador
{
    public class AjusteSimulacaoLimiteRotacao : AjusteSimulacao
    {
        public AjusteSimulacaoLimiteRotacao(SimuladorBluetooth bt, string Identificador, int Tipo, string Texto) : base(bt, DadosScanner.EnumAjustes[Identificador], Tipo, DadosScanner.EnumTextos[Texto])
        {
        }

        /// <summary>
        /// Not cleared by Resetar, so the chosen state carries over to the next run.
        /// </summary>
        private bool limiteAtivo;
        
        public override void Iniciar()
        {
            this.bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            this.bt.ComandoRecebido("Ajuste", "MudaEstado_" + this.IDTexto("TXT_PiseSegAcel", 4) + "_" + this.IDEstado("Estado_Desabilitado", 4) + "_" + this.IDEstado("Estado_Habilitado", 4));
            this.IniciarWaitingTimer();
            this.bt.ComandoRecebido("Ajuste", "MudaEstado_" + (this.limiteAtivo ? this.IDEstado("Estado_Habilitado", 4) : this.IDEstado("Estado_Desabilitado", 4)));
        }

        public override bool EfetuaAjuste(string Args)
        {
            // Any Args that does not end in an underscore plus the disabled id counts as enabled,
            // including unrelated text.
            this.limiteAtivo = !Args.EndsWith("_" + this.IDEstado("Estado_Desabilitado", 4));

            this.bt.ComandoRecebido("Ajuste", "OK");
            this.PararWaitingTimer();

            return true;
        }
    }
}
