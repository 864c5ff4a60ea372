/*
 * Drives the main menu screen. Its commands each open another screen or action, and those for
 * testing, oscilloscope, release, customer area and settings first go through
 * VerificaLicencaAceita. Each Appearing event starts a throttled upload of statistics records
 * stored locally and refreshes whether the oscilloscope is shown. Outside debug mode, Appearing
 * also runs the firmware, release-code and update checks, with private flags so each one repeats
 * only until it succeeds. Appearing, shutdown and the debug firmware override are wrapped in
 * AsyncLock/AsyncRelease and return at once when the lock is not obtained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Plugin.FilePicker;
using Raven.ScannerDiesel.Core.DebugMode;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Presenter.Configuracoes;
using Raven.ScannerDiesel.Core.Presenter.Conectar;
using Raven.ScannerDiesel.Core.Presenter.Osciloscopio;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Dados;
using Raven.ScannerDiesel.Dados.Estatisticas;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public partial class MenuPrincipalPresenter : BaseXFPresenter<IMenuPrincipalView>
    {
        /// <summary>
        /// Becomes true only when VerificaRequerAtualizacao returns true, so the firmware check
        /// runs again on every Appearing until then.
        /// </summary>
        private bool mostrouMensagemAtualizacao;
        /// <summary>
        /// Set inside VerificaLiberacao only after its app and license checks pass, so the release
        /// check runs again on later Appearing events until both hold.
        /// </summary>
        private bool liberacaoVerificada;
        /// <summary>
        /// True once the updater returns any status other than ErroVerificacao; a failed check is
        /// retried on the next Appearing.
        /// </summary>
        private bool atualizacaoVerificada;
        /// <summary>
        /// The statistics upload currently running or last finished; AtualizarEstatisticasAsync
        /// starts a new one only when this is null or ran to completion.
        /// </summary>
        private Task<bool> notificarEstatisticas;

        #region Properties

        private AsyncDelegateCommand _TestarCommand;

        public AsyncDelegateCommand TestarCommand
        {
            get => _TestarCommand;
            set => ChangeProperty(ref _TestarCommand, value);
        }

        private AsyncDelegateCommand _LiberacaoCommand;

        public AsyncDelegateCommand LiberacaoCommand
        {
            get => _LiberacaoCommand;
            set => ChangeProperty(ref _LiberacaoCommand, value);
        }

        private AsyncDelegateCommand _CentralClienteCommand;

        public AsyncDelegateCommand CentralClienteCommand
        {
            get => _CentralClienteCommand;
            set => ChangeProperty(ref _CentralClienteCommand, value);
        }

        private AsyncDelegateCommand _OsciloscopioCommand;

        public AsyncDelegateCommand OsciloscopioCommand
        {
            get => _OsciloscopioCommand;
            set => ChangeProperty(ref _OsciloscopioCommand, value);
        }

        private AsyncDelegateCommand _ConfiguracaoCommand;

        public AsyncDelegateCommand ConfiguracaoCommand
        {
            get => _ConfiguracaoCommand;
            set => ChangeProperty(ref _ConfiguracaoCommand, value);
        }

        private AsyncDelegateCommand _SairCommand;

        public AsyncDelegateCommand SairCommand
        {
            get => _SairCommand;
            set => ChangeProperty(ref _SairCommand, value);
        }

        private bool _ExibirOsciloscopio;
        public bool ExibirOsciloscopio
        {
            get => _ExibirOsciloscopio;
            set => ChangeProperty(ref _ExibirOsciloscopio, value);
        }
        private bool _ModoDebug;
        public bool ModoDebug
        {
            get => _ModoDebug;
            set => ChangeProperty(ref _ModoDebug, value);
        }

        private bool _AppScanner3;
        public bool AppScanner3
        {
	        get => _AppScanner3;
	        set => ChangeProperty(ref _AppScanner3, value);
        }

        private AsyncDelegateCommand _AtualizarCommand;

        public AsyncDelegateCommand AtualizarCommand
        {
            get => _AtualizarCommand;
            set => ChangeProperty(ref _AtualizarCommand, value);
        }

        private bool _AvisoAtualizacao;

        public bool AvisoAtualizacao
        {
            get => _AvisoAtualizacao;
            set => ChangeProperty(ref _AvisoAtualizacao, value);
        }

        private bool _AvisoDesatualizado;

        public bool AvisoDesatualizado
        {
            get => _AvisoDesatualizado;
            set => ChangeProperty(ref _AvisoDesatualizado, value);
        }

        private AsyncDelegateCommand _GatewayCommand;

        public AsyncDelegateCommand GatewayCommand
        {
            get => _GatewayCommand;
            set => ChangeProperty(ref _GatewayCommand, value);
        }
        
        private AsyncDelegateCommand _AtualizarFirmwareCommand;

        public AsyncDelegateCommand AtualizarFirmwareCommand
        {
	        get => _AtualizarFirmwareCommand;
	        set => ChangeProperty(ref _AtualizarFirmwareCommand, value);
        }

        private AsyncDelegateCommand _TesteCommand;

        public AsyncDelegateCommand TesteCommand
        {
	        get => _TesteCommand;
	        set => ChangeProperty(ref _TesteCommand, value);
        }

        #endregion

        /// <summary>
        /// Wires every command to its handler and subscribes to view and Bluetooth events.
        /// AtualizarFirmwareCommand and TesteCommand are only created in debug mode and stay null
        /// otherwise.
        /// </summary>
        public MenuPrincipalPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            TestarCommand = new AsyncDelegateCommand(OnTestar);
            LiberacaoCommand = new AsyncDelegateCommand(OnLiberacao);
            CentralClienteCommand = new AsyncDelegateCommand(OnCentralCliente);
            OsciloscopioCommand = new AsyncDelegateCommand(OnOsciloscopio);
            ConfiguracaoCommand = new AsyncDelegateCommand(OnConfiguracao);
            SairCommand = new AsyncDelegateCommand(OnSair);
            AtualizarCommand = new AsyncDelegateCommand(OnAtualizar);
            GatewayCommand = new AsyncDelegateCommand(OnGatewayCommand);

            // AppScanner3 is computed once here; unlike ExibirOsciloscopio it is not refreshed on
            // Appearing or on mode changes.
            AppScanner3 = Aplicativo.GetService<SettingsService>().App == TipoApp.Scanner3;

            View.Appearing += View_Appearing;
            Aplicativo.GetService<BluetoothEventsService>().ModoOperacaoChanged += BluetoothEvents_ModoOperacaoChanged;

            if (Aplicativo.DebugMode)
            {
                AtualizarFirmwareCommand = new AsyncDelegateCommand(OnAtualizarFirmware);
                TesteCommand = new AsyncDelegateCommand(OnTeste);
                ModoDebug = true;
            }
        }

        /// <summary>
        /// Opens a fixed external address through the device service. Any exception from Executar
        /// is caught, and the returned task is always already completed.
        /// </summary>
        private Task OnGatewayCommand()
        {
	        try
	        {
                Aplicativo.GetService<IDispositivoService>().Executar("https://www.scanner-gateway.example/gateway");
	        }
	        catch
	        {
            }

	        return Task.CompletedTask;
        }

        /// <summary>
        /// Does nothing in debug mode; otherwise it opens the online update screen.
        /// </summary>
        private async Task OnAtualizar()
        {
            if (!Aplicativo.DebugMode)
            {
                await Aplicativo.GetPresenter<AtualizacaoLiberacao.AtualizacaoOnlinePresenter>().Show();
            }
        }

        /// <summary>
        /// Recomputes ExibirOsciloscopio only when the Bluetooth mode becomes Normal; changes to
        /// any other mode leave the current value untouched. The formula is the same one used in
        /// View_Appearing.
        /// </summary>
        private void BluetoothEvents_ModoOperacaoChanged(object sender, EventArgs e)
        {
            if (Aplicativo.GetService<BluetoothService>().ModoOperacao == ModoOperacao.Normal)
            {
                var settings = Aplicativo.GetService<SettingsService>();
                ExibirOsciloscopio = settings.App == TipoApp.Scanner3 && (settings.OsciloscopioLiberado || Aplicativo.ModoSimulador);
            }
        }

        public Task Show()
        {
            return ShowView();
        }

        #region Debug

        private Task OnTeste()
        {
            return Aplicativo.GetPresenter<TesteXFPresenter>().Show();
        }

        #endregion

        #region Estatisticas
        
        /// <summary>
        /// Starts the upload on a long-running task when the previous one is absent or ran to
        /// completion and proximaNotificacao has passed; otherwise it returns the existing task.
        /// When no upload has ever started (for example in debug mode), it returns an already
        /// completed true task.
        /// </summary>
        public Task<bool> AtualizarEstatisticasAsync()
        {
            if (!Aplicativo.DebugMode && (notificarEstatisticas == null || notificarEstatisticas.Status == TaskStatus.RanToCompletion))
            {
                if (DateProvider.Now >= proximaNotificacao)
                {
                    notificarEstatisticas = Task.Factory.StartNew(AtualizarEstatisticas, TaskCreationOptions.LongRunning);
                }
            }
            return notificarEstatisticas ?? Task.FromResult(true);
        }

        /// <summary>
        /// Starts at construction time, so the first upload can begin on the first Appearing.
        /// AtualizarEstatisticas moves it forward: 2 minutes without internet, 1 minute after a
        /// failed send or when nothing was sent, 10 minutes after a successful batch.
        /// </summary>
        private DateTime proximaNotificacao = DateProvider.Now;
        /// <summary>
        /// Sends five kinds of record in a fixed order: ErroAjuste, ErroPrograma, UsoSistema,
        /// FalhaDesconhecida, then UsoAjuste. Records go one at a time. A record is removed and
        /// committed right after it is accepted, so a later failure does not resend it. The first
        /// rejected record ends the whole run with false, and the remaining kinds wait for the next
        /// attempt. Example: if the third ErroPrograma is rejected, the first two are already
        /// deleted, no UsoSistema is tried, and the next attempt is one minute later.
        /// </summary>
        private bool AtualizarEstatisticas()
        {
            if (Aplicativo.DebugMode)
                return true;

            try
            {
                ApiEstatisticasService api = Aplicativo.GetService<ApiEstatisticasService>();
                if(!api.VerificaInternet())
                {
                    proximaNotificacao = DateProvider.Now.AddMinutes(2);
                    return false;
                }

                bool erro = false;
                bool enviado = false;
                using (var unit = new UnitOfWork(Aplicativo.Database.UserDataLayer))
                {
                    // DeleteObjectOnRemove makes Remove delete the record from storage, not just
                    // from the collection, once the unit commits.
                    var erroAjustes = new XPCollection<ErroAjuste>(unit) { DeleteObjectOnRemove = true};
                    erroAjustes.Load();

                    while(erroAjustes.Count > 0)
                    {
                        if(api.NotificaErroAjuste(erroAjustes[0]))
                        {
                            enviado = true;
                            erroAjustes.Remove(erroAjustes[0]);
                            // Committing after each record keeps every accepted record deleted
                            // even if a later send in this loop fails.
                            unit.CommitChanges();
                        }
                        else
                        {
                            erro = true;
                            break;
                        }
                    }

                    if (erro)
                    {
                        proximaNotificacao = DateProvider.Now.AddMinutes(1);
                        return false;
                    }

                    var erroProgramas = new XPCollection<ErroPrograma>(unit) {DeleteObjectOnRemove = true};
                    erroProgramas.Load();

                    while (erroProgramas.Count > 0)
                    {
                        if (api.NotificaErro(erroProgramas[0]))
                        {
                            enviado = true;
                            erroProgramas.Remove(erroProgramas[0]);
                            unit.CommitChanges();
                        }
                        else
                        {
                            erro = true;
                            break;
                        }
                    }

                    if (erro)
                    {
                        proximaNotificacao = DateProvider.Now.AddMinutes(1);
                        return false;
                    }

                    var usoSistemas = new XPCollection<UsoSistema>(unit) { DeleteObjectOnRemove = true };
                    usoSistemas.Load();

                    while (usoSistemas.Count > 0)
                    {
                        if (api.NotificaUso(usoSistemas[0]))
                        {
                            enviado = true;
                            usoSistemas.Remove(usoSistemas[0]);
                            unit.CommitChanges();
                        }
                        else
                        {
                            erro = true;
                            break;
                        }
                    }

                    if (erro)
                    {
                        proximaNotificacao = DateProvider.Now.AddMinutes(1);
                        return false;
                    }

                    var falhasDesconhecidas = new XPCollection<FalhaDesconhecida>(unit) { DeleteObjectOnRemove = true };
                    falhasDesconhecidas.Load();

                    while (falhasDesconhecidas.Count > 0)
                    {
                        if (api.NotificaFalhaDesconhecida(falhasDesconhecidas[0]))
                        {
                            enviado = true;
                            falhasDesconhecidas.Remove(falhasDesconhecidas[0]);
                            unit.CommitChanges();
                        }
                        else
                        {
                            erro = true;
                            break;
                        }
                    }

                    if (erro)
                    {
                        proximaNotificacao = DateProvider.Now.AddMinutes(1);
                        return false;
                    }

                    var usoAjustes = new XPCollection<UsoAjuste>(unit) { DeleteObjectOnRemove = true };
                    usoAjustes.Load();

                    while (usoAjustes.Count > 0)
                    {
                        if (api.NotificaUsoAjuste(usoAjustes[0]))
                        {
                            enviado = true;
                            usoAjustes.Remove(usoAjustes[0]);
                            unit.CommitChanges();
                        }
                        else
                        {
                            erro = true;
                            break;
                        }
                    }

                    if (erro)
                    {
                        proximaNotificacao = DateProvider.Now.AddMinutes(1);
                        return false;
                    }

                    // enviado tells whether any record of any kind was accepted in this run; only
                    // then is the next attempt pushed to 10 minutes.
                    proximaNotificacao = DateProvider.Now.AddMinutes(enviado ? 10 : 1);
                }
            }
            catch
            {
            }
            return true;
        }

        #endregion

        #region Events

        /// <summary>
        /// async void event handler. Work that needs ordering is awaited before AsyncRelease in the
        /// finally block. The statistics upload and the release check are started without awaiting
        /// and keep running after the lock is released.
        /// </summary>
        private async void View_Appearing(object sender, EventArgs e)
        {
            if (!AsyncLock())
            {
                return;
            }
            try
            {
                // Not awaited: the upload runs on its own task while the rest of Appearing
                // continues.
                AtualizarEstatisticasAsync();

                SettingsService settings = Aplicativo.GetService<SettingsService>();

                ExibirOsciloscopio = settings.App == TipoApp.Scanner3 && (settings.OsciloscopioLiberado || Aplicativo.ModoSimulador);

                if (!Aplicativo.DebugMode)
                {
                    if (!mostrouMensagemAtualizacao)
                    {
                        // When NaoConectar is set, the firmware check is skipped and
                        // mostrouMensagemAtualizacao stays false, so the check is tried again on
                        // the next Appearing.
                        if (!Aplicativo.GetService<BluetoothService>().NaoConectar)
                        {
                            mostrouMensagemAtualizacao = await Aplicativo.GetPresenter<AtualizacaoFirmwarePresenter>().VerificaRequerAtualizacao();
                        }
                    }

                    if (!liberacaoVerificada)
                    {
                        // VerificaLiberacao is async void, so this call returns at its first await
                        // and its retries go on in the background.
                        VerificaLiberacao();
                    }

                    if (!atualizacaoVerificada)
                    {
                        await VerificaAtualizacao();
                    }
                }
                else
                {
                    await VerificaAtualizacaoDebug();
                }
            }
            finally
            {
                AsyncRelease();
            }
        }

        private async Task VerificaAtualizacaoDebug()
        {
        }

        private async Task VerificaAtualizacao()
        {
	        // Runs the synchronous check on a worker task, so the blocking .Result inside
	        // VerificaAtualizacoes does not hold the caller's thread.
	        await Task.Factory.StartNew(VerificaAtualizacoes);
        }

        /// <summary>
        /// Pergunta ao atualizador se há versão nova; só uma resposta sem erro encerra as
        /// verificações, e o aviso aparece no menu e na barra de status.
        /// </summary>
        private void VerificaAtualizacoes()
        {
            var status = Aplicativo.GetService<IAtualizadorService>().VerificaAtualizacao(false).Result;
            atualizacaoVerificada = status != StatusAtualizacao.ErroVerificacao;
            AvisoAtualizacao = status == StatusAtualizacao.AtualizacaoDisponivel;
            Aplicativo.GetPresenter<BarraDeStatusPresenter>().AvisoAtualizacao = AvisoAtualizacao;
        }

        /// <summary>
        /// Returns true without any dialog for apps other than Scanner3, or when the license was
        /// already accepted. Otherwise it shows the license dialog. Declining returns false, and
        /// the calling command stops. Accepting is saved in settings, so the dialog is not shown
        /// again.
        /// </summary>
        private async Task<bool> VerificaLicencaAceita()
        {
	        SettingsService settings = Aplicativo.GetService<SettingsService>();
	        if (settings.App == TipoApp.Scanner3 && !settings.LicencaAceita)
	        {
				DialogoLicencaPresenter dialogo = Aplicativo.GetPresenter<DialogoLicencaPresenter>();

				bool result = await dialogo.Show();

		        if (!result)
		        {
			        return false;
		        }
				settings.LicencaAceita = true;
			}

			return true;
        }
        
        #endregion

        #region Commands

        private async Task OnTestar()
        {
            if (!await VerificaLicencaAceita())
            {
                return;
            }

            // Debug shortcut: opens the connect screen directly with the debug model and its first
            // system, skipping manufacturer selection. Show is not awaited.
            if (Aplicativo.DebugMode && DebugOptions.AbrirConectar)
            {
                using (UnitOfWork unit = new UnitOfWork(Aplicativo.Database.GlobalDataLayer))
                {
                    var modelo = Aplicativo.GetPresenter<SelecionarMontadoraPresenter>().ModeloDebug;
                    Aplicativo.GetPresenter<ConectarPresenter>().
                        Show(modelo, modelo.Sistemas[0], true);
                }
            }
            else
            {
                await Aplicativo.GetPresenter<SelecionarMontadoraPresenter>().Show();
            }
        }

        /// <summary>
        /// Checks run in this order: license, then the firmware check, which ends the command when
        /// an update is required, then the Bluetooth mode. A mode other than Normal only shows a
        /// message.
        /// </summary>
        private async Task OnOsciloscopio()
        {
            if (!await VerificaLicencaAceita())
            {
                return;
            }

            BluetoothService bt = Aplicativo.GetService<BluetoothService>();

            if (await Aplicativo.GetPresenter<AtualizacaoFirmwarePresenter>().VerificaRequerAtualizacao())
            {
                return;
            }

            var strings = Aplicativo.GetService<IStringsService>();

            if (bt.ModoOperacao != ModoOperacao.Normal)
            {
                await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("menu_mensagemOsciloscopioNaoConectado"));
                return;
            }

            await Aplicativo.GetPresenter<OscFuncoesDedicadasPresenter>().Show();
        }

        private async Task OnLiberacao()
        {
            if (!await VerificaLicencaAceita())
            {
                return;
            }

            await Aplicativo.GetPresenter<AtualizacaoLiberacao.MenuAtualizacaoLiberacaoPresenter>().Show();
        }

        private async Task OnCentralCliente()
        {
            if (!await VerificaLicencaAceita())
            {
                return;
            }

            await Aplicativo.GetPresenter<CentralDoClientePresenter>().Show();
        }

        private async Task OnConfiguracao()
        {
            if (!await VerificaLicencaAceita())
            {
                return;
            }

            await Aplicativo.GetPresenter<MenuConfiguracoesPresenter>().Show();
        }

        /// <summary>
        /// Desligar is async void, so the returned task completes before the confirmation dialog is
        /// answered.
        /// </summary>
        private Task OnSair()
        {
            Desligar();
            return Task.CompletedTask;
        }

        #endregion

        #region Liberação

        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger(typeof(MenuPrincipalPresenter).FullName);
        /// <summary>
        /// Runs only for Scanner3 with the license accepted, and marks the check done before any
        /// request. It makes up to nine attempts; a failed or throwing attempt waits tentativas
        /// minutes before the next try, that is 1, 2, … 9 minutes. A successful call ends the loop.
        /// </summary>
        private async void VerificaLiberacao()
        {
            SettingsService settings = Aplicativo.GetService<SettingsService>();
			if(settings.App != TipoApp.Scanner3)
				return;

			if (!settings.LicencaAceita)
                return;

            logger.Debug("Verificando liberação online");
            liberacaoVerificada = true;

            int tentativas = 1;
            WebApiService api = Aplicativo.GetService<WebApiService>();
            while (tentativas < 10)
            {
                try
                {
                    // Empty result holders that LiberacaoAsync fills; their Value is read only
                    // after it reports success.
                    var codigo = new Result<List<CodigoLiberacao>>();
                    Result<string> labelAcesso = new Result<string>();
                    var acessoDados = new Result<bool>();
                    var informacao = new Result<string>();
                    var funcionalidades = new Result<string>();

                    if (await api.LiberacaoAsync(codigo, labelAcesso, acessoDados, informacao, funcionalidades))
                    {
                        // Auto-authentication is allowed when the features text contains
                        // "autoauth" anywhere.
                        settings.PermitirAutoAuth = funcionalidades.Value.Contains("autoauth");
                        List<CodigoLiberacao> ultimosCodigos = settings.UltimosCodigos ?? new List<CodigoLiberacao>();

                        // A code counts as new when its CodigoFormatado is not among the stored
                        // codes. Example: stored {A, B}, received {B, C}, so C is new and the
                        // stored list becomes {B, C}. Received {A} alone leaves the stored list
                        // and the flag unchanged.
                        if (codigo.Value.Where(c => !ultimosCodigos.Any(cod => cod.CodigoFormatado==c.CodigoFormatado)).Any())
                        {
                            logger.Info("Um novo código de liberação está disponível.");
                            settings.UltimosCodigos = codigo.Value;
                            settings.CodigoDisponivel = true;
                        }
                        break;
                    }
                }
                catch(Exception e)
                {
                    logger.Warn(e, "Ocorreu um erro ao verificar a liberação.");
                }
                await Task.Delay((tentativas++) * 1000 * 60);
            }
        }
        #endregion

        /// <summary>
        /// After a Yes answer, the wait dialog stays open while Bluetooth stops, and the device is
        /// powered off only after StopAsync finishes and the dialog closes. Any other answer does
        /// nothing. The lock is released in finally on both paths.
        /// </summary>
        private async void Desligar()
        {
            if (!AsyncLock())
            {
	            return;
            }
            try
            {
                var strings = Aplicativo.GetService<IStringsService>();
                var resposta = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("desligar_confirmar"));
                if (resposta == RespostaDialogoConfirmacao.Sim)
                {
                    var bt = Aplicativo.GetService<BluetoothService>();

                    var dialogo = Aplicativo.GetPresenter<DialogoAguardePresenter>();

                    await dialogo.Show();

                    await bt.StopAsync();

                    await dialogo.Close();

                    var dispositivo = Aplicativo.GetService<IDispositivoService>();

                    dispositivo.Desligar();
                }
            }
            finally
            {
                AsyncRelease();
            }
        }

        /// <summary>
        /// Debug-only: lets a firmware file be picked and handed to the firmware screen in place of
        /// the normal image.
        /// </summary>
        private async Task OnAtualizarFirmware()
        {
            if (!Aplicativo.DebugMode)
	            return;

            if (!AsyncLock())
            {
	            return;
            }

            try
            {
	            var file = await CrossFilePicker.Current.PickFile();
	            // Cancelling the picker returns null; the finally block still releases the lock.
	            if (file == null)
		            return;

	            var stream = file.GetStream();

	            var presenter = Aplicativo.GetPresenter<AtualizacaoFirmwarePresenter>();
	            // The stream from the chosen file is handed to the presenter as FirmwareOverride
	            // before Show, which is not awaited.
	            presenter.FirmwareOverride = stream;
	            presenter.Show();
            }
            finally
            {
	            AsyncRelease();
            }
        }
    }
}
