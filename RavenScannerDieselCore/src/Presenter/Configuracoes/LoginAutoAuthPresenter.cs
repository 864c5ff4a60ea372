/*
 * Drives a settings screen where AutoAuth credentials are loaded from settings, edited, tested
 * against the AutoAuth API, saved, or abandoned. Show fills the bound properties from
 * SettingsService and then displays the view. The view's buttons invoke the three commands. The
 * Aguardando flag is raised while a login test runs and disables Voltar and Salvar through their
 * CanExecute checks. Saving and leaving both end by showing the settings menu presenter.
 */
using System;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Configuracoes;

namespace Raven.ScannerDiesel.Core.Presenter.Configuracoes
{
    public class LoginAutoAuthPresenter : BaseXFPresenter<ILoginAutoAuthView>
    {
        private AsyncDelegateCommand _SalvarCommand;
        public AsyncDelegateCommand SalvarCommand
        {
            get => _SalvarCommand;
            set => ChangeProperty(ref _SalvarCommand, value);
        }

        private AsyncDelegateCommand _VoltarCommand;
        public AsyncDelegateCommand VoltarCommand
        {
            get => _VoltarCommand;
            set => ChangeProperty(ref _VoltarCommand, value);
        }

        private AsyncDelegateCommand _TestarLoginCommand;
        public AsyncDelegateCommand TestarLoginCommand
        {
            get => _TestarLoginCommand;
            set => ChangeProperty(ref _TestarLoginCommand, value);
        }

        private string _Usuario;
        public string Usuario
        {
            get => _Usuario;
            set => ChangeProperty(ref _Usuario, value);
        }
        private string _Senha;
        public string Senha
        {
            get => _Senha;
            set => ChangeProperty(ref _Senha, value);
        }
        private bool _UsarStaging;
        public bool UsarStaging
        {
            get => _UsarStaging;
            set => ChangeProperty(ref _UsarStaging, value);
        }

        /// <summary>
        /// The setter re-raises CanExecuteChanged on both guarded commands so bound buttons
        /// re-query !Aguardando as soon as the flag flips.
        /// </summary>
        private bool _Aguardando;
        public bool Aguardando
        {
            get => _Aguardando;
            set
            {
                ChangeProperty(ref _Aguardando, value);
                VoltarCommand?.RaiseCanExecuteChanged();
                SalvarCommand?.RaiseCanExecuteChanged();
            }
        }



        public LoginAutoAuthPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            VoltarCommand = new AsyncDelegateCommand(OnVoltar, () => !Aguardando);
            SalvarCommand = new AsyncDelegateCommand(OnSalvar, () => !Aguardando);
            TestarLoginCommand = new AsyncDelegateCommand(OnLogin);
        }

        private async Task OnLogin()
        {
            Aguardando = true;
            // Yielding lets the command return to its caller first, so the view can react to
            // Aguardando being true before the network call starts.
            await Task.Yield();

            var api = Aplicativo.GetService<ApiAutoAuth>();
            // The token is passed into Login and its Value is read afterwards, so Login is
            // expected to fill it on success.
            var token = new Result<string>();

            // So deixa usar staging se estiver em modo debug.
            if(Aplicativo.DebugMode)
            {
                api.Staging = UsarStaging;
            }
            else
            {
                api.Staging = false;
            }

            // The two trailing arguments are passed as null.
            var result = await api.Login(Usuario, Senha, token, null, null);
            switch(result)
            {
                case AutoAuthLoginResponse.Sucesso:
                    // The test only checks the credentials, so the session it opened is closed
                    // with Logout before the success message is shown.
                    await api.Logout(token.Value);
                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk("Login do AutoAuth efetuado com sucesso");
                    break;

                // Every response other than Sucesso, whatever the reason, gets the same generic
                // failure message.
                default:
                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk("O Aplicativo não conseguiu efetuar o login do AutoAuth");
                    break;
            }

            // The flag is cleared only after the user dismisses the dialog, so Voltar and Salvar
            // stay disabled until then.
            Aguardando = false;
        }

        /// <summary>
        /// Values are written to settings as entered, with no login test, and the menu is shown
        /// right after.
        /// </summary>
        private Task OnSalvar()
        {
            var configService = Aplicativo.GetService<SettingsService>();
            configService.AutoAuth_Usuario = Usuario;
            configService.AutoAuth_Senha = Senha;
            configService.AutoAuth_UsarStaging = UsarStaging;

            return Aplicativo.GetPresenter<MenuConfiguracoesPresenter>().Show();
        }

        private async Task OnVoltar()
        {
            var config = Aplicativo.GetService<SettingsService>();

            // Only Usuario and Senha are compared, so a change to UsarStaging alone leaves without
            // asking.
            if (
                Usuario != config.AutoAuth_Usuario ||
                Senha != config.AutoAuth_Senha
            )
            {
                var strings = Aplicativo.GetService<IStringsService>();
                var resposta = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("loginAutoAuth_confirmarSairSemSalvar"));
                // Only an explicit Nao keeps the user on this screen; any other answer falls
                // through to the menu.
                if (resposta == RespostaDialogoConfirmacao.Nao)
                {
                    return;
                }
            }

            await Aplicativo.GetPresenter<MenuConfiguracoesPresenter>().Show();
        }

        internal Task Show()
        {
            var configService = Aplicativo.GetService<SettingsService>();

            // Só carrega se estiver em debug.
            if (Aplicativo.DebugMode)
            {
                // Outside debug mode the stored staging flag is ignored and the checkbox starts as
                // false.
                UsarStaging = configService.AutoAuth_UsarStaging;
            }
            else
            {
                UsarStaging = false;
            }

            Usuario = configService.AutoAuth_Usuario;
            Senha = configService.AutoAuth_Senha;
            
            return ShowView();
        }
    }
}
