/*
 * Shows a login dialog that opens the given URL and gives back a string: the value carried by the
 * view's Login event, or null when cancelled. Both the login and cancel paths set Resultado before
 * closing the view.
 */
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF.Stellantis;

namespace Raven.ScannerDiesel.Core.Presenter.Stellantis
{
    public class LoginStellantisPresenter : BaseXFDialogPresenter<ILoginStellantisView, string>
    {

        private AsyncDelegateCommand _CancelarCommand;
        public AsyncDelegateCommand CancelarCommand { get => _CancelarCommand; set => ChangeProperty(ref _CancelarCommand, value); }


        public LoginStellantisPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            View.Login += View_Login;
            CancelarCommand = new AsyncDelegateCommand(OnCancelar);
        }

        private Task OnCancelar()
        {
            Resultado = null;
            CloseView();
            return Task.CompletedTask;
        }

        private void View_Login(object sender, string e)
        {
            Resultado = e;
            CloseView();
        }

        public Task<string> ShowLogin(string LoginUrl)
        {
            // Cleared before the URL is opened, so each call starts with no result.
            Resultado = null;
            View.OpenUrl(LoginUrl);
            return ShowViewForResult();
        }
    }
}
