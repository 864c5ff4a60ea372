/*
 * Acts as the hub screen for release and update options, where each command navigates to another
 * presenter's Show. The constructor checks once whether the app type is Scanner3. That flag both
 * gates the online-release command and sets ExibirLiberacaoOnline, so the view can hide that
 * option for other app types. Voltar goes to the main menu, and the release and update screens
 * return here by calling Show.
 */
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter.AtualizacaoLiberacao
{
    public class MenuAtualizacaoLiberacaoPresenter : BaseXFPresenter< IMenuAtualizacaoLiberacaoView>
    {
        public MenuAtualizacaoLiberacaoPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            // The app type is read once and captured by the command predicate, so a later settings
            // change is not reflected until a new presenter is built.
            var scanner3 = Aplicativo.GetService<SettingsService>().App == TipoApp.Scanner3;

            // Online release opens the scanner synchronization screen. Its can-execute result
            // stays fixed at the captured flag.
            LiberacaoOnlineCommand = new AsyncDelegateCommand(OnLiberacaoOnline, () => scanner3);
            LiberacaoTelefoneCommand = new AsyncDelegateCommand(OnLiberacaoTelefone);
            AtualizacaoOnlineCommand = new AsyncDelegateCommand(OnAtualizacaoOnline);
            AtualizacaoPorArquivoCommand = new AsyncDelegateCommand(OnAtualizacaoPorArquivo);
            VoltarCommand = new AsyncDelegateCommand(OnVoltar);

            ExibirLiberacaoOnline = scanner3;
        }

        private Task OnLiberacaoOnline()
        {
            return Aplicativo.GetPresenter<SincronizacaoScannerPresenter>().Show();
        }

        private Task OnLiberacaoTelefone()
        {
            // Phone release goes to the offline release screen, whose Show subscribes to Bluetooth
            // mode events.
            return Aplicativo.GetPresenter<LiberacaoOfflinePresenter>().Show();
        }

        private Task OnAtualizacaoOnline()
        {
            // The online update's Show hands off to the store immediately instead of displaying a
            // screen.
            return Aplicativo.GetPresenter<AtualizacaoOnlinePresenter>().Show();
        }
        private Task OnAtualizacaoPorArquivo()
        {
            return Task.CompletedTask;
        }

        private Task OnVoltar()
        {
            return Aplicativo.GetPresenter<MenuPrincipalPresenter>().Show();
        }

        /// <summary>
        /// Show only displays the view; every flag and command was fixed in the constructor.
        /// </summary>
        public Task Show()
        {
            return ShowView();
        }


        AsyncDelegateCommand _LiberacaoOnlineCommand;
        public AsyncDelegateCommand LiberacaoOnlineCommand
        {
            get { return _LiberacaoOnlineCommand; }
            set { ChangeProperty(ref _LiberacaoOnlineCommand, value); }
        }

        AsyncDelegateCommand _LiberacaoTelefoneCommand;
        public AsyncDelegateCommand LiberacaoTelefoneCommand
        {
            get { return _LiberacaoTelefoneCommand; }
            set { ChangeProperty(ref _LiberacaoTelefoneCommand, value); }
        }

        AsyncDelegateCommand _AtualizacaoOnlineCommand;
        public AsyncDelegateCommand AtualizacaoOnlineCommand
        {
            get { return _AtualizacaoOnlineCommand; }
            set { ChangeProperty(ref _AtualizacaoOnlineCommand, value); }
        }

        AsyncDelegateCommand _AtualizacaoPorArquivoCommand;
        public AsyncDelegateCommand AtualizacaoPorArquivoCommand
        {
            get { return _AtualizacaoPorArquivoCommand; }
            set { ChangeProperty(ref _AtualizacaoPorArquivoCommand, value); }
        }


        AsyncDelegateCommand _VoltarCommand;
        public AsyncDelegateCommand VoltarCommand
        {
            get { return _VoltarCommand; }
            set { ChangeProperty(ref _VoltarCommand, value); }
        }

        bool _ExibirLiberacaoOnline;
        public bool ExibirLiberacaoOnline
        {
            get { return _ExibirLiberacaoOnline; }
            set { ChangeProperty(ref _ExibirLiberacaoOnline, value); }
        }



    }
}
