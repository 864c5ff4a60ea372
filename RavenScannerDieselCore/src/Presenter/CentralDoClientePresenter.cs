/*
 * Shows the customer area: after an access-token login it loads enablements, invoices and
 * registration data, and exposes a Status that tells the view whether to show data, a wait state
 * or one of two errors. Every command except Voltar and Sincronizar ends by calling
 * OnTentarNovamente again, so the screen reloads after each action or failure. OnBoleto downloads
 * an invoice document into the reports folder and shares it. OnLiberarTemporario checks the
 * Bluetooth module, firmware and user confirmation before it requests a temporary release and
 * synchronizes.
 */
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class CentralDoClientePresenter : BaseXFPresenter<ICentralDoClienteView>
    {
        #region Construtor
        public CentralDoClientePresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            // Start in the data state; Show switches to Aguarde at once through OnTentarNovamente.
            Status = CentralDoClientStatus.ExibirDados;

            VoltarCommand = new AsyncDelegateCommand(OnVoltar);
            TentarNovamenteCommand = new AsyncDelegateCommand(OnTentarNovamente);
            SincronizarCommand = new AsyncDelegateCommand(OnSincronizar);
            BoletoCommand = new AsyncDelegateCommand<Guid>(OnBoleto);
            LiberarTemporarioCommand = new AsyncDelegateCommand(OnLiberarTemporario);
        }
        #endregion

        #region Propriedades
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger(typeof(CentralDoClientePresenter).FullName);

        private AsyncDelegateCommand _VoltarCommand;
        public AsyncDelegateCommand VoltarCommand
        {
            get { return _VoltarCommand; }
            set { ChangeProperty(ref _VoltarCommand, value); }
        }

        private AsyncDelegateCommand _TentarNovamenteCommand;
        public AsyncDelegateCommand TentarNovamenteCommand
        {
            get { return _TentarNovamenteCommand; }
            set { ChangeProperty(ref _TentarNovamenteCommand, value); }
        }

        private AsyncDelegateCommand _SincronizarCommand;
        public AsyncDelegateCommand SincronizarCommand
        {
            get { return _SincronizarCommand; }
            set { ChangeProperty(ref _SincronizarCommand, value); }
        }

        private AsyncDelegateCommand<Guid> _BoletoCommand;
        public AsyncDelegateCommand<Guid> BoletoCommand
        {
            get { return _BoletoCommand; }
            set { ChangeProperty(ref _BoletoCommand, value); }
        }

        private AsyncDelegateCommand _LiberarTemporarioCommand;
        public AsyncDelegateCommand LiberarTemporarioCommand
        {
            get { return _LiberarTemporarioCommand; }
            set { ChangeProperty(ref _LiberarTemporarioCommand, value); }
        }

        private CentralDoClientStatus _Status;
        public CentralDoClientStatus Status
        {
            get { return _Status; }
            set { ChangeProperty(ref _Status, value); }
        }

        private ObservableCollection<Model.CentralDoCliente.Habilitacao> _Habilitacoes;
        public ObservableCollection<Model.CentralDoCliente.Habilitacao> Habilitacoes
        {
            get { return _Habilitacoes; }
            set { ChangeProperty(ref _Habilitacoes, value); }
        }

        private ObservableCollection<Model.CentralDoCliente.Fatura> _Faturas;
        public ObservableCollection<Model.CentralDoCliente.Fatura> Faturas
        {
            get { return _Faturas; }
            set { ChangeProperty(ref _Faturas, value); }
        }

        private Model.CentralDoCliente.DadosCadastro _DadosCadastro;
        public Model.CentralDoCliente.DadosCadastro DadosCadastro
        {
            get { return _DadosCadastro; }
            set { ChangeProperty(ref _DadosCadastro, value); }
        }
        #endregion

        #region Show
        public Task Show()
        {
            // Not awaited: the load runs synchronously up to its first await, setting Status to
            // Aguarde, then ShowView runs while the load continues.
            OnTentarNovamente();
            return ShowView();
        }
        #endregion

        #region Eventos
        private Task OnVoltar()
        {
            return Aplicativo.GetPresenter<Presenter.MenuPrincipalPresenter>().Show();
        }

        private async Task OnTentarNovamente()
        {
            logger.Trace("Entrando em OnTentarNovamente");
            logger.Debug("Thread: {0}", System.Threading.Thread.CurrentThread.ManagedThreadId);
            Status = CentralDoClientStatus.Aguarde;

            // Keeps the wait state for at least one second before any network call.
            await Task.Delay(1000);
            logger.Debug("Thread: {0}", System.Threading.Thread.CurrentThread.ManagedThreadId);
            ApiCentralClienteService api = Aplicativo.GetService<ApiCentralClienteService>();
            // A single cookie container is passed to Login and to every later API call, so the
            // session from the login is reused for the data requests.
            CookieContainer cookies = new CookieContainer();

            SettingsService settingsService = Aplicativo.GetService<SettingsService>();
            string tokenAcesso = settingsService.TokenAcesso;
            // Only whether the token exists is logged, never its value.
            logger.Debug("Token: {0}", tokenAcesso == null ? "null" : "***");
            // Without a stored token, no network call is made and the sync error is shown.
            if (tokenAcesso == null)
            {
                Status = CentralDoClientStatus.ErroSincronizacao;
                return;
            }

            // Tri-state result: null maps to ErroInternet and false maps to ErroSincronizacao;
            // only true continues.
            bool? loginOk = await api.Login(settingsService.SerialScanner, tokenAcesso, cookies);
            logger.Debug("Thread: {0}", System.Threading.Thread.CurrentThread.ManagedThreadId);
            if (loginOk == null)
            {
                Status = CentralDoClientStatus.ErroInternet;
                return;
            }
            else if (loginOk == false)
            {
                Status = CentralDoClientStatus.ErroSincronizacao;
                return;
            }

            // The three requests run one after another, and the properties are assigned only after
            // all three return.
            ObservableCollection<Model.CentralDoCliente.Habilitacao> habilitacoes = await api.Habilitacoes(cookies);
            ObservableCollection <Model.CentralDoCliente.Fatura> faturas = await api.ListarFaturas(cookies);
            Model.CentralDoCliente.DadosCadastro dadosCadastro = await api.DadosCadastro(cookies);
            logger.Debug("Thread: {0}", System.Threading.Thread.CurrentThread.ManagedThreadId);

            Habilitacoes = habilitacoes;
            Faturas = faturas;
            DadosCadastro = dadosCadastro;

            Status = CentralDoClientStatus.ExibirDados;

            // Usage is recorded only after a successful load.
            Aplicativo.GetService<EstatisticasService>().RegistraUsoSistema("CENTRAL_CLIENTE", DateProvider.Now, 0);
            logger.Trace("Saindo de OnTentarNovamente");
        }

        private Task OnSincronizar()
        {
            return Aplicativo.GetPresenter<Presenter.AtualizacaoLiberacao.SincronizacaoScannerPresenter>().Show();
        }

        private async Task OnBoleto(Guid OidFatura)
        {
            SettingsService settings = Aplicativo.GetService<SettingsService>();
            IStringsService strings = Aplicativo.GetService<IStringsService>();

            Aplicativo.GetService<EstatisticasService>().RegistraUsoSistema("CENTRAL_CLIENTE_BOLETO", DateProvider.Now, 0);
            Status = CentralDoClientStatus.Aguarde;
            try
            {
                // This download uses its own new cookie container rather than the API login
                // session, and sends the custom request header.
                WebClient client = new WebClientEx(new CookieContainer());
                client.Headers.Add("X-Request-With", "Scanner3App");
                // URL built from the base URL, scanner serial and invoice id, e.g.
                // {UrlBase}/cliente/boleto/{serial}/{oid}.
                byte[] data = await client.DownloadDataTaskAsync($"{settings.UrlBase}/cliente/boleto/{settings.SerialScanner}/{OidFatura}");
                // An empty body means no document was returned; a status header of "2" adds an
                // error dialog, and both paths reload the screen.
                if (data.Length == 0)
                {
                    if (client.ResponseHeaders["X-Status-Boleto"] == "2")
                    {
                        await Aplicativo.GetPresenter<Presenter.DialogoConfirmarPresenter>().ShowOk(strings.GetString("centralcliente_erro_boleto"));
                    }
                    await OnTentarNovamente();
                    return;
                }

                // GetFileName keeps only the last path segment of the server-given name, e.g.
                // a/b/boleto.pdf becomes boleto.pdf, so the file stays inside the reports folder.
                string nome = System.IO.Path.GetFileName(client.ResponseHeaders["X-Filename"]);
                // These names would resolve to the folder itself or its parent; the exception is
                // caught below like any other failure.
                if (nome == "." || nome == "..")
                    throw new System.IO.IOException($"Nome de arquivo inválido: {nome}");

                IDispositivoService dispositivo = Aplicativo.GetService<IDispositivoService>();
                IAssetsService assets = Aplicativo.GetService<IAssetsService>();

                string outputFilePath = System.IO.Path.Combine(assets.RelatoriosPath, nome);

                // The reports folder is created on first use so WriteAllBytes does not fail.
                if (!System.IO.Directory.Exists(assets.RelatoriosPath))
                    System.IO.Directory.CreateDirectory(assets.RelatoriosPath);

                System.IO.File.WriteAllBytes(outputFilePath, data);
                // Status returns to ExibirDados only after the file is written and the share is
                // requested.
                dispositivo.CompartilharArquivo(outputFilePath, "Boleto Scanner 3", true);
                Status = CentralDoClientStatus.ExibirDados;
            }
            catch
            {
                // Any failure, including the invalid-name exception, shows the internet error
                // message and reloads the data.
                await Aplicativo.GetPresenter<Presenter.DialogoConfirmarPresenter>().ShowOk(strings.GetString("centralcliente_erro_internet"));
                await OnTentarNovamente();
            }
        }

        private async Task OnLiberarTemporario()
        {
            SettingsService settings = Aplicativo.GetService<SettingsService>();
            IStringsService strings = Aplicativo.GetService<IStringsService>();

            // Verifica se existe ECU conectada
            BluetoothService btService = Aplicativo.GetService<BluetoothService>();
            // Checked first, so nothing is sent to the server when the module is off.
            if (!btService.ModoNormalOuBootloader)
            {
                await Aplicativo.GetPresenter<Presenter.DialogoConfirmarPresenter>().ShowOk(
                    strings.GetString("centralcliente_moduloDesligado"));
                return;
            }

            // Verifica atualização de firmware
            bool atualizando = await Aplicativo.GetPresenter<Presenter.AtualizacaoFirmwarePresenter>().VerificaRequerAtualizacao();
            if (atualizando)
                return;

            RespostaDialogoConfirmacao resposta = await Aplicativo.GetPresenter<Presenter.DialogoConfirmarPresenter>().ShowYesNo(
                    strings.GetString("centralcliente_liberacaotemporaria_confirmar"));
            // Only an explicit Nao cancels; any other answer continues.
            if (resposta == RespostaDialogoConfirmacao.Nao)
                return;
            
            // Usage is recorded only after confirmation, before any network work.
            Aplicativo.GetService<EstatisticasService>().RegistraUsoSistema("CENTRAL_CLIENTE_TEMPORARIO", DateProvider.Now, 0);
            Status = CentralDoClientStatus.Aguarde;
            try
            {
                ApiCentralClienteService api = Aplicativo.GetService<ApiCentralClienteService>();
                CookieContainer cookies = new CookieContainer();

                string tokenAcesso = settings.TokenAcesso;
                // Both a null and a false login result land here; OnTentarNovamente then repeats
                // the login and shows the matching error state.
                if (await api.Login(settings.SerialScanner, tokenAcesso, cookies) != true)
                {
                    await OnTentarNovamente();
                    return;
                }

                await api.LiberarTemporario(cookies);

                Presenter.AtualizacaoLiberacao.SincronizacaoScannerPresenter syncPresenter = Aplicativo.GetPresenter<Presenter.AtualizacaoLiberacao.SincronizacaoScannerPresenter>();
                // After the server grants the release, a sync is run before the reload, so the
                // release data is pulled before the screen refreshes.
                await syncPresenter.EfetuarSincronizacaoLiberacaoAsync();

                await OnTentarNovamente();
            }
            catch
            {
                // Any exception from login, release or sync shows the internet error and reloads,
                // leaving Status out of Aguarde.
                await Aplicativo.GetPresenter<Presenter.DialogoConfirmarPresenter>().ShowOk(strings.GetString("centralcliente_erro_internet"));
                await OnTentarNovamente();
            }

        }
        #endregion

    }
}
