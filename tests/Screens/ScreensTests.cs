using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AndroidHost;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Presenter.AtualizacaoLiberacao;
using Raven.ScannerDiesel.Core.Presenter.Configuracoes;
using Raven.ScannerDiesel.Core.Services;
using Tests.Kernel;
using Tests.Orm;
using Xunit;

namespace Tests.Screens
{
    /// <summary>
    /// The screens as the program joins them: the real MainActivity, XFApp and AplicativoAndroid on the host
    /// stand-in, started behind the licence gate with a scanner configured and the sample vehicle database.
    /// </summary>
    public class ScreensTests : TesteDeTela
    {
        public ScreensTests() : base("rsd-screens-") { }

        /// <summary>
        /// Touches follow each other with no wait between them.
        /// </summary>
        protected override void AguardarResposta() { }

        /// <summary>
        /// Starts the app in the test's own thread (the host's main looper) and waits for MenuPrincipal.
        /// </summary>
        private void Iniciar()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", dados);
            host.Start(createOnly: true);
            SampleDatabase.Create(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "data", "dados.db3"));
            Aplicativo.Instance.GetService<SettingsService>().SerialScanner = 12345;
            var iniciar = typeof(Aplicativo).GetMethod("IniciarTelas", BindingFlags.Instance | BindingFlags.NonPublic);
            host.Looper.Post(() => iniciar.Invoke(Aplicativo.Instance, null));
            Assert.True(Mostra("menu_testar"));
        }

        [Fact]
        public void Testar_InSimulatorMode_ListsMakersModelsAndSystems_ThenConnectsAndOpensTheTestMenu()
        {
            Iniciar();
            host.Looper.Post(() => _ = Aplicativo.Instance.IniciarModoSimulador());
            host.RunIdle();
            Tocar("menu_testar");
            Ver("Fiat", "Volkswagen");
            Tocar("Fiat", "continuar");
            Ver("Palio 1.4 8V Flex", "Siena 1.4 8V Flex");
            Assert.Null(PageText.Find(host.Page, "Constellation 24.250 MWM 6 cil."));
            // The row's selection as the list's binding writes it; Palio has one available system, chosen without the dialog.
            var modelos = Aplicativo.Instance.GetPresenter<SelecionarModeloPresenter>();
            host.Looper.Post(() => modelos.ModeloSelecionado = modelos.Modelos.Find(m => m.Nome == "Palio"));
            host.RunIdle();
            Tocar("continuar");
            Ver("conectar_simulacao Fiat - Palio 1.4 8V Flex - 08-15 - Fiat Marelli 7GF (Injeção Eletrônica)");
            Tocar("conectar_IniciarTeste");
            Ver("MenuTestes");
        }

        [Fact]
        public void RelatorioGeral_InSimulatorMode_ReportsEachSystemTypeOfTheModel()
        {
            Iniciar();
            host.Looper.Post(() => _ = Aplicativo.Instance.IniciarModoSimulador());
            Tocar("menu_testar");
            Ver("Fiat");
            // The sample models have one available system each, so the system dialog that offers the report does not open.
            var siena = Aplicativo.Instance.GetPresenter<SelecionarMontadoraPresenter>().TodasMontadoras.Find(m => m.Nome == "Fiat").ListaModelos.Find(m => m.Nome == "Siena");
            host.Looper.Post(() => Aplicativo.Instance.GetPresenter<RelatorioGeralPresenter>().Show(siena, false));
            Assert.True(host.RunUntil(() => Aplicativo.Instance.GetService<BluetoothService>().ModoOperacao == ModoOperacao.Normal));
            Tocar("relatorioGeral_gerarRelatorio");
            Ver("Injeção Eletrônica: Fiat Marelli 7GF", "P0335", "relatorioGeral_excluirFalhas");
        }

        [Fact]
        public void ModoPromiscuo_FromConectarInSimulatorMode_OpensForTheDebugSystem()
        {
            Iniciar();
            host.Looper.Post(() => _ = Aplicativo.Instance.IniciarModoSimulador());
            Tocar("menu_testar");
            Ver("Fiat");
            var sistema = Aplicativo.Instance.GetPresenter<SelecionarMontadoraPresenter>().TodasMontadoras.Find(m => m.Nome == "Fiat").ListaModelos.Find(m => m.Nome == "Siena").Sistemas[0];
            var conectar = Aplicativo.Instance.GetPresenter<Raven.ScannerDiesel.Core.Presenter.Conectar.ConectarPresenter>();
            host.Looper.Post(() => conectar.Show(null, sistema, false));
            Ver("conectar_IniciarTeste");
            // Its button shows on WPF only; the command runs as that button runs it.
            host.Looper.Post(() =>
            {
                conectar.SistemaDebugSelecionado = new Raven.ScannerDiesel.DebugMode.SistemaDebug(sistema.NomeEnum, Raven.ScannerDiesel.Core.Kernel.Dados.Instance.GetCodigoSistema(sistema.NomeEnum));
                conectar.IniciarModoPromiscuoCommand.Execute(null);
            });
            Ver("ModoPromiscuo");
            // Its layout hosts a WPF element, empty on Android: the readings it lists come from the simulated system.
            var promiscuo = Aplicativo.Instance.GetPresenter<Raven.ScannerDiesel.Core.Presenter.Desenvolvimento.ModoPromiscuoPresenter>();
            Assert.True(host.RunUntil(() => promiscuo.Leituras?.Count > 0));
        }

        [Fact]
        public void BuscaAvancada_FindsAModelByName_AndItsSystem()
        {
            Iniciar();
            // Its button shows on Scanner3 only; the maker screen lists the makers it filters.
            Tocar("menu_testar");
            Ver("Fiat");
            host.Looper.Post(() => Aplicativo.Instance.GetPresenter<BuscaAvancadaPresenter>().Show());
            Ver("BuscaAvancada", "Fiat");
            host.RunIdle();
            Tocar("Fiat");
            Ver("Palio", "Siena");
            Tocar("Palio");
            Tocar("2010 (A)");
            Tocar("Injeção Eletrônica", "Fiat Marelli 7GF", "continuar");
            Ver("Conectar");
        }

        [Fact]
        public void MenuConfiguracoes_InSimulatorMode_OpensEachOfItsScreensWithTheirData()
        {
            Iniciar();
            Aplicativo.Instance.GetService<SettingsService>().PermitirAutoAuth = true;
            host.Looper.Post(() => _ = Aplicativo.Instance.IniciarModoSimulador());
            Assert.True(host.RunUntil(() => Aplicativo.Instance.GetService<BluetoothService>().ModoOperacao == ModoOperacao.Normal));
            Tocar("menu_configuracao");
            Ver("menuConfiguracoes_titulo");
            foreach (var (botao, titulo, dado) in new[] { ("menuConfiguracoes_modulo", "moduloScanner_titulo", "12345"),
                ("menuConfiguracoes_dadosOficina", "dadosOficina_titulo", "Oficina Exemplo Ltda"), ("menuConfiguracoes_informacoes", "informacoesSistema_titulo", "3.2.0"),
                ("menuConfiguracoes_SGW", "securityGateway_titulo", "securityGateway_autoAuth"), ("menuConfiguracoes_autoTeste", "autoTeste_titulo", "autoTeste_mensagem") })
            {
                Tocar(botao);
                Ver(titulo, dado);
                Tocar(PageText.Find(host.Page, "voltar") != null ? "voltar" : "cancelar");
                Ver("menuConfiguracoes_titulo");
            }
            // The simulated scanner's self-test passes.
            Tocar("menuConfiguracoes_autoTeste", "continuar");
            Ver("autoTeste_ok");
            Tocar("ok");
            Ver("menuConfiguracoes_titulo");
            // Nothing in the menus opens the AutoAuth login screen; its presenter's Show does.
            var login = typeof(LoginAutoAuthPresenter).GetMethod("Show", BindingFlags.Instance | BindingFlags.NonPublic);
            host.Looper.Post(() => login.Invoke(Aplicativo.Instance.GetPresenter<LoginAutoAuthPresenter>(), null));
            Ver("loginAutoAuth_titulo");
        }

        [Fact]
        public void Liberacao_UnlockByPhone_RefusesAMalformedCodeTypedOnTheKeypad_ThenTheScannerRefusesAWellFormedOne()
        {
            Iniciar();
            host.Looper.Post(() => _ = Aplicativo.Instance.IniciarModoSimulador());
            Assert.True(host.RunUntil(() => Aplicativo.Instance.GetService<BluetoothService>().ModoOperacao == ModoOperacao.Normal));
            Tocar("menu_liberacao");
            Ver("menuLiberacao_titulo");
            Tocar("menuLiberacao_liberacaoTelefone");
            Ver("liberacao_titulo", "____-____-____-____");
            Tocar("liberacao_informarCodigo");
            // The keypad types into the entry it focuses; DEL takes back the last key.
            Tocar("1", "2", "A", "C", "DEL", "B");
            Ver("12AB");
            Tocar("Ok");
            Ver("dialogoInformarCodigo_codigoInvalido");
            Assert.Equal("12AB", Aplicativo.Instance.GetPresenter<DialogoInformarCodigoPresenter>().Codigo);
            // The notice's ok ends the dialog's Ok command once the notice has faded out.
            Tocar("ok");
            host.RunUntil(() => false, TimeSpan.FromMilliseconds(500));
            // The simulator holds no key to check a code against: it refuses every well-formed one as invalid.
            Tocar("DEL", "DEL", "DEL", "DEL");
            Tocar("1234567890ABCDEF".Select(c => c.ToString()).ToArray());
            Ver("1234-5678-90AB-CDEF");
            Tocar("Ok");
            Sumir("DialogoInformarCodigo");
            Ver("1234-5678-90AB-CDEF");
            Tocar("continuar");
            Ver("liberacao_codigoInvalido");
            Tocar("ok");
            Tocar("voltar");
            Ver("menuLiberacao_titulo");
        }

        [Fact]
        public void CentralDoCliente_WithoutAccessToken_ShowsTheSyncError()
        {
            Iniciar();
            host.Looper.Post(() => Aplicativo.Instance.GetPresenter<CentralDoClientePresenter>().Show());
            Ver("centralcliente_titulo", "centralcliente_status_ErroSincronizacao");
            Tocar("voltar");
            Ver("menu_testar");
        }

    }
}
