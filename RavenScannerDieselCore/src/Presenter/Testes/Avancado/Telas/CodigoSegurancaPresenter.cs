/*
 * Asks the user for a code of a fixed length on a subview hosted by the EfetuarAjustePresenter
 * view. One command sets the keyboard alphabet and the length, empties the code and shows the
 * view. Continuar then either reports a wrong length in an OK dialog or sends the code through the
 * Bluetooth protocol and shows the waiting message.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas {
	using Model;
	using Services;
	using System;
	using System.Threading.Tasks;
	using System.Windows;
	using ViewsXF;
	using ViewsXF.Testes.Avancado.Telas;

	public class CodigoSegurancaPresenter : BaseXFSubViewPresenter<ICodigoSegurancaView>, IContinuarHandler {
		private AlfabetoTeclado _AlfabetoTeclado;
		private Int32 _Tamanho;
		private String _Codigo;

		public AsyncDelegateCommand ContinuarCommand {
			get;
			set;
		}
		public AlfabetoTeclado AlfabetoTeclado {
			get { return _AlfabetoTeclado; }
			set { ChangeProperty(ref _AlfabetoTeclado, value, "AlfabetoTeclado"); }
		}
		public Int32 Tamanho {
			get { return _Tamanho; }
			set { ChangeProperty(ref _Tamanho, value, "Tamanho"); }
		}
		public String Codigo {
			get { return _Codigo; }
			set { ChangeProperty(ref _Codigo, value, "Codigo"); }
		}
		protected override ISubViewHost Host {
			get { return Aplicativo.GetPresenter<EfetuarAjustePresenter>().View; }
		}

		public CodigoSegurancaPresenter(Aplicativo Aplicativo) : base(Aplicativo) {
			ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
		}
		private Task OnContinuar() {
			// The length must match exactly. Returning the dialog's task makes the command finish
			// only when that task does.
			if (Codigo.Length != Tamanho) {
				IStringsService stringsService = Aplicativo.GetService<IStringsService>();
				return Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(stringsService.GetString("avancado_tamanhoCodigo", Tamanho));
			}
			BluetoothService service = Aplicativo.GetService<BluetoothService>();
			service.Protocolo.AjusteSet(Codigo);
			return Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();
		}
		internal void ProcessaComando(String Argumentos) {
			// The prefix is not checked. partes[1] and partes[2] are the hex alphabet and length,
			// so "Cfg_3_6" gives alphabet 3 and Tamanho 6.
			String[] partes = Argumentos.Split('_');
			AlfabetoTeclado = (AlfabetoTeclado)Convert.ToInt32(partes[1], 16);
			Tamanho = Convert.ToInt32(partes[2], 16);
			// Starts each prompt empty, so the length check never sees an earlier entry.
			Codigo = "";
			ShowView();
		}
	}
}
