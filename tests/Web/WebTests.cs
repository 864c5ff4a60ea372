using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Android.Content;
using AndroidHost;
using DevExpress.Xpo;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Presenter.AtualizacaoLiberacao;
using Raven.ScannerDiesel.Core.Presenter.Configuracoes;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Simulador;
using Raven.ScannerDiesel.Dados.Estatisticas;
using Tests.Kernel;
using Tests.Orm;
using Xunit;
using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Tests.Web
{
    /// <summary>
    /// The jobs that call the web back ends, as the program joins them: the real app on the host stand-in, started
    /// behind the licence gate, with its address settings pointed at stubs/WebServer, run in its own process.
    /// </summary>
    public class WebTests : TesteDeTela
    {
        private readonly string versoes;
        private readonly int porta;
        private readonly StringBuilder saida = new StringBuilder();
        private Process servidor;

        public WebTests() : base("rsd-web-")
        {
            // Each start of the app gets its own host.
            host = null;
            versoes = Directory.CreateDirectory(Path.Combine(dados, "versoes")).FullName;
            var livre = new TcpListener(IPAddress.Loopback, 0);
            livre.Start();
            porta = ((IPEndPoint)livre.LocalEndpoint).Port;
            livre.Stop();
        }

        /// <summary>
        /// The app and the server stopped, before the data folder goes.
        /// </summary>
        public override void Dispose()
        {
            if (host != null) Encerrar();
            if (servidor != null) PararServidor();
            base.Dispose();
        }

        private void IniciarServidor()
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "WebServer.dll"), porta.ToString(), versoes })
                info.ArgumentList.Add(arg);
            servidor = Process.Start(info);
            servidor.OutputDataReceived += (s, e) => { lock (saida) saida.AppendLine(e.Data); };
            servidor.BeginOutputReadLine();
            Assert.True(Esperar(() => Recebido("[web] listening")));
        }

        private void PararServidor()
        {
            servidor.Kill(true);
            servidor.WaitForExit();
            servidor = null;
        }

        private bool Recebido(string texto) { lock (saida) return saida.ToString().Contains(texto); }

        private static bool Esperar(Func<bool> condicao)
        {
            var limite = DateTime.Now.AddSeconds(15);
            while (!condicao() && DateTime.Now < limite)
                System.Threading.Thread.Sleep(50);
            return condicao();
        }

        /// <summary>
        /// Starts the app with a scanner configured and every web address set to the server's port (whether or not
        /// the server runs), and waits for MenuPrincipal.
        /// </summary>
        private void Iniciar()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", dados);
            host = new Host();
            host.Start(createOnly: true);
            SampleDatabase.Create(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "data", "dados.db3"));
            var url = $"http://127.0.0.1:{porta}";
            host.Activity.GetSharedPreferences("RavenScannerDiesel.settings", FileCreationMode.Private).Edit()
                .PutString("UrlBase", url).PutString("UrlApiCentralCliente", url + "/api/cliente").PutString("UrlEstatisticas", url + "/api/stats")
                .PutString("UrlApiDiagnostico", url + "/api/").PutString("UpdateUrl", url + "/update/").PutString("UrlLoja", url + "/store/apps/details")
                .Commit();
            Aplicativo.Instance.GetService<SettingsService>().SerialScanner = 12345;
            var iniciar = typeof(Aplicativo).GetMethod("IniciarTelas", BindingFlags.Instance | BindingFlags.NonPublic);
            host.Looper.Post(() => iniciar.Invoke(Aplicativo.Instance, null));
            Ver("menu_testar");
        }

        private void ModoSimulador()
        {
            host.Looper.Post(() => _ = Aplicativo.Instance.IniciarModoSimulador());
            Assert.True(host.RunUntil(() => Aplicativo.Instance.GetService<BluetoothService>().ModoOperacao == ModoOperacao.Normal));
        }

        protected override void AguardarResposta() => host.RunIdle();

        /// <summary>
        /// A failed wait prints what the server wrote too.
        /// </summary>
        protected override string Detalhes() => saida.ToString();

        /// <summary>
        /// Touches the first item named botao that follows the text (the button of that text's row).
        /// </summary>
        private void TocarNaLinha(string texto, string botao)
        {
            PageItem item = null;
            Assert.True(host.RunUntil(() =>
            {
                var itens = PageText.Items(host.Page);
                return itens.Any(i => i.Text == texto) && (item = itens.SkipWhile(i => i.Text != texto).FirstOrDefault(i => i.Text == botao && i.Tap != null)) != null;
            }), $"{botao} after {texto} not shown in\n" + PageText.Render(host.Page));
            item.Tap();
            host.RunIdle();
        }

        /// <summary>The statistics upload that MenuPrincipal's appearance started, to its end.</summary>
        private bool Estatisticas()
        {
            var envio = Aplicativo.Instance.GetPresenter<MenuPrincipalPresenter>().AtualizarEstatisticasAsync();
            Assert.True(host.RunUntil(() => envio.IsCompleted));
            return envio.Result;
        }

        private int Registros<T>()
        {
            using (var unit = new UnitOfWork(Aplicativo.Instance.Database.UserDataLayer))
                return new XPCollection<T>(unit).Count;
        }

        [Fact]
        public void Estatisticas_ErroEUsoDoSimulador_ChegamAoServidorQuandoOMenuAparece_ESemServidorFicam()
        {
            // A system used in simulator mode (an adjustment run to its end) and an error the app records.
            Iniciar();
            ModoSimulador();
            Tocar("menu_testar", "Volkswagen", "continuar", "Constellation 24.250 MWM 6 cil.", "continuar", "conectar_IniciarTeste", "menuTestes_avancado");
            TocarNaLinha("scanner_ajustes_descricao_" + Dados.Instance.EnumAjustes["Prog_HabDesLimRotMotor"], "avancado_iniciar");
            Tocar("continuar", "+", "continuar");
            TocarNaLinha("avancado_programacaoConcluido", "ok");
            Ver("Avancado");
            Aplicativo.Instance.NotificarErro(null, "erro registrado no teste");
            Encerrar();

            // Server stopped: nothing is sent, the rows stay.
            Iniciar();
            Assert.False(Estatisticas());
            Assert.NotEqual(0, Registros<ErroPrograma>());
            Assert.NotEqual(0, Registros<UsoAjuste>());
            Encerrar();

            IniciarServidor();
            Iniciar();
            Assert.True(Estatisticas());
            Assert.True(Recebido("erro registrado no teste"), saida.ToString());
            Assert.True(Recebido("[stats] notificausoajuste: "), saida.ToString());
            Assert.Equal(0, Registros<ErroPrograma>());
            Assert.Equal(0, Registros<UsoAjuste>());
        }

        private static void Publicar(string pasta, Version versao) =>
            File.WriteAllText(Path.Combine(pasta, versao + ".json"), $"{{\"android\":{{\"atualizacao\":{{\"versao\":\"{versao}\",\"data\":\"01/12/2026\"}}}}}}");

        [Fact]
        public void Atualizacao_ComVersaoNovaPublicada_MostraOAvisoEAtualizarAbreALoja_SemNovaNaoMostra()
        {
            var atual = typeof(Aplicativo).Assembly.GetName().Version;
            Publicar(versoes, atual);
            Publicar(versoes, new Version(atual.Major + 1, 0, 0));
            IniciarServidor();
            Iniciar();
            Ver("menu_atualizacaoDisponivel");
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(log));
            try
            {
                Tocar("menu_atualizar");
                Assert.True(host.RunUntil(() => log.ToString().Contains("start activity: android.intent.action.VIEW market://details?id=raven.scannerdiesel")), log.ToString());
            }
            finally { Console.SetOut(console); }
            Encerrar();

            File.Delete(Path.Combine(versoes, new Version(atual.Major + 1, 0, 0) + ".json"));
            lock (saida) saida.Clear();
            Iniciar();
            var menu = Aplicativo.Instance.GetPresenter<MenuPrincipalPresenter>();
            Assert.True(host.RunUntil(() => Recebido("GET /store/apps/details")));
            host.RunIdle(1);
            Assert.False(menu.AvisoAtualizacao);
            Assert.Null(PageText.Find(host.Page, "menu_atualizacaoDisponivel"));
        }

        [Fact]
        public void CentralDoCliente_EntraComSerialEToken_ListaHabilitacaoEFaturaEmAberto_ELiberacaoTemporariaRecusada()
        {
            IniciarServidor();
            Iniciar();
            Aplicativo.Instance.GetService<SettingsService>().TokenAcesso = "token-de-acesso";
            ModoSimulador();
            // The menu entry is hidden in this flavour; its command is what the button runs.
            Executar(() => Aplicativo.Instance.GetPresenter<MenuPrincipalPresenter>().CentralClienteCommand.Execute(null));
            Ver("centralcliente_titulo", "centralcliente_status_ExibirDados");
            Assert.True(Recebido("POST /api/cliente/login Serial=12345&Senha=token-de-acesso"), saida.ToString());
            var central = Aplicativo.Instance.GetPresenter<CentralDoClientePresenter>();
            Assert.False(Assert.Single(central.Habilitacoes).Ativo);
            var fatura = Assert.Single(central.Faturas);
            Assert.True(fatura.Serial == 12345 && fatura.Vencimento > DateTime.Today && !fatura.Boleto);
            Assert.False(central.DadosCadastro.TemporarioAtivo);

            Tocar("centralcliente_liberarTemporario");
            Ver("centralcliente_liberacaotemporaria_confirmar");
            Tocar("sim");
            Assert.True(host.RunUntil(() => Recebido("POST /api/liberacao/liberacao")), saida.ToString());
            Ver("centralcliente_status_ExibirDados");
            Assert.True(Recebido("POST /api/cliente/liberartemporario") && Recebido("POST /api/liberacao/sinc"));
            Assert.False(central.DadosCadastro.TemporarioAtivo);
        }

        [Fact]
        public void SincronizacaoOnline_RecusadaPeloServidorDeLicencas_ComSuaMensagem()
        {
            IniciarServidor();
            Iniciar();
            ModoSimulador();
            // Hidden in this flavour (its menu entry is Scanner3's); its screen and command are what the entry runs.
            Executar(() => Aplicativo.Instance.GetPresenter<SincronizacaoScannerPresenter>().Show());
            Tocar("sincronizacao_iniciar");
            Ver("sincronizacao_erro");
            Assert.True(Recebido("POST /api/liberacao/sinc Serial=12345&Sessao=1") && Recebido("POST /api/liberacao/liberacao Serial=12345"), saida.ToString());
            Assert.Null(Aplicativo.Instance.GetService<SettingsService>().TokenAcesso);
        }

        [Fact]
        public void Osciloscopio_ReferenciasEPerfilOnline_RecusadosPelaLicencaInativa()
        {
            IniciarServidor();
            Iniciar();
            ModoSimulador();
            // Hidden in this flavour (ExibirOsciloscopio is Scanner3's); its command is what the button runs.
            Executar(() => Aplicativo.Instance.GetPresenter<MenuPrincipalPresenter>().OsciloscopioCommand.Execute(null));
            Tocar("osc3Canais", "oscReferencia", "oscReferenciaAbrir", "oscReferenciaOnline", "oscReferenciaBuscar");
            Ver("oscLicencaInativa");
            Tocar("ok", "sair", "oscPerfilOnline");
            Ver("oscLicencaInativa");
            Assert.True(Recebido("POST /api/osciloscopio/verificalicencaativa Serial=12345"), saida.ToString());
        }

        [Fact]
        public void SecurityGateway_LoginAutoAuthNaTelaNoLoginAutoAuthNoFirewallENoAjusteDoSimulador_Recusados()
        {
            IniciarServidor();
            Iniciar();
            var settings = Aplicativo.Instance.GetService<SettingsService>();
            settings.PermitirAutoAuth = true;
            settings.AutoAuth_Usuario = "oficina";
            settings.AutoAuth_Senha = "senha";
            Tocar("menu_configuracao", "menuConfiguracoes_SGW");
            Ver("securityGateway_titulo");
            Tocar("securityGateway_testar");
            Ver("O Aplicativo não conseguiu efetuar o login do AutoAuth");
            Assert.True(Recebido("POST /api/autoauth/login {\"username\":\"oficina\",\"password\":\"senha\""), saida.ToString());
            Tocar("ok", "voltar");

            // Nothing in the menus opens the AutoAuth login screen; its presenter's Show does.
            var login = typeof(LoginAutoAuthPresenter).GetMethod("Show", BindingFlags.Instance | BindingFlags.NonPublic);
            Executar(() => login.Invoke(Aplicativo.Instance.GetPresenter<LoginAutoAuthPresenter>(), null));
            Ver("loginAutoAuth_titulo");
            Tocar("loginAutoAuth_testar");
            Ver("O Aplicativo não conseguiu efetuar o login do AutoAuth");
            Tocar("ok", "voltar");

            // The simulator's gateway exists in debug mode with simularSGW, which the key file at a fixed /sdcard path
            // turns on; the test sets that mode on the core as reading the file would. Connecting then asks the
            // AutoAuth firewall handler to sign in; debug mode shows the sign-in service's error.
            typeof(Aplicativo).GetProperty("DebugKeyDoc").SetValue(Aplicativo.Instance, System.Xml.Linq.XDocument.Parse("<debug><options simularSGW=\"true\" /></debug>"));
            typeof(Aplicativo).GetProperty("DebugMode").SetValue(Aplicativo.Instance, true);
            ModoSimulador();
            Tocar("menu_testar", "Fiat", "continuar", "Palio 1.4 8V Flex", "continuar", "conectar_IniciarTeste");
            Ver("dialogoMensagemConectando_desbloqueandoFirewall", "{\n  \"errorCode\": 2\n}".Replace("\n", Environment.NewLine));
            // Refused: the unlock is cancelled, which the simulator's gateway takes as the end of it.
            Tocar("ok");
            Ver("menuTestes_leituras");

            // The gateway's adjustment asks on its own screen: the name typed there, left unsaved, is the one that signs
            // in. The simulator's AutoAuth script starts it; its gateway id is no hex, so the test sends the gateway's
            // line as the scanner would.
            typeof(Aplicativo).GetProperty("DebugMode").SetValue(Aplicativo.Instance, false);
            Tocar("voltar");
            ModoSimulador();
            Tocar("menu_testar", "Fiat", "continuar", "Palio 1.4 8V Flex", "continuar", "conectar_IniciarTeste", "menuTestes_avancado");
            IniciarAjuste(Dados.Instance.EnumAjustes.Values.Max() + 1);
            var scanner = (SimuladorBluetooth)Aplicativo.Instance.GetService<BluetoothService>();
            Executar(() => scanner.ComandoRecebido("Ajuste", "[SGW]L_00112233_TF1160301J1763039_988675126MKK70939__TF1160301J1763039_04"));
            var autoAuth = Aplicativo.Instance.GetPresenter<AutoAuthPresenter>();
            Assert.True(host.RunUntil(() => autoAuth.Usuario == "oficina"), PageText.Render(host.Page));
            Executar(() => autoAuth.Usuario = "mecanico");
            Tocar("continuar");
            Assert.True(Esperar(() => Recebido("POST /api/autoauth/login {\"username\":\"mecanico\",\"password\":\"senha\"")), saida.ToString());
            Assert.Equal("oficina", settings.AutoAuth_Usuario);
            Tocar("ok", "cancelar", "sim");
        }
    }
}
