/*
 * Serves as the configuration hub: each command opens one settings screen through
 * Aplicativo.GetPresenter, returns to the main menu, or starts simulator mode. Two boolean
 * properties tell the view which optional entries to show. ExibirSGW is recomputed on every Show
 * from the auto-auth setting and the debug flag, while ExibirSimulacao is set to false only at
 * construction. The commands carry no checks of their own, so hiding an entry is left to the view.
 */
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF.Configuracoes;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter.Configuracoes
{
    public class MenuConfiguracoesPresenter : BaseXFPresenter<IMenuConfiguracoesView>
    {
        /// <summary>
        /// Each command is bound to one private handler in the constructor, and each handler
        /// returns the target's Task so the async command can await the navigation.
        /// </summary>
        private AsyncDelegateCommand _ModuloScannerCommand;
        private AsyncDelegateCommand _InformacoesSistemaCommand;
        private AsyncDelegateCommand _DadosOficinaCommand;
        private AsyncDelegateCommand _AutoTesteCommand;
        private AsyncDelegateCommand _SimulacaoCommand;
        private AsyncDelegateCommand _VoltarCommand;
        private AsyncDelegateCommand _SecurityGatewayCommand;

        /// <summary>
        /// Visibility flags read by the view; neither one gates its command in this class.
        /// </summary>
        private bool _ExibirSimulacao;
        private bool _ExibirSGW;

        public AsyncDelegateCommand ModuloScannerCommand
        {
            get { return _ModuloScannerCommand; }
            set { this.ChangeProperty<AsyncDelegateCommand>(ref _ModuloScannerCommand, value, nameof(ModuloScannerCommand)); }
        }

        public AsyncDelegateCommand InformacoesSistemaCommand
        {
            get { return _InformacoesSistemaCommand; }
            set { this.ChangeProperty<AsyncDelegateCommand>(ref _InformacoesSistemaCommand, value, nameof(InformacoesSistemaCommand)); }
        }

        public AsyncDelegateCommand DadosOficinaCommand
        {
            get { return _DadosOficinaCommand; }
            set { this.ChangeProperty<AsyncDelegateCommand>(ref _DadosOficinaCommand, value, nameof(DadosOficinaCommand)); }
        }

        public AsyncDelegateCommand AutoTesteCommand
        {
            get { return _AutoTesteCommand; }
            set { this.ChangeProperty<AsyncDelegateCommand>(ref _AutoTesteCommand, value, nameof(AutoTesteCommand)); }
        }

        public AsyncDelegateCommand SimulacaoCommand
        {
            get { return _SimulacaoCommand; }
            set { this.ChangeProperty<AsyncDelegateCommand>(ref _SimulacaoCommand, value, nameof(SimulacaoCommand)); }
        }

        public AsyncDelegateCommand VoltarCommand
        {
            get { return _VoltarCommand; }
            set { this.ChangeProperty<AsyncDelegateCommand>(ref _VoltarCommand, value, nameof(VoltarCommand)); }
        }

        public AsyncDelegateCommand SecurityGatewayCommand
        {
            get { return _SecurityGatewayCommand; }
            set { this.ChangeProperty<AsyncDelegateCommand>(ref _SecurityGatewayCommand, value, nameof(SecurityGatewayCommand)); }
        }

        public bool ExibirSimulacao
        {
            get { return _ExibirSimulacao; }
            set { this.ChangeProperty<bool>(ref _ExibirSimulacao, value, nameof(ExibirSimulacao)); }
        }

        public bool ExibirSGW
        {
            get { return _ExibirSGW; }
            set { this.ChangeProperty<bool>(ref _ExibirSGW, value, nameof(ExibirSGW)); }
        }

        public MenuConfiguracoesPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            this.ModuloScannerCommand = new AsyncDelegateCommand(OnModuloScanner);
            this.InformacoesSistemaCommand = new AsyncDelegateCommand(OnInformacoesSistema);
            this.DadosOficinaCommand = new AsyncDelegateCommand(OnDadosOficina);
            this.AutoTesteCommand = new AsyncDelegateCommand(OnAutoTeste);
            this.SimulacaoCommand = new AsyncDelegateCommand(OnSimulacao);
            this.VoltarCommand = new AsyncDelegateCommand(OnVoltar);
            this.SecurityGatewayCommand = new AsyncDelegateCommand(OnSecurityGateway);
            // This class never sets ExibirSimulacao to true, so here the simulation entry starts
            // flagged as hidden.
            this.ExibirSimulacao = false;
        }

        /// <summary>
        /// Opens the SecurityGateway screen even when ExibirSGW is false; the flag only shapes what
        /// the view displays.
        /// </summary>
        private Task OnSecurityGateway()
        {
            return this.Aplicativo.GetPresenter<SecurityGatewayPresenter>().Show();
        }
        private Task OnModuloScanner()
        {
            return this.Aplicativo.GetPresenter<ModuloScannerPresenter>().Show();
        }

        private Task OnInformacoesSistema()
        {
            return this.Aplicativo.GetPresenter<InformacoesSistemaPresenter>().Show(false);
        }

        private Task OnDadosOficina()
        {
            return this.Aplicativo.GetPresenter<DadosOficinaPresenter>().Show();
        }

        private Task OnAutoTeste()
        {
            return this.Aplicativo.GetPresenter<AutoTestePresenter>().Show();
        }

        private Task OnSimulacao()
        {
            // Hands off to Aplicativo instead of a presenter, so what follows is up to
            // IniciarModoSimulador.
            return this.Aplicativo.IniciarModoSimulador();
        }

        /// <summary>
        /// Goes back up to MenuPrincipalPresenter, in the same way that DadosOficina and
        /// ModuloScanner return to this menu.
        /// </summary>
        private Task OnVoltar()
        {
            return this.Aplicativo.GetPresenter<MenuPrincipalPresenter>().Show();
        }

        public Task Show()
        {
            // Evaluated before the view is shown, so it reflects the current settings each time.
            // Example: PermitirAutoAuth false with DebugMode true gives true; both false gives
            // false.
            this.ExibirSGW = this.Aplicativo.GetService<SettingsService>().PermitirAutoAuth ||
                this.Aplicativo.DebugMode;
            return this.ShowView();
        }
    }
}
