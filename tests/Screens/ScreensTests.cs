using System;
using System.IO;
using System.Reflection;
using AndroidHost;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Services;
using Tests.Orm;
using Xunit;

namespace Tests.Screens
{
    /// <summary>
    /// The screens as the program joins them: the real MainActivity, XFApp and AplicativoAndroid on the host
    /// stand-in, started behind the licence gate with a scanner configured and the sample vehicle database.
    /// </summary>
    public class ScreensTests : IDisposable
    {
        private readonly string dados = Path.Combine(Path.GetTempPath(), "rsd-screens-" + Guid.NewGuid().ToString("N"));
        private readonly Host host = new Host();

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

        public void Dispose()
        {
            Aplicativo.Instance?.GetService<BluetoothService>().StopAsync().Wait(5000);
            host.Looper.Quit();
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", null);
            try { Directory.Delete(dados, true); } catch (IOException) { }
        }

        private bool Mostra(string texto) => host.RunUntil(() => PageText.Find(host.Page, texto) != null);

        private void Ver(params string[] textos)
        {
            foreach (var texto in textos)
                Assert.True(Mostra(texto), texto + " not shown in\n" + PageText.Render(host.Page));
        }

        private void Tocar(params string[] chaves)
        {
            foreach (var chave in chaves)
                Assert.Null(host.Tap(chave));
        }

        [Fact]
        public void Testar_ListsMakersModelsAndSystemsFromTheDatabase_ThenOpensConectar()
        {
            Iniciar();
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
            Ver(" Fiat - Palio 1.4 8V Flex - 08-15 - Fiat Marelli 7GF (Injeção Eletrônica)", "conectar_AguardandoConexao");
        }

        [Fact]
        public void MenuConfiguracoes_OpensEachOfItsScreens()
        {
            Iniciar();
            Tocar("menu_configuracao");
            Ver("menuConfiguracoes_titulo");
            foreach (var (botao, titulo) in new[] { ("menuConfiguracoes_modulo", "moduloScanner_titulo"), ("menuConfiguracoes_dadosOficina", "dadosOficina_titulo") })
            {
                Tocar(botao);
                Ver(titulo);
                Tocar("voltar");
                Ver("menuConfiguracoes_titulo");
            }
        }

        [Fact]
        public void Liberacao_OpensTheUnlockByPhoneScreen_AndBackToItsMenu()
        {
            Iniciar();
            Tocar("menu_liberacao");
            Ver("menuLiberacao_titulo");
            Tocar("menuLiberacao_liberacaoTelefone");
            Ver("liberacao_titulo", "____-____-____-____");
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
