/*
 * Presenter for the tests menu shown while a vehicle system is connected over Bluetooth. Show
 * stores the session state, copies the supported-function flags into a bindable Funcoes object,
 * registers a firmware URC handler and a Bluetooth mode-change handler, and then displays the
 * view. Choosing a menu entry opens the matching sub-presenter. View_BeforeShowSubView tracks
 * which sub-presenter is current so that disconnection and reconnection can be forwarded to it. A
 * lost connection, reported by either handler, goes through NotificaDesconectado into a reconnect
 * loop. The back command and a give-up in the reconnect dialog both remove the two handlers that
 * Show added.
 */
using Raven.ScannerDiesel.Core.Presenter.Configuracoes;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado;
using Raven.ScannerDiesel.Core.Presenter.Testes.Leituras;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF.Testes;
using Raven.ScannerDiesel.DebugMode;
using Raven.ScannerDiesel.Dados;
using System;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Presenter.Testes
{
    /// <summary>
    /// Assumes a connection already exists when Show is called; the flag fechando separates a
    /// user-initiated close from a real loss of connection.
    /// </summary>
    public class MenuTestesPresenter : BaseXFPresenter<IMenuTestesView>
    {

        /// <summary>
        /// Used here only to log the argument of a disconnection URC.
        /// </summary>
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger(typeof(MenuTestesPresenter).FullName);

        /// <summary>
        /// The view subscription and both commands are set up once per presenter instance. The
        /// Funcoes instance is created here and kept, and Show only rewrites its flags, so view
        /// bindings keep pointing at the same object.
        /// </summary>
        public MenuTestesPresenter(Aplicativo Aplicativo)
            : base(Aplicativo)
        {
            View.BeforeShowSubView += View_BeforeShowSubView;
            FuncoesSuportadas = new Funcoes();
            FuncaoSelecionadaCommand = new AsyncDelegateCommand<FuncaoMenuTestes>(OnFuncaoSelecionada);
            VoltarCommand = new AsyncDelegateCommand(OnVoltar);
        }

        #region métodos internos

        /// <summary>
        /// Runs before the application swaps the sub-view. The presenter of the outgoing view gets
        /// NotifyClose if it implements INotifyClose. currentPresenter becomes the presenter of the
        /// incoming view, or null when the new view is null.
        /// </summary>
        private void View_BeforeShowSubView(object sender, BeforeShowSubViewEventArgs e)
        {
            // deixa de notificar a tela atual
            if (e.ViewAtual != null)
            {
                // Presenters are resolved by the runtime type of the view, not by instance.
                BasePresenter presenter = Aplicativo.GetPresenterByView<BasePresenter>(e.ViewAtual.GetType());
                if (presenter is INotifyClose)
                    ((INotifyClose)presenter).NotifyClose();
            }

            currentPresenter = e.NovaView == null ? null : Aplicativo.GetPresenterByView<BasePresenter>(e.NovaView.GetType());
        }

        #region ShowView

        /// <summary>
        /// Resets all per-session state before showing. conexoes starts at 1 to count this first
        /// connection, and a new Stopwatch starts timing it, so a previous session's time is never
        /// carried over.
        /// </summary>
        public Task Show(FuncoesSuportadas FuncoesSuportadas, Modelo Modelo, Sistema Sistema, SistemaDebug SistemaDebug, Guid SessaoUso, bool PossuiFreezeFrame)
        {
            fechando = false;
            sessaoUso = SessaoUso;
            duracao = new Stopwatch();
            duracao.Start();
            conexoes = 1;
            desconectado = false;
            possuiFreezeFrame = PossuiFreezeFrame;

            // atualiza as funções suportadas
            this.FuncoesSuportadas.Leitura = FuncoesSuportadas.HasFlag(Raven.ScannerDiesel.Core.Services.Bluetooth.FuncoesSuportadas.Leitura);
            this.FuncoesSuportadas.CodigoECU = FuncoesSuportadas.HasFlag(Raven.ScannerDiesel.Core.Services.Bluetooth.FuncoesSuportadas.CodigoECU);
            this.FuncoesSuportadas.Atuador = FuncoesSuportadas.HasFlag(Raven.ScannerDiesel.Core.Services.Bluetooth.FuncoesSuportadas.Atuador);
            this.FuncoesSuportadas.Avancado = FuncoesSuportadas.HasFlag(Raven.ScannerDiesel.Core.Services.Bluetooth.FuncoesSuportadas.Avancado);
            this.FuncoesSuportadas.Falha = FuncoesSuportadas.HasFlag(Raven.ScannerDiesel.Core.Services.Bluetooth.FuncoesSuportadas.Falha);
            // o relatório também fica habilitado caso haja diagnose
            this.FuncoesSuportadas.Relatorio = FuncoesSuportadas.HasFlag(Raven.ScannerDiesel.Core.Services.Bluetooth.FuncoesSuportadas.Falha);

            modelo = Modelo;
            sistema = Sistema;
            sistemaDebug = SistemaDebug;
            // The raw flags are kept as well, because OnFuncaoSelecionada later passes the
            // CodigoECU flag to the report screen.
            funcoesSuportadas = FuncoesSuportadas;
            // Clears any highlight left over from the previous session.
            Destacar = FuncaoMenuTestes.Nenhum; // reseta o destaque

            // Without debug mode, or when SistemaDebug is null, Sistema and its TipoSistema must
            // be non-null; the title is then built as the type name, " - ", and the system name.
            if (Aplicativo.DebugMode && SistemaDebug != null)
            {
                Titulo = SistemaDebug.Nome;
            }
            else
            {
                Titulo = Sistema.TipoSistema.Nome + " - " + Sistema.Nome;
            }

            BluetoothService bluetoothService = Aplicativo.GetService<BluetoothService>();
            // This subscription and the mode-change subscription below are undone only in
            // FecharAsync and on the give-up path of ReconectarAsync.
            bluetoothService.AddHandler(ComandosBluetooth.URC, OnURCDesconectou);

            Aplicativo.GetService<BluetoothEventsService>().ModoOperacaoChanged += BluetoothEvents_ModoOperacaoChanged;

            // avisa o usuário caso o firewall esteja bloqueado
            if (bluetoothService.Protocolo.PossuiFirewall && !bluetoothService.Protocolo.FirewallDesbloqueado)
            {
                IStringsService stringsService = Aplicativo.GetService<IStringsService>();
                // ShowOk is not awaited, so the menu view is shown while the warning dialog is
                // still open.
                Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(stringsService.GetString("menuTestes_firewallBloqueado"));
            }

            return ShowView();
        }

        /// <summary>
        /// Ignored while closing, because FecharAsync calls DesconectarAsync itself, and a mode
        /// change caused by that call must not start a reconnect.
        /// </summary>
        private void BluetoothEvents_ModoOperacaoChanged(object sender, EventArgs e)
        {
            // marca que o usuário fechou manualmente, por isso não reconectar
            if (fechando)
                return;

            // detecta desconexão pelo serviço do Bluetooth
            BluetoothService bt = Aplicativo.GetService<BluetoothService>();
            // Only the Desconectado mode counts as a loss of connection; every other mode change
            // is ignored.
            if (bt.ModoOperacao == ModoOperacao.Desconectado)
            {
                NotificaDesconectado();
            }
        }

        #endregion

        #region BackAvancado

        /// <summary>
        /// Shows this menu again and then reopens the advanced screen with the system, model and
        /// session stored by Show.
        /// </summary>
        public async Task ShowBackAvancado()
        {
            // mostra o presenter atual
            await base.ShowView();

            AvancadoPresenter avancado = Aplicativo.GetPresenter<AvancadoPresenter>();
            await avancado.Show(sistema, modelo, sessaoUso);
        }

        #endregion

        #region OnFuncaoSelecionada

        /// <summary>
        /// Destacar is set before navigating so the view marks the chosen entry. A value that no
        /// case handles, such as Nenhum, only changes the highlight.
        /// </summary>
        private async Task OnFuncaoSelecionada(FuncaoMenuTestes funcao)
        {
            Destacar = funcao;
            switch (funcao)
            {
                case FuncaoMenuTestes.Leitura:
                    // LEITURAS PARAMETROS
                    LeiturasPresenter leituras = Aplicativo.GetPresenter<LeiturasPresenter>();
                    await leituras.Show(sistema);
                    break;

                case FuncaoMenuTestes.Falha:
                    // FALHAS
                    FalhasPresenter falhas = Aplicativo.GetPresenter<FalhasPresenter>();
                    // Passes on the freeze-frame flag that was received in Show.
                    await falhas.Show(sistema, modelo, sessaoUso, this.possuiFreezeFrame);
                    break;

                case FuncaoMenuTestes.CodigoECU:
                    // CODIGO
                    CodigoECUPresenter codigoECU = Aplicativo.GetPresenter<CodigoECUPresenter>();
                    await codigoECU.Show(sistema);
                    break;

                case FuncaoMenuTestes.Atuador:
                    // ATUADORES
                    AtuadoresPresenter atuador = Aplicativo.GetPresenter<AtuadoresPresenter>();
                    await atuador.Show(sistema);
                    break;

                case FuncaoMenuTestes.Avancado:
                    // AVANÇADO
                    AvancadoPresenter avancado = Aplicativo.GetPresenter<AvancadoPresenter>();
                    await avancado.Show(sistema, modelo, sessaoUso);
                    break;

                case FuncaoMenuTestes.Relatorio:
                    // RELATORIO
                    RelatorioFalhasPresenter relatorio = Aplicativo.GetPresenter<RelatorioFalhasPresenter>();
                    // The report receives whether the CodigoECU function is supported, taken from
                    // the raw flags rather than from the bindable Funcoes object.
                    await relatorio.Show(funcoesSuportadas.HasFlag(global::Raven.ScannerDiesel.Core.Services.Bluetooth.FuncoesSuportadas.CodigoECU), sistema, modelo);
                    break;
            }
        }

        #endregion

        #region OnVoltar

        private Task OnVoltar()
        {
            return FecharAsync();
        }

        /// <summary>
        /// fechando is set first so that disconnection events raised by DesconectarAsync are
        /// ignored. The wait dialog covers the whole sequence: hide the sub-view, disconnect,
        /// navigate, remove handlers. The branches are tested in order: simulated Bluetooth in
        /// debug mode, then simulator mode, then debug mode, then normal use.
        /// </summary>
        private async Task FecharAsync()
        {
            fechando = true;
            DialogoAguardePresenter dlgAguarde = Aplicativo.GetPresenter<DialogoAguardePresenter>();
            await dlgAguarde.Show();

            await Aplicativo.ShowSubView(null, View);

            BluetoothService bt = Aplicativo.GetService<BluetoothService>();
            await bt.Protocolo.DesconectarAsync();

            if (Aplicativo.DebugMode && Core.DebugMode.DebugOptions.SimularBluetooth)
            {
                // ok, envia o usuário para o menu de montadoras novamente (simulando a desconexão) 
                SelecionarMontadoraPresenter montadora = Aplicativo.GetPresenter<SelecionarMontadoraPresenter>();
                await montadora.Show();
            }
            else if (Aplicativo.ModoSimulador)
            {
                // retorna para o menu de configuração do ELM
                SettingsService settingsService = Aplicativo.GetService<SettingsService>();
                // A SerialScanner of 0 leads to the first-access screen with the status bar
                // hidden; any other value leads to the settings menu.
                if (settingsService.SerialScanner == 0)
                {
                    // show primeiro acesso 
                    Aplicativo.MainView.ExibirBarraDeStatus = false;
                    PrimeiroAcessoPresenter primeiro = Aplicativo.GetPresenter<PrimeiroAcessoPresenter>();
                    await primeiro.Show();
                }
                else
                {
                    MenuConfiguracoesPresenter configMenu = Aplicativo.GetPresenter<MenuConfiguracoesPresenter>();
                    await configMenu.Show();
                }

                // The simulator is finalized only after navigation has completed.
                await Aplicativo.FinalizarModoSimulador();
            }
            else if (Aplicativo.DebugMode)
            {
                MenuPrincipalPresenter principal = Aplicativo.GetPresenter<MenuPrincipalPresenter>();
                await principal.Show();
            }
            else
            {
                // envia estatísticas de duração da sessão de uso
                if (!FirmwareVersion.HardwareLegado)
                {
                    EstatisticasService estatisticas = Aplicativo.GetService<global::Raven.ScannerDiesel.Core.Services.EstatisticasService>();
                    // Skipped on legacy hardware. duracao is paused while disconnected, so it
                    // records connected time only. For example, one initial connection followed by
                    // two reconnections records conexoes as 3.
                    estatisticas.RegistraTempo(sessaoUso, duracao.Elapsed, conexoes);

                    // desativa o modo rápido
                    await bt.Protocolo.ArquivoInterromper();
                }

                SelecionarMontadoraPresenter montadora = Aplicativo.GetPresenter<SelecionarMontadoraPresenter>();
                await montadora.Show();
            }

            BluetoothService bluetoothService = Aplicativo.GetService<BluetoothService>();
            bluetoothService.RemoveHandler(ComandosBluetooth.URC, OnURCDesconectou);

            Aplicativo.GetService<BluetoothEventsService>().ModoOperacaoChanged -= BluetoothEvents_ModoOperacaoChanged;

            await dlgAguarde.Close();
        }


        #endregion

        // detecta evento de desconexão pelo firmware
        private void OnURCDesconectou(global::Raven.ScannerDiesel.Core.Services.ComandosBluetooth Comando, string ComandoStr, string Argumentos, Java.Nio.ByteBuffer Dados)
        {
            // atenção: apesar de a URC chamar se BtDesconectou, foi necessário incluir a string Desconectou (sem o BT)
            // para tratar o retorno do Simulador ELM (usado pela equipe de desenvolvimento)
            if (Argumentos != "BtDesconectou" && Argumentos != "Desconectou")
            {
                return; // não implementado
            }

            // Only the two disconnection arguments reach this point; every other URC has already
            // returned.
            logger.Debug("Conexão perdida ({0})", Argumentos);

            // marca que o usuário fechou manualmente, por isso não reconectar
            if (fechando)
                return;

            NotificaDesconectado();

        }

        #region NotificaDesconectado

        /// <summary>
        /// Both the URC handler and the mode-change handler can report the same outage. The
        /// desconectado guard lets only the first report notify the current presenter and start a
        /// reconnect, until Reconectado clears the flag. The stopwatch is stopped on every report,
        /// and stopping one that is already stopped has no effect.
        /// </summary>
        private void NotificaDesconectado()
        {
            duracao.Stop();

            if (!desconectado)
            {
                desconectado = true;

                // The current presenter is notified and the reconnect loop is started on the UI
                // thread. ReconectarAsync is async void, so it is not awaited here.
                Aplicativo.RunOnUIThread(() =>
                {
                    if (currentPresenter is INotifyDiconected)
                        ((INotifyDiconected)currentPresenter).NotifyDisconnected();

                    ReconectarAsync();
                });
            }
        }

        #endregion

        #region Reconectado

        /// <summary>
        /// Reverses NotificaDesconectado: it resumes timing, counts one more connection, and clears
        /// desconectado so the next outage is reported. It then tells the current presenter, if
        /// that presenter implements INotifyReconnected.
        /// </summary>
        public void Reconectado()
        {
            duracao.Start();
            conexoes++;
            desconectado = false;

            if (currentPresenter is INotifyReconnected)
                ((INotifyReconnected)currentPresenter).NotifyReconnected();
        }

        #endregion

        #region ReconectarAsync

        /// <summary>
        /// Polls until the reconnect dialog reports that the user gave up. Each pass waits 1 s;
        /// while the mode is not Normal it waits another second, so such passes take 2 s. When the
        /// mode is Normal it tries Protocolo.ReconectarAsync, and a failed attempt just loops
        /// again.
        /// </summary>
        private async void ReconectarAsync()
        {
            Core.Presenter.Testes.DialogoReconectarPresenter dlgReconectar = Aplicativo.GetPresenter<DialogoReconectarPresenter>();
            await dlgReconectar.Show();

            try
            {
                BluetoothService bt = Aplicativo.GetService<Services.BluetoothService>();
                while (!dlgReconectar.UsuarioDesconectou)
                {
                    await Task.Delay(1000);

                    // tenta reconectar
                    if (bt.ModoOperacao != ModoOperacao.Normal)
                    {
                        await Task.Delay(1000);
                        continue;
                    }

                    bool conectou = await bt.Protocolo.ReconectarAsync(sistema);
                    // UsuarioDesconectou is checked again because the user can give up while the
                    // reconnect call is running. In that case the success is ignored, the loop
                    // ends, and the give-up path runs.
                    if (conectou && !dlgReconectar.UsuarioDesconectou)
                    {
                        // reconectou!
                        Reconectado();
                        return;
                    }
                }

                // se chegou aqui, é porque o dialogo de reconexão foi fechado por um botão
                await Aplicativo.ShowSubView(null, View);

                if (Aplicativo.DebugMode)
                {
                    MenuPrincipalPresenter principal = Aplicativo.GetPresenter<MenuPrincipalPresenter>();
                    await principal.Show();
                }
                else
                {
                    // envia estatísticas de duração da sessão de uso
                    if (!FirmwareVersion.HardwareLegado)
                    {
                        EstatisticasService estatisticas = Aplicativo.GetService<global::Raven.ScannerDiesel.Core.Services.EstatisticasService>();
                        estatisticas.RegistraTempo(sessaoUso, duracao.Elapsed, conexoes);
                    }

                    SelecionarMontadoraPresenter montadora = Aplicativo.GetPresenter<SelecionarMontadoraPresenter>();
                    await montadora.Show();
                }

                BluetoothService bluetoothService = Aplicativo.GetService<BluetoothService>();
                bluetoothService.RemoveHandler(ComandosBluetooth.URC, OnURCDesconectou);

                Aplicativo.GetService<BluetoothEventsService>().ModoOperacaoChanged -= BluetoothEvents_ModoOperacaoChanged;
            }
            finally
            {
                // Closes the reconnect dialog whether the method returns after reconnecting,
                // finishes the give-up path, or throws; Close is not awaited.
                dlgReconectar.Close();
            }
        }

        #endregion

        #endregion


        #region propriedades internas
        /// <summary>
        /// The raw flags from the last Show, kept beside the bindable copy in FuncoesSuportadas.
        /// </summary>
        private FuncoesSuportadas funcoesSuportadas;
        private Dados.Modelo modelo;
        private Dados.Sistema sistema;
        private SistemaDebug sistemaDebug;
        private Guid sessaoUso;
        /// <summary>
        /// Measures connected time only: it is stopped in NotificaDesconectado and restarted in
        /// Reconectado.
        /// </summary>
        private Stopwatch duracao;

        /// <summary>
        /// The number of connections in this session, including reconnections; it is sent with the
        /// duration statistics.
        /// </summary>
        private int conexoes = 0;
        /// <summary>
        /// True from the first report of an outage until Reconectado; it stops duplicate reconnect
        /// loops.
        /// </summary>
        private bool desconectado = false;
        /// <summary>
        /// Set to true only in FecharAsync and set back to false by Show; while true, both
        /// disconnection handlers return early.
        /// </summary>
        private bool fechando;
        private bool possuiFreezeFrame = false;
        /// <summary>
        /// The presenter of the sub-view currently shown, kept up to date by
        /// View_BeforeShowSubView; it can be null.
        /// </summary>
        private BasePresenter currentPresenter;

        #endregion

        #region propriedades públicas
        private Funcoes _FuncoesSuportadas;
        /// <summary>
        /// A bindable object that tells the view which menu entries are available.
        /// </summary>
        public Funcoes FuncoesSuportadas
        {
            get { return _FuncoesSuportadas; }
            set { ChangeProperty(ref _FuncoesSuportadas, value); }
        }

        private FuncaoMenuTestes _Destacar;
        /// <summary>
        /// The menu entry highlighted in the view; Show resets it and OnFuncaoSelecionada sets it.
        /// </summary>
        public FuncaoMenuTestes Destacar
        {
            get { return _Destacar; }
            set { ChangeProperty(ref _Destacar, value); }
        }

        private AsyncDelegateCommand<FuncaoMenuTestes> _FuncaoSelecionadaCommand;
        public AsyncDelegateCommand<FuncaoMenuTestes> FuncaoSelecionadaCommand
        {
            get { return _FuncaoSelecionadaCommand; }
            set { ChangeProperty(ref _FuncaoSelecionadaCommand, value); }
        }

        private AsyncDelegateCommand _VoltarCommand;
        public AsyncDelegateCommand VoltarCommand
        {
            get { return _VoltarCommand; }
            set { ChangeProperty(ref _VoltarCommand, value); }
        }

        private string _Titulo;
        public string Titulo
        {
            get { return _Titulo; }
            set { ChangeProperty(ref _Titulo, value); }
        }


        #endregion

        /// <summary>
        /// Holds one bindable boolean per menu entry. Every setter goes through ChangeProperty, so
        /// the view is notified when Show updates the flags of an existing instance.
        /// </summary>
        public class Funcoes : BaseNotifyPropertyChanged
        {
            private bool _Leitura;
            public bool Leitura
            {
                get { return _Leitura; }
                set { ChangeProperty(ref _Leitura, value); }
            }

            private bool _CodigoECU;
            public bool CodigoECU
            {
                get { return _CodigoECU; }
                set { ChangeProperty(ref _CodigoECU, value); }
            }

            private bool _Atuador;
            public bool Atuador
            {
                get { return _Atuador; }
                set { ChangeProperty(ref _Atuador, value); }
            }

            private bool _Avancado;
            public bool Avancado
            {
                get { return _Avancado; }
                set { ChangeProperty(ref _Avancado, value); }
            }

            private bool _Falha;
            public bool Falha
            {
                get { return _Falha; }
                set { ChangeProperty(ref _Falha, value); }
            }

            private bool _Relatorio;
            public bool Relatorio
            {
                get { return _Relatorio; }
                set { ChangeProperty(ref _Relatorio, value); }
            }
        }
    }
}
