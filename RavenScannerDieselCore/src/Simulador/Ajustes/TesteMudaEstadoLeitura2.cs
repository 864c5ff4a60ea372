/*
 * Streams a long run of RPM readings for a change-state screen. Iniciar sends the list of
 * selectable states and starts a 10 ms timer. Each tick sends one reading whose id is contadorID
 * and whose value is valor. EfetuaAjuste stops the timer and answers the command; only a
 * MudaEstado_ command resumes the stream, while Continuar and Cancelar end the test.
 */
using System;
using System.Timers;
using Raven.ScannerDiesel.Core.Kernel;

namespace Raven.ScannerDiesel.Core.Simulador.Ajustes
{
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    [AjusteDebug("Teste muda estado leitura 2")]
    public class TesteMudaEstadoLeitura2 : AjusteSimulacao
    {
        int valor;
        Timer timer;
        int contadorID;
        public TesteMudaEstadoLeitura2()
        {
            //Configura timer
            timer = new System.Timers.Timer(1);
            timer.Elapsed += Timer_Elapsed;
        }

        public override void Iniciar()
        {
            valor = 0;
            // Starts at 256, the same value the wrap in Timer_Elapsed restores.
            contadorID = 256;

            //Resposta a comando Ajustes
            bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            Dados dado = Dados.DadosScanner;
            // The Ini line lists twelve state ids, 4 hex digits each and separated by underscores,
            // and ends with "_0".
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Ini_0005_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_OFF"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_ON"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_PressAlta"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_PressBaixa"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_Nenhum"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_IntAberto"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_IntFechado"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_Direita"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_Engatado"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_Esquerda"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_NaoDefinido"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_Esquerda"], 4) + "_0");
            timer.Interval = 10;
            timer.Start();

        }

        public override bool EfetuaAjuste(string Args)
        {
            // Stopped first so that no reading is interleaved with the reply; only the MudaEstado_
            // branch restarts it.
            timer.Stop();
            if (Args.StartsWith("[MudaEstadoLeituras]MudaEstado_"))
            {
                bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]MudaEstado_OK");
                timer.Start();
                return false;
            }
            else if (Args.StartsWith("[MudaEstadoLeituras]Continuar"))
            {
                bt.ComandoRecebido("Ajuste", "OK");
                return true;
            }
            else if (Args.StartsWith("[MudaEstadoLeituras]Cancelar"))
            {
                bt.ComandoRecebido("Ajuste", "Cancelado");
                return true;
            }
            // Unrecognised Args leave the timer stopped and return false.
            return false;
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            //Envia dados
            if (timer.Enabled)
            {
                Dados dado = Dados.DadosScanner;
                // Ids run from 256 to 445. After sending 445 the id becomes 446 and wraps to 256,
                // and valor rises by one. Each pass of 190 readings therefore carries one value,
                // and the next pass carries that value plus one.
                bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_" + IntExtensions.ToHexString(contadorID, 4) + "00" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(valor, 8));
                contadorID++;
                if (contadorID >= (255 + 191))
                {
                    contadorID = (255 + 1);
                    valor++;
                }
            }

        }
    }
}
