/*
 * Drives a test screen for the ApiAutoAuth service. OnLogin switches the service to staging, logs
 * in with the bound Login and Password, and keeps the returned token. OnLogout and both AD
 * commands send that stored token. OnADinitiate stores the session id it gets back and OnADrequest
 * sends it, so the working order is login, then initiate, then request. Each command fetches the
 * service again through GetService, and only the login and initiate results change stored state.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using NLog;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class TesteXFPresenter : BaseXFPresenter<ITesteXFView>
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(TesteXFPresenter).FullName);

        public TesteXFPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            VoltarCommand = new AsyncDelegateCommand(OnVoltar);
            LoginCommand = new AsyncDelegateCommand(OnLogin);
            LogoutCommand = new AsyncDelegateCommand(OnLogout);
            ADinitiateCommand = new AsyncDelegateCommand(OnADinitiate);
            ADrequestCommand = new AsyncDelegateCommand(OnADrequest);
        }

        private async Task OnADrequest()
        {
            var api = Aplicativo.GetService<ApiAutoAuth>();
            Result<string> response = new Result<string>();
            Result<string> sessionId = new Result<string>();
            // The local sessionId shadows the field, which is why the stored id is passed as
            // this.sessionId while the local Result objects receive the call's output.
            var result = await api.ADRequest(idToken, this.sessionId, "KEY_PLACEHOLDER", response, sessionId);
        }

        private async Task OnADinitiate()
        {
            var api = Aplicativo.GetService<ApiAutoAuth>();
            Result<string> response = new Result<string>();
            Result<string> sessionId = new Result<string>();
            var result = await api.ADInitiate(idToken, "CLIENT_ID_PLACEHOLDER", "txxccdddy123456", "VIN_PLACEHOLDER", response, sessionId);
            // The session id is kept only on Sucesso. Otherwise the previous value stays.
            if (result == AutoAuthADInitiateResponse.Sucesso)
                this.sessionId = sessionId.Value;
        }

        private async Task OnLogout()
        {
            var api = Aplicativo.GetService<ApiAutoAuth>();
            // Sends the token stored by the last successful login.
            var result = await api.Logout(idToken);
        }

        private async Task OnLogin()
        {
            var api = Aplicativo.GetService<ApiAutoAuth>();
            // Sets Staging on the service instance before the login call.
            api.Staging = true;
            // Local holder for the returned token; it shadows the field of the same name, hence
            // this.idToken below.
            Result<string> idToken = new Result<string>();
            var result = await api.Login(Login, Password, idToken);
            // The token is kept only on Sucesso. Logout and the AD calls use the last
            // stored token, which is null before any successful login.
            if (result == AutoAuthLoginResponse.Sucesso)
            {
                this.idToken = idToken.Value;
            }
        }

        private ICommand _VoltarCommand;
        public ICommand VoltarCommand
        {
            get { return _VoltarCommand; }
            set { ChangeProperty(ref _VoltarCommand, value); }
        }

        private string _Login;
        public string Login
        {
            get { return _Login; }
            set { ChangeProperty(ref _Login, value); }
        }

        private string _Password;
        public string Password
        {
            get { return _Password; }
            set { ChangeProperty(ref _Password, value); }
        }

        private AsyncDelegateCommand _LoginCommand;
        public AsyncDelegateCommand LoginCommand
        {
            get { return _LoginCommand; }
            set { ChangeProperty(ref _LoginCommand, value); }
        }

        private AsyncDelegateCommand _LogoutCommand;
        public AsyncDelegateCommand LogoutCommand
        {
            get { return _LogoutCommand; }
            set { ChangeProperty(ref _LogoutCommand, value); }
        }
        private AsyncDelegateCommand _ADinitiateCommand;
        public AsyncDelegateCommand ADinitiateCommand
        {
            get { return _ADinitiateCommand; }
            set { ChangeProperty(ref _ADinitiateCommand, value); }
        }
        private AsyncDelegateCommand _ADrequestCommand;
        public AsyncDelegateCommand ADrequestCommand
        {
            get { return _ADrequestCommand; }
            set { ChangeProperty(ref _ADrequestCommand, value); }
        }

        /// <summary>
        /// State shared across the commands: idToken is written by OnLogin, and sessionId is
        /// written by OnADinitiate and read by OnADrequest.
        /// </summary>
        string idToken;
        string sessionId;

        public Task Show()
        {
            return ShowView();
        }

        private Task OnVoltar()
        {
            // Back returns to the main menu.
            return Aplicativo.GetPresenter<MenuPrincipalPresenter>().Show();
        }



    }
}
