/*
 * Two settings-screen presenters share this file. SecurityGatewayPresenter copies the AutoAuth
 * credentials and flags from SettingsService into bindable properties on Show. It can test them by
 * logging in and immediately logging out, writes them back on save, and asks before leaving when
 * the user name or password differ from the stored ones. AutoTestePresenter enables its continue
 * command from the Bluetooth operating mode, refreshing it on each mode-change event. Its continue
 * command checks for a firmware update, then runs the device self-test in a loop. The loop maps
 * the outcome to a message and returns to the settings menu.
 */
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Configuracoes;
using System;
using System.Threading.Tasks;
using System.Text;

namespace Raven.ScannerDiesel.Core.Presenter.Configuracoes
{
    public class SecurityGatewayPresenter : BaseXFPresenter<ISecurityGatewayView>
    {
        private AsyncDelegateCommand
                _SalvarCommand,
                _VoltarCommand,
                _TestarLoginCommand;

        public AsyncDelegateCommand SalvarCommand
        {
            get { return _SalvarCommand; }
            set { ChangeProperty(ref _SalvarCommand, value); }
        }

        public AsyncDelegateCommand VoltarCommand
        {
            get { return _VoltarCommand; }
            set { ChangeProperty(ref _VoltarCommand, value); }
        }

        public AsyncDelegateCommand TestarLoginCommand
        {
            get { return _TestarLoginCommand; }
            set { ChangeProperty(ref _TestarLoginCommand, value); }
        }

        private string _Usuario;
        public string Usuario
        {
            get { return _Usuario; }
            set { ChangeProperty(ref _Usuario, value); }
        }

        private string _Senha;
        public string Senha
        {
            get { return _Senha; }
            set { ChangeProperty(ref _Senha, value); }
        }

        private bool _UsarStaging;
        public bool UsarStaging
        {
            get { return _UsarStaging; }
            set { ChangeProperty(ref _UsarStaging, value); }
        }

        private bool _Aguardando;
        public bool Aguardando
        {
            get { return _Aguardando; }
            set
            {
                ChangeProperty(ref _Aguardando, value);
                // Only these two commands get re-queried; TestarLoginCommand has no can-execute
                // predicate, so it stays enabled while Aguardando is true.
                VoltarCommand?.RaiseCanExecuteChanged();
                SalvarCommand?.RaiseCanExecuteChanged();
            }
        }

        private bool _UsarAutoAuth;
        public bool UsarAutoAuth
        {
            get
            {
                return _UsarAutoAuth;
            }
            set
            {
                ChangeProperty(ref _UsarAutoAuth, value);
            }
        }

        public SecurityGatewayPresenter(Aplicativo Aplicativo)
            :base(Aplicativo)
        {
            // Both navigation and save are blocked while a login test is running, through the
            // Aguardando check.
            VoltarCommand = new AsyncDelegateCommand(OnVoltar, () => !Aguardando);
            SalvarCommand = new AsyncDelegateCommand(OnSalvar, () => !Aguardando);
            TestarLoginCommand = new AsyncDelegateCommand(OnLogin);
        }

        private async Task OnLogin()
        {
            // Raising Aguardando first disables Voltar and Salvar before the network call starts.
            Aguardando = true;

            // Forces the rest of the method to run as a continuation, so the caller regains
            // control before the login work begins.
            await Task.Yield();

            var api = Aplicativo.GetService<ApiAutoAuth>();
            var token = new Result<string>();
            // The staging choice is honored only in debug mode; in any other build the real
            // environment is always used, whatever UsarStaging holds.
            if(Aplicativo.DebugMode)
            {
                api.Staging = UsarStaging;
            }
            else
            {
                api.Staging = false;
            }
            // The token result is filled by Login and used only to end the session again, so a
            // successful test leaves no session open.
            var result = await api.Login(Usuario, Senha, token, null, null);
            if (result == AutoAuthLoginResponse.Sucesso)
            {
                await api.Logout(token.Value);
                await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk("Login do AutoAuth efetuado com sucesso");
            }
            else
            {
                await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk("O Aplicativo não conseguiu efetuar o login do AutoAuth");
            }
            Aguardando = false;
        }

