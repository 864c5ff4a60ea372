using System;
using System.IO;
using System.Reflection;
using AndroidHost;
using Raven.ScannerDiesel.Core;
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

        private void Tocar(params string[] chaves)
        {
            foreach (var chave in chaves)
                Assert.Null(host.Tap(chave));
        }

        [Fact]
        public void Testar_ListsMakersFromTheDatabase_ThenModelsOfTheChosenOne()
        {
            Iniciar();
            Tocar("menu_testar");
            Assert.True(Mostra("Fiat"), PageText.Render(host.Page));
            Assert.True(Mostra("Volkswagen"));
            Tocar("Fiat", "continuar");
            Assert.True(Mostra("Palio 1.4 8V Flex"));
            Assert.True(Mostra("Siena 1.4 8V Flex"));
            Assert.Null(PageText.Find(host.Page, "Constellation 24.250 MWM 6 cil."));
        }
    }
}
