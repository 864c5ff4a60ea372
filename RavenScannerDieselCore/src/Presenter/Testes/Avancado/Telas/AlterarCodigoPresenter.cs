/*
 * Collects a replacement code from the user on a subview shown inside the EfetuarAjustePresenter
 * view, driven by text commands. A "Cfg_" command sets the keyboard alphabet, the required length
 * and the caption key; a later "Ini_" command supplies the current code, copies it into the new
 * code and shows the view. Continuar checks the length, then either shows an OK dialog or sends
 * the code through the Bluetooth protocol and switches to the waiting message.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas {
	using Kernel;
	using Model;
	using Services;
	using System;
	using System.Threading.Tasks;
	using System.Windows;
	using ViewsXF;
	using ViewsXF.Testes.Avancado.Telas;

	public class AlterarCodigoPresenter : BaseXFSubViewPresenter<IAlterarCodigoView>, IContinuarHandler {
		private AlfabetoTeclado _AlfabetoTeclado;
		private Int32 _Tamanho;
		private String _Texto;
		private String _CodigoAtual;
		private String _CodigoNovo;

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
		public String Texto {
			get { return _Texto; }
			set { ChangeProperty(ref _Texto, value, "Texto"); }
		}
		public String CodigoAtual {
			get { return _CodigoAtual; }
			set { ChangeProperty(ref _CodigoAtual, value, "CodigoAtual"); }
		}
		public String CodigoNovo {
			get { return _CodigoNovo; }
			set { ChangeProperty(ref _CodigoNovo, value, "CodigoNovo"); }
		}
		protected override ISubViewHost Host {
			get { return Aplicativo.GetPresenter<EfetuarAjustePresenter>().View; }
		}

		public AlterarCodigoPresenter(Aplicativo Aplicativo) : base(Aplicativo) {
			ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
		}
		private Task OnContinuar() {
			// The length must match Tamanho exactly, so a code that is too short or too long stays
			// on screen with a message. This relies on CodigoNovo having been set by an "Ini_"
			// command.
			if (CodigoNovo.Length != Tamanho) {
				IStringsService stringsService = Aplicativo.GetService<IStringsService>();
				Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(stringsService.GetString("avancado_tamanhoCodigo", Tamanho));
				// The dialog's task is not returned here, so the command completes without waiting
				// for the dialog.
				return Task.CompletedTask;
			}
			BluetoothService service = Aplicativo.GetService<BluetoothService>();
			service.Protocolo.AjusteSet(CodigoNovo);
			return Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();
		}
		public void ProcessaComando(String Argumentos) {
			if (Argumentos.StartsWith("Cfg_")) {
				String[] partes = Argumentos.Split('_');
				// All fields are hex. For example, "Cfg_1_8_1F" gives alphabet 1, Tamanho 8 and
				// Texto Prefixo + "textos_31". Without a fourth field, Texto falls back to
				// "avancado_novoCodigoInjetor".
				AlfabetoTeclado = (AlfabetoTeclado)Convert.ToInt32(partes[1], 16);
				Tamanho = Convert.ToInt32(partes[2], 16);
				Texto = (partes.Length > 3 ? Dados.Instance.Prefixo + "textos_" + Convert.ToInt32(partes[3], 16).ToString() : "avancado_novoCodigoInjetor");
			} else if (Argumentos.StartsWith("Ini_")) {
				// Everything after "Ini_" is taken as the current code, including any further
				// underscores. For example, "Ini_AB12" gives "AB12".
				CodigoAtual = Argumentos.Substring(4);
				CodigoNovo = CodigoAtual;
				ShowView();
			}
		}
	}
}
