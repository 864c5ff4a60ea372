/*
 * Backs the reconnect dialog, which offers the user a way to give up on reconnecting. Show resets
 * the user-disconnect flag. The disconnect command records the choice, disables itself and opens a
 * wait dialog, and Close dismisses this dialog along with that wait dialog if it was shown.
 */
using Java.Nio;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF.Testes;
using SkiaSharp;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Presenter.Testes
{
    public class DialogoReconectarPresenter : BaseXFDialogPresenter<IDialogoReconectarView>
    {
        public bool UsuarioDesconectou { get; private set; }

        public DialogoReconectarPresenter(Aplicativo Aplicativo) : base(Aplicativo) 
        {
            // The command stays enabled only until the user has chosen to disconnect once per
            // showing.
            DesconectarCommand = new AsyncDelegateCommand(OnDesconectar, () => !UsuarioDesconectou);
        }

        private bool exibiuAguarde;
        private Task OnDesconectar()
        {
            UsuarioDesconectou = true;
            DesconectarCommand.RaiseCanExecuteChanged();
            exibiuAguarde = true;
            return Aplicativo.GetPresenter<DialogoAguardePresenter>().Show();
        }

        public Task Show()
        {
            UsuarioDesconectou = false;
            return ShowView(false);
        }

        public void Close()
        {
            CloseView();
            // exibiuAguarde records that OnDesconectar opened the wait dialog, so Close closes it
            // too and resets the flag for the next showing.
            if (exibiuAguarde)
            {
                exibiuAguarde = false;
                var dialogoAguarde = Aplicativo.GetPresenter<DialogoAguardePresenter>();
                dialogoAguarde.Close();
            }
        }

        private AsyncDelegateCommand _DesconectarCommand;
        public AsyncDelegateCommand DesconectarCommand { get => _DesconectarCommand; set => ChangeProperty(ref _DesconectarCommand, value); }
    }
}
