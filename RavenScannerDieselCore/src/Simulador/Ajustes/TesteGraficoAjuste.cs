/*
 * Drives a two-screen live graph test. Iniciar resets the state, sends the first screen's
 * configuration and starts a 100 ms timer. The timer's handler sends synthetic samples derived
 * from the counter valor. EfetuaAjuste stops the timer before handling each command, so no samples
 * go out while it replies. The first "Continuar" switches to a second screen configuration and
 * restarts sampling, and the next one finishes with "OK".
 */
using System;
using System.Timers;
using Raven.ScannerDiesel.Core.Kernel;

namespace Raven.ScannerDiesel.Core.Simulador.Ajustes
{
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    [AjusteDebug("Teste Gráfico Ajuste")]
    public class TesteGraficoAjuste : AjusteSimulacao
    {
        readonly Timer timer;
        int valor;
        bool proximaTela;
        /// <summary>
        /// Iniciar sets msgView to false; while it stays false, a message-box answer only resumes
        /// sampling.
        /// </summary>
        bool msgView;

        public TesteGraficoAjuste()
        {
            // The 1 ms interval is never used for sampling, because Iniciar sets 100 ms before it
            // starts the timer.
            timer = new Timer(1) { };
            timer.Elapsed += Timer_Elapsed;
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stop does not cancel a tick that is already queued, so this check drops samples that
            // arrive after EfetuaAjuste or Cancelar has stopped the timer.
            if (timer.Enabled)
            {
                // sq is a sawtooth from 0 to 190 in steps of 10 that repeats every 20 ticks. sqV
                // flips between -150 and 150 with the same period. For example, valor 3 gives sq
                // 30 and sqV -150, and valor 7 gives sq 70 and sqV 150.
                int sq = ((valor % 20) * 10);
                int sqV = -150;
                if (sq > 50)
                    sqV = 150;

                // sen swings between 0 and 2000 around 1000. For valor 3, 1000 + 1000*sin(1.5) ≈
                // 1997.49, which the cast truncates to 1997.
                int sen = (int)(1000 + (1000 * Math.Sin(0.5 * valor)));
                //Envia dados dos canais
                if((valor % 50) == 0) 
                    bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Lt_0001_" + IntExtensions.ToHexString(valor, 8) + "_" + IntExtensions.ToHexString((valor / 10), 8));
                
                        // Channels 2, 6, 7, 8 and 0C2C go out on every tick, and the guarded ones
                        // are thinned: channel 1 every 50 ticks, channels 3 and 5 on even ticks,
                        // channel 4 every 10. Each line pairs an 8-hex-digit sample with a second
                        // 8-hex-digit field taken from valor.
                        bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Lt_0002_" + IntExtensions.ToHexString(sen, 8) + "_" + IntExtensions.ToHexString((valor * 100), 8));

                if ((valor % 2) == 0)
                    bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Lt_0003_" + IntExtensions.ToHexString((sq), 8) + "_" + IntExtensions.ToHexString((valor * 100), 8));

                if ((valor % 10) == 0)
                    bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Lt_0004_" + IntExtensions.ToHexString((sqV), 8) + "_" + IntExtensions.ToHexString((valor / 10), 8));

                if ((valor % 2) == 0)
                    bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Lt_0005_" + IntExtensions.ToHexString((sq), 8) + "_" + IntExtensions.ToHexString((valor * 100), 8));

                // Scaled copies of the same waves: channel 6 sends sen*100, channel 7 sends
                // sq*100, channel 8 sends sqV/10 (±15), and 0C2C sends sq*10.
                bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Lt_0006_" + IntExtensions.ToHexString(Convert.ToInt32(sen * 100), 8) + "_" + IntExtensions.ToHexString((valor * 100), 8));
                bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Lt_0007_" + IntExtensions.ToHexString(Convert.ToInt32(sq * 100), 8) + "_" + IntExtensions.ToHexString((valor * 100), 8));
                bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Lt_0008_" + IntExtensions.ToHexString(Convert.ToInt32(sqV / 10), 8) + "_" + IntExtensions.ToHexString((valor * 100), 8));
                bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Lt_0C2C_" + IntExtensions.ToHexString(Convert.ToInt32(sq * 10), 8) + "_" + IntExtensions.ToHexString((valor * 100), 8));
                // valor is incremented before the state line, so that line's parity and second
                // field use the new value. For example, 0 becomes 1, which is odd, so
                // Estado_Presente is sent with 1*100.
                valor++;
                //Envia estado
                if ((valor % 2) == 0)
                    bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Lt_3BA6_" + IntExtensions.ToHexString(Kernel.Dados.DadosScanner.EnumEstados["Estado_Passado"], 8) + "_" + IntExtensions.ToHexString((valor * 100), 8));
                else
                    bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Lt_3BA6_" + IntExtensions.ToHexString(Kernel.Dados.DadosScanner.EnumEstados["Estado_Presente"], 8) + "_" + IntExtensions.ToHexString((valor * 100), 8));

            }

        }

