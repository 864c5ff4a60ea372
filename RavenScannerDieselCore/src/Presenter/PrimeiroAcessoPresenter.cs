/*
 * Presenter for a first-access screen that exposes three asynchronous commands to its view:
 * Continuar opens the scanner-module selection presenter, Simulação starts simulator mode, and
 * Cancelar asks a yes/no question and shuts the device down on confirmation. Each command is
 * created once in the constructor, and Show displays the view through the base presenter.
 */
using Raven.ScannerDiesel.Core.ViewsXF;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class PrimeiroAcessoPresenter : BaseXFPresenter<IPrimeiroAcessoView>
    {
        private AsyncDelegateCommand _ContinuarCommand;
        private AsyncDelegateCommand _CancelarCommand;
        private AsyncDelegateCommand _SimulacaoCommand;

        public AsyncDelegateCommand ContinuarCommand
        {
            get { return _ContinuarCommand; }
            set { ChangeProperty(ref _ContinuarCommand, value); }
        }

        public AsyncDelegateCommand CancelarCommand
        {
            get { return _CancelarCommand; }
            set { ChangeProperty(ref _CancelarCommand, value); }
        }

        public AsyncDelegateCommand SimulacaoCommand
        {
            get { return _SimulacaoCommand; }
            set { ChangeProperty(ref _SimulacaoCommand, value); }
        }

        private bool _ExibirSimulacao;

        public bool ExibirSimulacao
        {
            get => _ExibirSimulacao; set => ChangeProperty(ref _ExibirSimulacao, value);
        }

        /// <summary>
        /// The commands are assigned here, so they are already set when Show is called.
        /// </summary>
        public PrimeiroAcessoPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
            SimulacaoCommand = new AsyncDelegateCommand(OnSimulacao);
            CancelarCommand = new AsyncDelegateCommand(OnCancelar);
        }

        public Task Show()
        {
            return ShowView();
        }

        /// <summary>
        /// Returns the simulator-start task so the command awaits it.
        /// </summary>
        private Task OnSimulacao()
        {
            return Aplicativo.IniciarModoSimulador();
        }

        private async Task OnCancelar()
        {
            var strService = Aplicativo.GetService<Services.IStringsService>();
            // The confirmation text is looked up by key through the strings service.
            var resultado = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strService.GetString("primeiroAcesso_mensagemCancelar"));

            // Only a Sim answer powers off. Any other answer leaves the screen as it is.
            if (resultado == RespostaDialogoConfirmacao.Sim)
            {
                Aplicativo.GetService<Services.IDispositivoService>().Desligar();
            }

        }

        /// <summary>
        /// Hands off to the next presenter. The command finishes when that presenter's Show task
        /// does.
        /// </summary>
        private Task OnContinuar()
        {
            return Aplicativo.GetPresenter<SelecionarModuloScannerPresenter>().Show();
        }
    }
}
