/*
 * Shows a progress bar with a remaining-time label during a wait driven by the device, on a
 * subview inside the EfetuarAjustePresenter view. A command carrying a hex maximum, and optionally
 * a text index, resets progress and shows the view. While the view is on screen, each Bluetooth
 * URC "Waiting" adds one, capped at the maximum. A command ending in "_end" switches to the
 * waiting message. The URC handler is added on Appearing and removed on Disappearing, so ticks
 * only count while the view is shown.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas {
	using Kernel;
	using Java.Nio;
	using Model;
	using Services;
	using System;
	using System.Windows;
	using ViewsXF;
	using ViewsXF.Testes.Avancado.Telas;

	public class BarraAguardePresenter : BaseXFSubViewPresenter<IBarraAguardeView>, ICancelarCanExecuteHandler {
		private Int32 _Progress;
		private Int32 _ProgressMax;
		private String _Mensagem;

		public Int32 Progress {
			get { return _Progress; }
			// Also raises Tempo, because Tempo is derived from Progress and ProgressMax.
			set { ChangeProperty(ref _Progress, value, "Progress", "Tempo"); }
		}
		public Int32 ProgressMax {
			get { return _ProgressMax; }
			set { ChangeProperty(ref _ProgressMax, value, "ProgressMax", "Tempo"); }
		}
		public String Mensagem {
			get { return _Mensagem; }
			set { ChangeProperty(ref _Mensagem, value, "Mensagem"); }
		}
		public String Tempo {
			// Counts each tick as one second of what remains. For example, ProgressMax 90 and
			// Progress 30 give "00:01:00".
			get { return TimeSpan.FromSeconds(ProgressMax - Progress).ToString("hh\\:mm\\:ss"); }
		}
		protected override ISubViewHost Host {
			get { return Aplicativo.GetPresenter<EfetuarAjustePresenter>().View; }
		}

		public BarraAguardePresenter(Aplicativo Aplicativo) : base(Aplicativo) {
			View.Appearing += View_Appearing;
			View.Disappearing += View_Disappearing;
		}
		internal void ProcessaComando(String Argumentos) {
			// This is checked first, so an "_end" command never reaches the parsing branch.
			if (Argumentos.EndsWith("_end")) {
				Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();
			} else {
				String[] partes = Argumentos.Split('_');
				Progress = 0;
				// For example, "X_3C_5" gives ProgressMax 60 and Mensagem Prefixo + "textos_5".
				// Without a third field, Mensagem stays "textoVazio".
				ProgressMax = Convert.ToInt32(partes[1], 16);
				this.Mensagem = "textoVazio";
				if (partes.Length > 2) {
					this.Mensagem = Dados.Instance.Prefixo + "textos_" + Convert.ToInt32(partes[2], 16).ToString();
				}
				ShowView();
			}
		}
		/// <summary>
		/// Answers the ICancelarCanExecuteHandler query with false in every case.
		/// </summary>
		public Boolean CancelarCanExecute() {
			return false;
		}
		private void View_Appearing(Object sender, EventArgs e) {
			Aplicativo.GetService<BluetoothService>().AddHandler(ComandosBluetooth.URC, OnUrc);
		}
		private void View_Disappearing(Object sender, EventArgs e) {
			Aplicativo.GetService<BluetoothService>().RemoveHandler(ComandosBluetooth.URC, OnUrc);
		}
		private void OnUrc(ComandosBluetooth Comando, String ComandoStr, String Argumentos, ByteBuffer Dados) {
			if (Argumentos == "Waiting") {
				Int32 progress = Progress + 1;
				// Extra "Waiting" messages past the maximum keep Progress at ProgressMax, so Tempo
				// never goes below zero.
				if (progress > ProgressMax) {
					progress = ProgressMax;
				}
				Progress = progress;
			}
		}
	}
}