        public override void Iniciar()
        {
            // Clears the counter and flags so that a restart begins on the first screen with fresh
            // samples.
            valor = 0;
            proximaTela = true;
            msgView = false;

            Dados dado = Dados.DadosScanner;

            //Resposta a comando Ajustes
            bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            // The first screen is configured with one Cfg line and four Ini lines for channels
            // 1–4. Each Ini line is a literal prefix plus unit ids taken from EnumUnidades.
            bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Cfg_0008_4_1");
            bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Ini_00010100000000000009F6" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + "_FFFFFC18_00000BB8_" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_s"], 2));
            bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Ini_00020200000320000005DC" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_V"], 2) + "_00000000_000007D0_" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_ms"], 2));
            bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Ini_000300FFFFFF9C00000064" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Grau"], 2) + "_FFFFFF00_000000FF_" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Adimensional"], 2));
            bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Ini_000403FFFFFF9C00000064" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + "_FFFFFF38_000000C8_" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_s"], 2));
            
            // The interval is set before Start, so the first tick already uses 100 ms.
            timer.Interval = 100;
            timer.Start();

        }

        public override bool EfetuaAjuste(string Args)
        {
            // Stopped before the command is parsed; each branch that continues the test restarts
            // it explicitly.
            timer.Stop();
            if (Args.StartsWith("[GraficoAjuste]_Continuar"))
            {
                if (proximaTela)
                {
                    // valor goes back to 0, so the second screen's samples start over from the
                    // beginning of each wave.
                    valor = 0;
                    Dados dado = Dados.DadosScanner;
                    
                    // The second screen is configured for channels 5–8 with the same Cfg/Ini
                    // layout as in Iniciar.
                    bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Cfg_02F6_4_0");
                    bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Ini_0005000000000000000064" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_P"], 2) + "_00000000_000000FF_" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_ms"], 2));
                    bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Ini_0006010000C350000249F0" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_mV"], 2) + "_FFFF3CB0_00030D40_" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_ms"], 2));
                    bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Ini_000702FFFFB9B000004650" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Grau"], 2) + "_FFFF7360_00008CA0_" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_ms"], 2));
                    bt.ComandoRecebido("Ajuste", "[GraficoAjuste]Ini_000800000000080000000F" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_V"], 2) + "_00000000_00000014_" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_ms"], 2));
                    

                    proximaTela = false;
                    timer.Start();
                }
                else
                {
                    bt.ComandoRecebido("Ajuste", "OK");
                    return true;
                }

            }
            else if (Args.StartsWith("[GraficoAjuste]_Cancelar"))
            {
                // The timer stays stopped, and true is returned after "Cancelado".
                bt.ComandoRecebido("Ajuste", "Cancelado");
                return true;
            }
            else if (Args == "MsgBox_OK" || Args == "MsgBox_SIM" || Args == "MsgBox_NAO")
            {
                // While msgView is false, the answer to the box is ignored and sampling resumes.
                if (msgView)
                {
                    bt.ComandoRecebido("Ajuste", "OK");
                    return true;
                }
                timer.Start();
            }

            // Any unrecognised Args ends here with the timer still stopped, so sampling stays
            // paused until a later command restarts it.
            return false;
        }

        public override void Cancelar()
        {
            // The timer is stopped before the base cancel so that the handler's Enabled check
            // drops any tick already queued.
            timer.Stop();
            base.Cancelar();
        }
    }
}
