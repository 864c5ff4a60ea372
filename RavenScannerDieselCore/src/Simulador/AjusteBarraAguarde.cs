/*
 * Simulates an adjustment that shows a wait bar for a given number of seconds and then reports
 * that it has finished. Iniciar sends the start acknowledgement and the bar, and runs the waiting
 * timer during the delay. Afterwards it stops the timer and sends the end and OK frames, unless
 * Cancelar ran first.
 */
using System.Threading;
using System.Threading.Tasks;
using static Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Raven.ScannerDiesel.Core.Simulador
{
	public class AjusteBarraAguarde : AjusteSimulacao
	{
		private int tempo;
		public AjusteBarraAguarde(SimuladorBluetooth bt, string Identificador, int Tipo, string Texto, int Tempo) : base(bt, DadosScanner.EnumAjustes[Identificador], Tipo, DadosScanner.EnumTextos[Texto])
		{
			this.tempo = Tempo;
		}
		CancellationTokenSource cancellation;
		public async override void Iniciar()
		{
			// The local copy ties this run to its own token source. The delay takes no token, so a
			// cancel only suppresses the closing frames once the delay ends.
			var cts = this.cancellation = new CancellationTokenSource();
			this.bt.ComandoRecebido("Ajuste_Iniciar", "OK");
			this.bt.ComandoRecebido("Ajuste", "BarraAguarde_" + this.tempo.ToHexString(4));
			this.IniciarWaitingTimer();
			await Task.Delay(this.tempo * 1000);
			if (cts.IsCancellationRequested) return;
			PararWaitingTimer();
			this.bt.ComandoRecebido("Ajuste", "BarraAguarde_end");
			this.bt.ComandoRecebido("Ajuste", "OK");

		}
		public override void Cancelar()
		{
			this.cancellation.Cancel();
			base.Cancelar();
		}


	}
}
