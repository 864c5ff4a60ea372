/*
 * Releases a device feature with a code the user types in, sending it over the Bluetooth protocol.
 * Show subscribes to operating-mode changes, reads the current connection state and resets the
 * code to the empty placeholder. The inform-code command fills in the code from the dialog.
 * Continuar is enabled only while a code has been entered and Bluetooth is in normal or bootloader
 * mode. OnContinuar shows a wait dialog and runs the Scanner3 or Diesel path. On success, either
 * path refreshes the device status and calls Close, which removes the event handler that Show
 * added and returns to the menu.
 */
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao;
using System;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter.AtualizacaoLiberacao
{
    public class LiberacaoOfflinePresenter : BaseXFPresenter<ILiberacaoOfflineView>
    {
        public LiberacaoOfflinePresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            InformarCodigoCommand = new AsyncDelegateCommand(OnInformarCodigo);
            VoltarCommand = new AsyncDelegateCommand(OnVoltar);
            // This predicate is re-evaluated whenever the CodigoLiberacao or BluetoothConectado
            // setters call RaiseCanExecuteChanged.
            ContinuarCommand = new AsyncDelegateCommand(OnContinuar, () => CodigoLiberacao != CodigoVazio && BluetoothConectado);

            // Field initializers run before the constructor body, so the four-group placeholder is
            // overwritten here with the eight-group Scanner3 form. It matches the dialog mask, so
            // comparing against it detects that no code was entered.
            if (Aplicativo.GetService<SettingsService>().App == TipoApp.Scanner3)
            {
                CodigoVazio = "____-____-____-____-____-____-____-____";
            }
        }

        private async Task OnContinuar()
        {
            var aguarde = Aplicativo.GetPresenter<DialogoAguardePresenter>();
            await aguarde.Show();

            if (Aplicativo.GetService<SettingsService>().App == TipoApp.Scanner3)
            {
                await LiberacaoScanner3Async();
            }
            else
            {
                await LiberacaoScannerDieselAsync();
            }

            aguarde.Close();
        }

        private async Task LiberacaoScanner3Async()
        {
            // If this check returns true, the release stops without sending the code.
            if (await Aplicativo.GetPresenter<AtualizacaoFirmwarePresenter>().VerificaRequerAtualizacao())
                return;


            var strings = Aplicativo.GetService<IStringsService>();
            var bt = Aplicativo.GetService<BluetoothService>();

            // Only ErroSistemaConectado loops: the link is disconnected and the same code is sent
            // again. Every other result leaves through return or the break after the switch.
            while(true)
            {
                // Hyphens are stripped before sending. An eight-group code such as "1A2B-...-7A8B"
                // becomes 32 hex characters, and a four-group Diesel code becomes 16.
                switch (await bt.Protocolo.LicencaUpdate(CodigoLiberacao.Replace("-","")))
                {
                    case LicencaUpdateResult.ErroSincronizacao:
                        // On a sync error the user can open the sync screen. Either way, this
                        // attempt ends without retrying the code.
                        var resp = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("liberacao_requerSincronizacao"));
                        if (resp == RespostaDialogoConfirmacao.Sim)
                        {
                            await Aplicativo.GetPresenter<SincronizacaoScannerPresenter>().Show();
                        }

                        return;

                    case LicencaUpdateResult.ErroSenhaInvalida:
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("liberacao_codigoInvalido"));
                        return;

                    case LicencaUpdateResult.Ok:
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("liberacao_liberacaoEfetuada"));
                        // The release status is refreshed before Close navigates back, so the menu
                        // reflects the new state.
                        await bt.VerificarStatusLiberacaoAsync();
                        await Close();
                        return;

                    case LicencaUpdateResult.ErroSistemaConectado:
                        await bt.Protocolo.DesconectarAsync();
                        continue;

                    default:
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("liberacao_erro"));
                        break;
                }

                // The break inside default only leaves the switch. This one leaves the while loop.
                break;
            }

        }

        /// <summary>
        /// Follows the same retry structure as the Scanner3 path, with LiberarBlocoAsync and
        /// ErroConectado as the retry case, but without the firmware check first.
        /// </summary>
        private async Task LiberacaoScannerDieselAsync()
        {
            var strings = Aplicativo.GetService<IStringsService>();
            var bt = Aplicativo.GetService<BluetoothService>();

            while(true)
            {
                switch (await bt.Protocolo.LiberarBlocoAsync(CodigoLiberacao.Replace("-", "")))
                {
                    case LiberarBlocoResult.Ok:
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("liberacao_liberacaoEfetuada"));
                        // Re-reads the released blocks after success so the rest of the app sees
                        // the newly released block.
                        await bt.VerificarBlocosLiberadosAsync();
                        await Close();
                        return;

                    case LiberarBlocoResult.ErroCodigoInvalido:
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("liberacao_codigoInvalido"));
                        return;

                    case LiberarBlocoResult.ErroJaLiberado:
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("liberacao_jaLiberado"));
                        return;

                    case LiberarBlocoResult.ErroConectado:
                        await bt.Protocolo.DesconectarAsync();
                        continue;

                    default:
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("liberacao_erro"));
                        break;
                }
                break;
            }
        }

        AsyncDelegateCommand _InformarCodigoCommand;
        public AsyncDelegateCommand InformarCodigoCommand
        {
            get { return _InformarCodigoCommand; }
            set { ChangeProperty(ref _InformarCodigoCommand, value); }
        }

        AsyncDelegateCommand _VoltarCommand;
        public AsyncDelegateCommand VoltarCommand
        {
            get { return _VoltarCommand; }
            set { ChangeProperty(ref _VoltarCommand, value); }
        }

        AsyncDelegateCommand _ContinuarCommand;
        public AsyncDelegateCommand ContinuarCommand
        {
            get { return _ContinuarCommand; }
            set { ChangeProperty(ref _ContinuarCommand, value); }
        }

        string _CodigoLiberacao;
        public string CodigoLiberacao
        {
            get { return _CodigoLiberacao; }
            // Changing the code also re-evaluates whether Continuar can run.
            set { ChangeProperty(ref _CodigoLiberacao, value); ContinuarCommand?.RaiseCanExecuteChanged(); }
        }

        private async Task OnInformarCodigo()
        {
            if (await Aplicativo.GetPresenter<AtualizacaoFirmwarePresenter>().VerificaRequerAtualizacao())
                return;

            var dlg = Aplicativo.GetPresenter<DialogoInformarCodigoPresenter>();
            var r = await dlg.Show();

            // On Cancelar the previously entered code is left unchanged.
            if(r == RespostaDialogoInformarCodigo.Ok)
            {
                CodigoLiberacao = dlg.Codigo;
            }
        }

        private Task OnVoltar()
        {
            return Close();
        }

        public Task Show()
        {
            // This handler is removed only in Close, which both the success paths and Voltar go
            // through.
            Aplicativo.GetService<BluetoothEventsService>().ModoOperacaoChanged += blutooth_ModoOperacaoChanged; ;
            // The current state is read here because the event reports only later changes.
            BluetoothConectado = Aplicativo.GetService<BluetoothService>().ModoNormalOuBootloader;
            // Resetting to the placeholder keeps Continuar disabled until a code is entered.
            CodigoLiberacao = CodigoVazio;
            return ShowView();
        }

        private void blutooth_ModoOperacaoChanged(object sender, EventArgs e)
        {
            // The state is re-read and assigned on the UI thread, because the setter re-evaluates
            // a command bound to the view.
            Aplicativo.RunOnUIThread(() =>
            {
                BluetoothConectado = Aplicativo.GetService<BluetoothService>().ModoNormalOuBootloader;
            });
        }

        private Task Close()
        {
            Aplicativo.GetService<BluetoothEventsService>().ModoOperacaoChanged -= blutooth_ModoOperacaoChanged; ;
            return Aplicativo.GetPresenter<MenuAtualizacaoLiberacaoPresenter>().Show();
        }

        bool _bluetoothConectado;
        /// <summary>
        /// The setter raises no property change of its own. It only refreshes Continuar, the sole
        /// consumer of this value.
        /// </summary>
        bool BluetoothConectado
        {
            get { return _bluetoothConectado; }
            set { _bluetoothConectado = value; ContinuarCommand?.RaiseCanExecuteChanged(); }
        }

        /// <summary>
        /// The default matches the four-group Diesel mask. The constructor replaces it for
        /// Scanner3.
        /// </summary>
        readonly string CodigoVazio = "____-____-____-____";

    }
}
