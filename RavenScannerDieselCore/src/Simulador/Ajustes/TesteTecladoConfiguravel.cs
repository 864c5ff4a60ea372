/*
 * Runs a scripted two-screen adjustment by passing fixed command strings to bt.ComandoRecebido.
 * Iniciar sends the first screen's setup, and the first Continuar sends a second setup. The next
 * Continuar shows a message, which a one-shot timer closes 10 seconds later with a message box. A
 * reply to that box, or any Set_ command, finishes with OK.
 */
using System.Timers;
using Raven.ScannerDiesel.Core.Kernel;

namespace Raven.ScannerDiesel.Core.Simulador.Ajustes {
    /// <summary>
    /// Tela de teste do teclado configurável.
    /// </summary>
    [AjusteDebug("Teste Teclado Configurável")]
    public class TesteTecladoConfiguravel : AjusteSimulacao {
        /// <summary>
        /// False until the first Continuar. It decides whether Continuar sends the second setup or
        /// starts the timed message.
        /// </summary>
        private bool proximaTela;
        private readonly Timer timer;
        
        public TesteTecladoConfiguravel() {
            // The 1 ms interval is never used, because the timer is created disabled and
            // EfetuaAjuste sets the interval to 10000 before starting it.
            this.timer = new Timer(1) ;
            this.timer.Elapsed += this.Timer_Elapsed;
        }
        
        
        private void Timer_Elapsed(object sender, ElapsedEventArgs e) {
            // Skips a tick that arrives after the timer was already stopped, so the closing pair
            // is sent once per Start.
            if (this.timer.Enabled) {
                this.timer.Stop();		// parada para resetar e não entrar em loop
                bt.ComandoRecebido("Ajuste", "MsgView_End");
                bt.ComandoRecebido("Ajuste", "MsgBox_0002");
            }
        }
        
        /// <summary>
        /// Inicia o ajuste.
        /// </summary>
        public override void Iniciar() {
            this.proximaTela = false;
            bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            bt.ComandoRecebido("Ajuste", "[TecladoConfiguravel]Cfg_0008_0A_10_02468ACEGIKMOQSUX_1");
            bt.ComandoRecebido("Ajuste", "[TecladoConfiguravel]Ini_0A1B2C3D4E5F");
        }

        /// <summary>
        /// Recebe os comandos do Scanner3.
        /// </summary>
        /// <param name="Args">Comando recebido.</param>
        public override bool EfetuaAjuste(string Args) {
            if (Args.StartsWith("[TecladoConfiguravel]_Continuar")) {
                if (!this.proximaTela) {
                    bt.ComandoRecebido("Ajuste", "[TecladoConfiguravel]Cfg_0001_06_03_13579BDF_0");
                    bt.ComandoRecebido("Ajuste", "[TecladoConfiguravel]Ini_BBB");
                    this.proximaTela = true;
                }
                else {
                    // Every Continuar after the first lands here, so each one resends the message
                    // and restarts the 10 s wait.
                    bt.ComandoRecebido("Ajuste", "MsgView_0001");
                    this.timer.Interval = 10000;						// mensagem de 10 segundos
                    this.timer.Start();
                }
            }
            else if (Args.StartsWith("[TecladoConfiguravel]_Cancelar")) {
                bt.ComandoRecebido("Ajuste", "Cancelado");
                return true;
            }
            else if (Args == "MsgBox_OK" || Args == "MsgBox_SIM" || Args == "MsgBox_NAO") {
                bt.ComandoRecebido("Ajuste", "OK");
                return true;
            }
            else if (Args.StartsWith("Set_")) {
                bt.ComandoRecebido("Ajuste", "OK");
                return true;
            }
            
            // Continuar and unrecognized commands return false. Only the branches that reply OK or
            // Cancelado return true.
            return false;
        }
    }
}
