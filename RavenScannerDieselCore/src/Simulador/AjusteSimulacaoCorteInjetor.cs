/*
 * Simulates a guided adjustment that keeps no state of its own between calls. Iniciar acknowledges
 * the start, shows a message box and starts the base one-second "Waiting" timer. EfetuaAjuste
 * answers "MsgBox_OK" with a wait view and a block of three readings, and keeps the procedure
 * open. Any other Args ends it, so repeated "MsgBox_OK" replies resend the same readings each
 * time.
 */
using static Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Raven.ScannerDiesel.Core.Simulador
{
    /// <summary>
    /// Injector cut: asks to start the engine, then shows one batch of readings; any other reply
    /// finishes.
    /// </summary>
    public class AjusteSimulacaoCorteInjetor : AjusteSimulacao
    {
        public AjusteSimulacaoCorteInjetor(SimuladorBluetooth bt, string Identificador, int Tipo, string Texto) : base(bt, DadosScanner.EnumAjustes[Identificador], Tipo, DadosScanner.EnumTextos[Texto])
        {
        }

        public override void Iniciar()
        {
            this.bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            bt.ComandoRecebido("Ajuste", "MsgBox_" + this.IDTexto("TXT_LigueMotor", 4));
            // Started last, so "Waiting" notices follow the message box until PararWaitingTimer or
            // Resetar.
            this.IniciarWaitingTimer();
        }

        public override bool EfetuaAjuste(string Args)
        {
            if (Args == "MsgBox_OK")
            {
                this.bt.ComandoRecebido("Ajuste", "MsgView_" + this.IDTexto("TXT_Aguarde", 4));
                this.bt.ComandoRecebido("Ajuste", "MsgView_End");
                this.bt.ComandoRecebido("Ajuste", "Leituras_Start");
                // Each reading is "Lt_" + id (4 hex) + "00" + unit (2 hex) + value (8 hex).
                this.bt.ComandoRecebido("Ajuste", "Lt_" + this.IDLeitura("Lt_Rot_Maxima", 4) + "00" + this.IDUnidade("Unit_mgc", 2) + "00000502");
                this.bt.ComandoRecebido("Ajuste", "Lt_" + this.IDLeitura("Lt_Rot_Minima", 4) + "00" + this.IDUnidade("Unit_mgc", 2) + "00000324");
                this.bt.ComandoRecebido("Ajuste", "Lt_" + this.IDLeitura("Lt_Tempo_Exec", 4) + "00" + this.IDUnidade("Unit_min", 2) + "00002418");
                this.bt.ComandoRecebido("Ajuste", "Leituras_Stop");
                // False keeps the procedure open and the timer running.
                return false;
            }
            else
            {
                this.bt.ComandoRecebido("Ajuste", "OK");
                // Stopped after "OK" so no further "Waiting" notice follows the end of the
                // procedure.
                this.PararWaitingTimer();
                return true;
            }
        }

    }
}
