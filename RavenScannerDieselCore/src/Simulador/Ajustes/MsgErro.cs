/*
 * Simulates an adjustment that streams readings once per second and then moves through steps, one
 * step per EfetuaAjuste call, ending in an error message. The timer handler and EfetuaAjuste both
 * call EnviaDados, which increments the shared count. The Stopwatch tempo limits how long the
 * second reading keeps being sent. Only Resetar clears step and count.
 */
using System.Diagnostics;
using System.Timers;

namespace Raven.ScannerDiesel.Core.Simulador.Ajustes
{
    [AjusteDebug("MsgErro")]
    public class MsgErro : AjusteSimulacao
    {
        Timer timer;
        int count;
        int step = 1;
        Stopwatch tempo = new Stopwatch();
        public MsgErro()
        {
            // 1000 ms interval with the default AutoReset, so Elapsed repeats every second on a
            // thread-pool thread until it is stopped.
            timer = new System.Timers.Timer(1000);
            timer.Elapsed += timer_Elapsed;
        }

        public override void Iniciar()
        {
            bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            EnviaDados();
            timer.Start();
        }

        public override bool EfetuaAjuste(string Args)
        {
            // Step 1 pauses the stream and sends a bar graph. Step 2 restarts the Stopwatch and
            // the stream. Step 3 stops the stream and sends the final message and the error text.
            if (step == 1)
            {
                timer.Stop();
                bt.ComandoRecebido("Ajuste", "BarGraf_06_1C_0501~1500#0000222E~1501#0000225A~1502#0000226D~1503#00002255~1504#00002243~1505#00002267~");
                step++;
                return false;
            }
            else if (step == 2)
            {
                tempo.Reset();
                tempo.Start();
                EnviaDados();
                timer.Start();
                step++;
                return false;
            }
            else if (step == 3)
            {
                timer.Stop();
                //Tipo de msg 2511
                bt.ComandoRecebido("Ajuste", "MsgFin_2511");

                bt.ComandoRecebido("Ajuste", "MsgErro_01#12345678#Teste");

                return false;
            }

            timer.Stop();
            bt.ComandoRecebido("Ajuste", "OK");
            return true;
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stop does not cancel a tick that is already queued, so this check drops late calls
            // after a pause.
            if (timer.Enabled)
                EnviaDados();
        }

        private void EnviaDados()
        {
            count++;

            bt.ComandoRecebido("Ajuste", "Leituras_Start");
            
            bt.ComandoRecebido("Ajuste", "Lt_010700440000" + IntExtensions.ToHexString(count, 4));//Temperatura do ar admissão

            // tempo does not run before step 2, so its elapsed time is zero and this reading is
            // sent; from step 2 on it stops after 10 s. Example: when count is 5, the first
            // reading carries 5 and this one carries 10.
            if (tempo.Elapsed.TotalSeconds < 10.0)
            {
                bt.ComandoRecebido("Ajuste", "Lt_010600440000" + IntExtensions.ToHexString((count * 2), 4));
            }
            
            bt.ComandoRecebido("Ajuste", "Leituras_Stop");
        }

        public override void Resetar()
        {
            base.Resetar();
            step = 1;
            count = 0;
        }

        public override void Cancelar()
        {
            // Stops the timer before the base cancel so that no further readings go out.
            timer.Stop();
            base.Cancelar();
        }
    }
}
