/*
 * Shows a text, optionally with a spinner, on a subview inside the EfetuarAjustePresenter view.
 * The other presenters here call ShowAguarde after Continuar sends its command to the protocol.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas {
	using System;
	using System.Threading.Tasks;
	using ViewsXF;
	using ViewsXF.Testes.Avancado.Telas;

	public class MessagePresenter : BaseXFSubViewPresenter<IMessageView> {
		private String _Texto;
		private Boolean _MostrarSpinner;

		public String Texto {
			get { return _Texto; }
			set { ChangeProperty(ref _Texto, value, "Texto"); }
		}
		public Boolean MostrarSpinner {
			get { return _MostrarSpinner; }
			set { ChangeProperty(ref _MostrarSpinner, value, "MostrarSpinner"); }
		}
		protected override ISubViewHost Host {
			get { return Aplicativo.GetPresenter<EfetuarAjustePresenter>().View; }
		}

		public MessagePresenter(Aplicativo Aplicativo) : base(Aplicativo) {
		}
		public Task ShowAguarde() {
			// Passes "aguarde" as the text with the spinner on. The one-argument Show always turns
			// the spinner off.
			return Show("aguarde", true);
		}
		public Task Show(String Texto) {
			return Show(Texto, false);
		}
		public Task Show(String Texto, Boolean Spinner) {
			// Both properties are set before ShowView, so the view appears with the new text and
			// spinner state.
			this.Texto = Texto;
			MostrarSpinner = Spinner;
			return ShowView();
		}
	}
}