        /// <summary>
        /// Saves the four edited values without validation and goes back to the settings menu;
        /// outside debug mode UsarStaging is false from Show, so false is what gets stored.
        /// </summary>
        private Task OnSalvar()
        {
            var settings = Aplicativo.GetService<SettingsService>();
            settings.AutoAuth_Usuario = Usuario;
            settings.AutoAuth_Senha = Senha;
            settings.AutoAuth_UsarStaging = UsarStaging;
            settings.UsarAutoAuth = UsarAutoAuth;
            return Aplicativo.GetPresenter<MenuConfiguracoesPresenter>().Show();
        }

        private async Task OnVoltar()
        {
            var settings = Aplicativo.GetService<SettingsService>();

            // Only user name and password are compared with the stored values; changes to
            // UsarStaging or UsarAutoAuth alone leave without a prompt.
            if (Usuario != settings.AutoAuth_Usuario || Senha != settings.AutoAuth_Senha)
            {
                var strings = Aplicativo.GetService<IStringsService>();
                if (
                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>()
                        .ShowYesNo(strings.GetString("securityGateway_confirmarSairSemSalvar")) == RespostaDialogoConfirmacao.Nao
                    )
                {
                    // Answering no keeps the user on this screen with the edits intact.
                    return;
                }
            }

            await Aplicativo.GetPresenter<MenuConfiguracoesPresenter>().Show();
        }

        /// <summary>
        /// Loads the stored settings into the properties before the view is shown, so the view
        /// binds to current values and OnVoltar compares against them.
        /// </summary>
        internal Task Show()
        {
            var settings = Aplicativo.GetService<SettingsService>();
            if (Aplicativo.DebugMode)
            {
                UsarStaging = settings.AutoAuth_UsarStaging;
            }
            else
            {
                UsarStaging = false;
            }
            Usuario = settings.AutoAuth_Usuario;
            Senha = settings.AutoAuth_Senha;
            UsarAutoAuth = settings.UsarAutoAuth;
            return ShowView();
        }
    }

    public class AutoTestePresenter : BaseXFPresenter<IAutoTesteView>
    {
        private AsyncDelegateCommand
                _ContinuarCommand,
                _VoltarCommand;

        /// <summary>
        /// Plain field read by the ContinuarCommand predicate; it raises no change notification
        /// itself, so VerificaPodeContinuar must call RaiseCanExecuteChanged after setting it.
        /// </summary>
        private bool habilitarContinuar;

        public AsyncDelegateCommand ContinuarCommand
        {
            get { return _ContinuarCommand; }
            set { ChangeProperty(ref _ContinuarCommand, value); }
        }

        public AsyncDelegateCommand VoltarCommand
        {
            get { return _VoltarCommand; }
            set { ChangeProperty(ref _VoltarCommand, value); }
        }

        public AutoTestePresenter(Aplicativo Aplicativo)
                    : base(Aplicativo)
        {
            ContinuarCommand = new AsyncDelegateCommand(OnContinuar, () => habilitarContinuar);
            VoltarCommand = new AsyncDelegateCommand(OnVoltar);
        }

