/*
 * Lets the user step an integer value up and down within bounds supplied by the device, on a
 * subview hosted by the EfetuarAjustePresenter view. A "Cfg_" command must come first to set the
 * minimum, maximum and step, because "Ini_" only sets the starting value and shows the view.
 * Incrementar and Decrementar clamp the value to the bounds, and Continuar sends it through the
 * Bluetooth protocol and shows the waiting message.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas {
	using Model;
	using Services;
	using System;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Windows.Input;
	using ViewsXF;
	using ViewsXF.Testes.Avancado.Telas;

	public class AlterarKMPresenter : BaseXFSubViewPresenter<IAlterarKMView>, IContinuarHandler {
		/// <summary>
		/// These fields hold the values from the last "Cfg_" command. They stay 0 until one
		/// arrives, so until then both steps leave Valor at 0.
		/// </summary>
		private Int32 minimo;
		private Int32 maximo;
		private Int32 incremento;
		private Int32 _Valor;
		private ICommand _IncrementarCommand;
		private ICommand _DecrementarCommand;

		public Int32 Valor {
			get { return _Valor; }
			set { ChangeProperty(ref _Valor, value, "Valor"); }
		}
		public ICommand IncrementarCommand {
			get { return _IncrementarCommand; }
			set { ChangeProperty(ref _IncrementarCommand, value, "IncrementarCommand"); }
		}
		public ICommand DecrementarCommand {
			get { return _DecrementarCommand; }
			set { ChangeProperty(ref _DecrementarCommand, value, "DecrementarCommand"); }
		}
		public AsyncDelegateCommand ContinuarCommand {
			get;
			set;
		}
		protected override ISubViewHost Host {
			get { return Aplicativo.GetPresenter<EfetuarAjustePresenter>().View; }
		}

		public AlterarKMPresenter(Aplicativo Aplicativo) : base(Aplicativo) {
			IncrementarCommand = new AsyncDelegateCommand(OnIncrementar);
			DecrementarCommand = new AsyncDelegateCommand(OnDecrementar);
			ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
		}
		private Task OnContinuar() {
			BluetoothService service = Aplicativo.GetService<BluetoothService>();
			service.Protocolo.AjusteSet(Valor);
			return Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();
		}
		private Task OnIncrementar() {
			// Adds the step, then caps the result at maximo. For example, Valor 95, incremento 10
			// and maximo 100 give 100.
			Int32 valor = Valor + incremento;
			if (valor > maximo) {
				valor = maximo;
			}
			Valor = valor;
			return Task.CompletedTask;
		}
		private Task OnDecrementar() {
			// Subtracts the step, then floors the result at minimo. For example, Valor 5,
			// incremento 10 and minimo 0 give 0.
			Int32 valor = Valor - incremento;
			if (valor < minimo) {
				valor = minimo;
			}
			Valor = valor;
			return Task.CompletedTask;
		}
		internal void ProcessaComando(String Argumentos) {
			if (Argumentos.StartsWith("Cfg_")) {
				// The layout is fixed-width: three 8-digit hex fields at offsets 4, 13 and 22,
				// each separated by one character. For example, "Cfg_00000000_000186A0_00000064"
				// gives 0, 100000 and 100. Hex values above 7FFFFFFF read as negative.
				minimo = Convert.ToInt32(Argumentos.Substring(4, 8), 16);
				maximo = Convert.ToInt32(Argumentos.Substring(13, 8), 16);
				incremento = Convert.ToInt32(Argumentos.Substring(22, 8), 16);
			} else if (Argumentos.StartsWith("Ini_")) {
				// The starting value is hex and is not clamped to minimo or maximo.
				Valor = Convert.ToInt32(Argumentos.Substring(4), 16);
				ShowView();
			}
		}
	}
}
