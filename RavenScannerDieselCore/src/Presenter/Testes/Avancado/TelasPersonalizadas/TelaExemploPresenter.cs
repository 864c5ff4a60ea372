/*
 * Minimal example screen: any message's whole argument string is read as a hex number into Valor
 * and the view is shown, and each of its two commands sends a fixed reply. No waiting screen is
 * shown after sending.
 */
using System;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas
{

	[ComandoAjuste(ComandoExemplo)]
	public class TelaExemploPresenter : TelaBasePresenter<ITelaExemploView>
	{
        private const string ComandoExemplo = "[EXEMPLO]";


        private int _Valor;
		public int Valor
		{
			get { return _Valor; }
			set { ChangeProperty(ref _Valor, value); }
		}

		private AsyncDelegateCommand _ExemploCommand;
		public AsyncDelegateCommand ExemploCommand
		{
			get { return _ExemploCommand; }
			set { ChangeProperty(ref _ExemploCommand, value); }
		}

		public TelaExemploPresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
			ExemploCommand = new AsyncDelegateCommand(OnExemploCommand);
		}

		/// <summary>
		/// Sends the reply and leaves the screen as it is.
		/// </summary>
		private Task OnExemploCommand()
		{
			EnviarComando($"{ComandoExemplo}_RespostaApp");
			return Task.CompletedTask;
		}

		private Task OnContinuar()
		{
			EnviarComando($"{ComandoExemplo}_Continuar");
			return Task.CompletedTask;
		}

		public override void ProcessarComando(string Comando, string Argumentos)
		{
			// The whole argument is hex; e.g. "1F" gives 31, and a non-hex argument makes
			// Convert.ToInt32 throw.
			Valor = Convert.ToInt32(Argumentos, 16);
			ShowView();
		}
	}
}
