/*
 * Builds a list of faults from a stream of commands and shows it on a subview inside the
 * EfetuarAjustePresenter view. "Falhas_Start" clears the list, each "Fh_" command adds one parsed
 * Falha, and "Falhas_Stop" shows the view. Continuar tells the protocol to go on and shows the
 * waiting message.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas {
	using Model;
	using Services;
	using System;
	using System.Collections.ObjectModel;
	using System.Threading.Tasks;
	using System.Windows;
	using ViewsXF;
	using ViewsXF.Testes.Avancado.Telas;

	public class FalhasAjustePresenter : BaseXFSubViewPresenter<IFalhasAjusteView>, IContinuarHandler {
		private ObservableCollection<Falha> _Falhas;

		public ObservableCollection<Falha> Falhas {
			get { return _Falhas; }
			set { ChangeProperty(ref _Falhas, value, "Falhas"); }
		}
		public AsyncDelegateCommand ContinuarCommand {
			get;
			set;
		}
		protected override ISubViewHost Host {
			get { return Aplicativo.GetPresenter<EfetuarAjustePresenter>().View; }
		}

		public FalhasAjustePresenter(Aplicativo Aplicativo) : base(Aplicativo) {
			// The same collection instance is cleared and reused, so bindings to it keep seeing
			// the changes.
			Falhas = new ObservableCollection<Falha>();
			ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
		}
		private Task OnContinuar() {
			BluetoothService service = Aplicativo.GetService<BluetoothService>();
			service.Protocolo.AjusteFalhasContinuar();
			return Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();
		}
		public void ProcessaComando(String Argumentos) {
			if (Argumentos == "Falhas_Start") {
				Falhas.Clear();
			} else if (Argumentos.StartsWith("Fh_")) {
				// The text after "Fh_" goes to Falha.Parse, and entries are appended in the order
				// they arrive. Without "Falhas_Start", entries from earlier batches remain.
				Falha falha = Falha.Parse(Argumentos.Substring(3));
				Falhas.Add(falha);
			} else if (Argumentos == "Falhas_Stop") {
				ShowView();
			}
		}
	}
}
