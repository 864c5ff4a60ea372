/*
 * Simulates a two-graph compression test. After a 10 s prompt, Iniciar sends a six-cylinder bar
 * graph of compression times and starts the waiting timer. The first EfetuaAjuste sends a second
 * graph of expansion times, and the next one sends OK and stops the timer. Resetar clears bargraf1
 * so a new run starts at the first graph, and bumps execucao so a reset run drops its late graph.
 */
using System.Threading.Tasks;
using static Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Raven.ScannerDiesel.Core.Simulador
{
    public class AjusteSimulacaoBarGraf : AjusteSimulacao
    {
        public AjusteSimulacaoBarGraf(SimuladorBluetooth bt, string Identificador, int Tipo, string Texto) : base(bt, DadosScanner.EnumAjustes[Identificador], Tipo, DadosScanner.EnumTextos[Texto])
        {
        }

        /// <summary>
        /// False until the expansion graph is sent; it decides whether the next request gets that
        /// graph or the closing OK.
        /// </summary>
        private bool bargraf1;

        /// <summary>
        /// Run counter: Resetar bumps it, and Iniciar compares a snapshot after its delay. For
        /// example, a snapshot of 3 against a field of 4 means the run was reset.
        /// </summary>
        private int execucao;

        public override void Resetar()
        {
            base.Resetar();
            this.bargraf1 = false;
            this.execucao++;
        }

        /// <summary>
        /// async void: exceptions after the await cannot be caught by the caller; Resetar
        /// during the 10 s delay stops the rest.
        /// </summary>
        public async override void Iniciar()
        {
            this.bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            this.bt.ComandoRecebido("Ajuste", "MsgView_" + DadosScanner.EnumTextos["TXT_TenteLigar10s"].ToString("X4"));
            int execucao = this.execucao;
            await Task.Delay(10000);
            if (execucao != this.execucao)
                return;
            this.bt.ComandoRecebido("Ajuste", "MsgView_End");
            // Each cylinder entry is its reading id, a hash and a fixed eight-digit value, closed
            // by a tilde. The timer starts only once the graph is sent.
            this.bt.ComandoRecebido("Ajuste", "BarGraf_06_" + this.IDUnidade("Unit_s", 2) + "_" + this.IDTexto("TXT_GR_TempoCompressao", 4) + "~" + this.IDLeitura("Lt_Comp_Cilindro1", 4) + "#0000222E~" + this.IDLeitura("Lt_Comp_Cilindro2", 4) + "#0000225A~" + this.IDLeitura("Lt_Comp_Cilindro3", 4) + "#0000226D~" + this.IDLeitura("Lt_Comp_Cilindro4", 4) + "#00002255~" + this.IDLeitura("Lt_Comp_Cilindro5", 4) + "#00002243~" + this.IDLeitura("Lt_Comp_Cilindro6", 4) + "#00002267~");
            this.IniciarWaitingTimer();
        }

        /// <summary>
        /// Args is not inspected; only the order of calls picks the reply.
        /// </summary>
        public override bool EfetuaAjuste(string Args)
        {
            if (this.bargraf1)
            {
                this.bt.ComandoRecebido("Ajuste", "OK");
                this.PararWaitingTimer();
                return true;
            }
            else
            {
                this.bargraf1 = true;
                this.bt.ComandoRecebido("Ajuste", "BarGraf_06_" + this.IDUnidade("Unit_s", 2) + "_" + this.IDTexto("TXT_GR_TempoExpansao", 4) + "~" + this.IDLeitura("Lt_Comp_Cilindro1", 4) + "#00001381~" + this.IDLeitura("Lt_Comp_Cilindro2", 4) + "#00001364~" + this.IDLeitura("Lt_Comp_Cilindro3", 4) + "#00001385~" + this.IDLeitura("Lt_Comp_Cilindro4", 4) + "#00001388~" + this.IDLeitura("Lt_Comp_Cilindro5", 4) + "#00001346~" + this.IDLeitura("Lt_Comp_Cilindro6", 4) + "#0000134F~");
                return false;
            }
        }
    }
}
