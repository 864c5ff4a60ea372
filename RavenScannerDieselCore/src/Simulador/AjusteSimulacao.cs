/*
 * Base for simulated adjustments. It holds the adjustment's id, type and text id, the simulated
 * Bluetooth link that receives reply frames, and a one-second timer that sends a Waiting notice
 * while an adjustment is in progress. Subclasses override Iniciar for their opening frames and
 * EfetuaAjuste for each request, and are stopped through Cancelar or Resetar. The base Iniciar
 * sends Desconectou and the base EfetuaAjuste sends Erro.
 */
using System.Timers;
using static Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Raven.ScannerDiesel.Core.Simulador
{
    public class AjusteSimulacao
    {

        public int Identificador { get; set; }
        public int Tipo { get; set; }
        public int Texto { get; set; }
        
        public SimuladorBluetooth bt { get; set; }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so Waiting frames can reach
        /// bt at the same time as frames sent from the caller's thread.
        /// </summary>
        private Timer waitingTimer;
        
        /// <summary>
        /// Leaves bt null; it must be assigned before Iniciar or before the timer starts.
        /// </summary>
        public AjusteSimulacao()
        {
            this.Initialize(null, 0, 0, 0);
        } 

        public AjusteSimulacao(SimuladorBluetooth bt, int Identificador, int Tipo, int Texto)
        {
            this.Initialize(bt, Identificador, Tipo, Texto);
        }

        private void Initialize(SimuladorBluetooth bt, int Identificador, int Tipo, int Texto)
        {
            this.Tipo = Tipo;
            this.Texto = Texto;
            this.Identificador = Identificador;
            this.bt = bt;
            this.waitingTimer = new Timer(1000);
            this.waitingTimer.Elapsed += waitingTimer_Elapsed;
        }

        protected void IniciarWaitingTimer()
        {
            this.waitingTimer.Start();
        }

        protected void PararWaitingTimer()
        {
            this.waitingTimer.Stop();
        }

        private void waitingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.bt.ComandoRecebido("URC", "Waiting");
           this.WaitingTimerTick();
        }

        protected virtual void WaitingTimerTick()
        {

        }
        /// <summary>
        /// Builds one list entry: the three values through ToHexString(4), joined and closed by a
        /// tilde.
        /// </summary>
        public override string ToString()
        {
            return this.Identificador.ToHexString(4) + this.Tipo.ToHexString(4) + this.Texto.ToHexString(4) + "~";
        }

        public virtual void Resetar()
        {
            this.waitingTimer.Stop();
        }

        public virtual void Iniciar()
        {
            this.bt.ComandoRecebido("URC", "Desconectou");
        }

        /// <summary>
        /// The return value tells whether the exchange is over; subclasses return false while they
        /// still expect requests.
        /// </summary>
        public virtual bool EfetuaAjuste(string Args)
        {
			this.bt.ComandoRecebido("Ajuste", "Erro");
            return true;
        }

        /// <summary>
        /// Resetar is virtual, so a subclass's own reset state is cleared too, which
        /// AjusteSimulacaoBarGraf relies on.
        /// </summary>
        public virtual void Cancelar()
        {
            this.Resetar();
        }

        /// <summary>
        /// Formats with the standard X specifier padded to Len digits; for example, an id of 26
        /// with Len 4 gives 001A.
        /// </summary>
        protected string IDLeitura(string Nome, int Len)
        {
			return DadosScanner.EnumLeituras[Nome].ToString("X" + Len.ToString());
        }

        protected string IDTexto(string Nome, int Len)
        {
			return DadosScanner.EnumTextos[Nome].ToString("X" + Len.ToString());
        }

        protected string IDEstado(string Nome, int Len)
        {
			return DadosScanner.EnumEstados[Nome].ToString("X" + Len.ToString());
        }

		protected string IDUnidade(string Nome, int Len)
		{
			return DadosScanner.EnumUnidades[Nome].ToString("X" + Len.ToString());
		}

    }
}