        private async Task OnContinuar()
        {
            DialogoAguardePresenter aguarde = null;
            try
            {
                // Passes Show as the callback for the update flow; a true result means an update
                // has taken over.
                var atualizando = await Aplicativo.GetPresenter<AtualizacaoFirmwarePresenter>().VerificaRequerAtualizacao(Show);

                if (atualizando)
                {
                    // Show subscribed to mode changes; this update path is the only place here
                    // that removes that handler.
                    Aplicativo.GetService<BluetoothEventsService>().ModoOperacaoChanged -= Bluetooth_ModoOperacaoChanged;
                    return;
                }

                // The wait dialog is assigned only after the update check, so the finally block
                // closes it only when it was obtained.
                aguarde = Aplicativo.GetPresenter<DialogoAguardePresenter>();
                await aguarde.Show();
                var bt = Aplicativo.GetService<BluetoothService>();
                var strings = Aplicativo.GetService<IStringsService>();

                // Loops until a branch returns or breaks; an ErroSistemaConectado result
                // disconnects and retries without a limit, and a result matching no branch also
                // runs the test again.
                while (true)
                {
                    var tipo = new Result<int>();
                    var codigo = new Result<string>();

                    var result = await bt.Protocolo.AutoTeste(tipo, codigo);

                    if (result == AutoTesteResult.ErroSistemaConectado)
                    {
                        await bt.Protocolo.DesconectarAsync();
                        continue;
                    }

                    // On legacy hardware any outcome other than a Bluetooth error ends with the
                    // hardware error message. The code argument is "10" followed by the bootloader
                    // value as two hex digits, for example bootloader 5 gives "1005".
                    if (result != AutoTesteResult.ErroBT && FirmwareVersion.HardwareLegado)
                    {
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("autoTeste_erroHardware", "10" + ((int)bt.VersaoFirmware.Bootloader).ToHexString(2)));
                        return;
                    }

                    // Because the Scanner3 app turns these two type-1 codes into Ok here, the
                    // special handling of the same codes further down only runs for other app
                    // types.
                    if (Aplicativo.GetService<SettingsService>().App == TipoApp.Scanner3)
                    {
                        if (tipo == 1 && (codigo == "0141" || codigo == "0151"))
                        {
                            //--> Para o aplicativo do diesel V2, esses códigos de erro não são tratados como falhas, sendo assim é definido que o teste passou
                            result = AutoTesteResult.Ok;
                        }
                    }

                    if (result == AutoTesteResult.Ok)
                    {
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("autoTeste_ok"));
                        await Aplicativo.GetPresenter<MenuConfiguracoesPresenter>().Show();
                        return;
                    }

                    if (result == AutoTesteResult.ErroEncontrado)
                    {
                        string mensagemChave;

                        // Selects the message key from the error type: 1 hardware, 2 software,
                        // anything else the default key; the error code is passed as the message
                        // argument.
                        switch (tipo.Value)
                        {
                            case 1:
                                mensagemChave = "autoTeste_erroHardware";
                                break;
                            case 2:
                                mensagemChave = "autoTeste_erroSoftware";
                                break;
                            default:
                                mensagemChave = "autoTeste_erroPadrao";
                                break;
                        }

                        if (tipo == 1 && (codigo == "0141" || codigo == "0151"))
                        {
                            if (codigo == "0141")
                            {
                                // For code 0141 the user may open the synchronization screen; that
                                // Show is not awaited and the method returns without showing the
                                // settings menu. Answering no falls through to the menu.
                                var resultado = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("autoTeste_erroSincronizacao"));

                                if (resultado == RespostaDialogoConfirmacao.Sim)
                                {
                                    Aplicativo.GetPresenter<Raven.ScannerDiesel.Core.Presenter.AtualizacaoLiberacao.SincronizacaoScannerPresenter>().Show();
                                    return;
                                }
                            }
                            else
                            {
                                // Code 0151 shows the message keyed autoTeste_erroBateria and then
                                // continues to the settings menu.
                                await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("autoTeste_erroBateria"));
                            }
                        }
                        else
                        {
                            await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString(mensagemChave, codigo));
                        }

                        await Aplicativo.GetPresenter<MenuConfiguracoesPresenter>().Show();
                        return;
                    }

                    if (result == AutoTesteResult.ErroBT)
                    {
                        // A Bluetooth error leaves the loop and ends on the generic connection
                        // error message.
                        break;
                    }
                }
                await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_ErroGenerico"));
            }
            finally
            {
                // Runs on every exit after the wait dialog was obtained, including returns inside
                // the loop and exceptions.
                if (aguarde != null)
                {
                    await aguarde.Close();
                }
            }
        }

        private Task OnVoltar()
        {
            return Aplicativo.GetPresenter<MenuConfiguracoesPresenter>().Show();
        }

        public Task Show()
        {
            // Subscribes on every Show call, so each later mode change re-evaluates whether
            // Continuar may run.
            Aplicativo.GetService<BluetoothEventsService>().ModoOperacaoChanged += this.Bluetooth_ModoOperacaoChanged;
            VerificaPodeContinuar();
            return base.ShowView();
        }

        private void Bluetooth_ModoOperacaoChanged(object sender, EventArgs e)
        {
            VerificaPodeContinuar();
        }

        private void VerificaPodeContinuar()
        {
            var btService = Aplicativo.GetService<BluetoothService>();
            // Continuar is enabled only while the Bluetooth service reports normal or bootloader
            // mode.
            habilitarContinuar = btService.ModoNormalOuBootloader;
            ContinuarCommand.RaiseCanExecuteChanged();
        }
    }
}
