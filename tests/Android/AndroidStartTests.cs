/*
 * Each test builds an AndroidHost Host, drives it with RunUntil until an expected text is on the
 * page, taps buttons by their text, and stops it through Encerrar. The data folder is named by the
 * ANDROID_DATA_DIR variable and emptied in the constructor, so each test starts without a database
 * or saved settings. The licence gate is passed by IniciarAposLicenca, which creates the host
 * without running the start, places a vehicle database, and then runs the app's private
 * IniciarTelas on the host's looper.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Content;
using AndroidHost;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Services;
using Scanner3.Droid;
using Scanner3.Droid.Services;
using Tests.Orm;
using Xunit;

namespace Tests.Android
{
    /// <summary>
    /// The start on the Android stand-in, run by the host program: without expansion files it ends
    /// at the licence refusal; behind that gate it opens the first screen.
    /// </summary>
    public class AndroidStartTests : IDisposable
    {
        // One data folder per test process, emptied before each test: the head keeps its database
        // paths in static fields, as a process on the device does.
        private static readonly string dados = Path.Combine(Path.GetTempPath(), "rsd-android-" + Environment.ProcessId);
        /// <summary>
        /// Null while no host is running; Dispose and Encerrar rely on this so a host is stopped
        /// once only.
        /// </summary>
        private Host host;

        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every test and sets the
        /// variable before any Host is made.
        /// </summary>
        public AndroidStartTests()
        {
            if (Directory.Exists(dados))
                Directory.Delete(dados, true);
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", dados);
        }

        /// <summary>
        /// Stops a host that the test left running, for example after a failed assertion, and
        /// clears the variable so it does not leak into other tests of the process.
        /// </summary>
        public void Dispose()
        {
            if (host != null) Encerrar();
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", null);
        }

        /// <summary>
        /// The Bluetooth service is only requested when an activity exists; it gets up to 5 seconds
        /// to stop, and Wait returns false instead of throwing when that runs out. Quitting the
        /// looper and nulling host lets a later Dispose skip this.
        /// </summary>
        private void Encerrar()
        {
            var bt = host.Activity == null ? null : Aplicativo.Instance.GetService<BluetoothService>();
            bt?.StopAsync().Wait(5000);
            host.Looper.Quit();
            host = null;
        }

        /// <summary>
        /// True once PageText.Find finds the text on the host's current page; every test asserts on
        /// it.
        /// </summary>
        private bool Mostra(string texto) => host.RunUntil(() => PageText.Find(host.Page, texto) != null);

        /// <summary>
        /// The real MainActivity, XFApp and AplicativoAndroid, started behind the licence gate: the
        /// start's steps after the platform's own, with a vehicle database placed here.
        /// </summary>
        private void IniciarAposLicenca()
        {
            host = new Host();
            // createOnly starts the host without the rest of the start, so the database below
            // exists before the screens open.
            host.Start(createOnly: true);
            SampleDatabase.Create(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "data", "dados.db3"));
            // IniciarTelas is not public, so it is found by reflection; it is posted to the looper
            // so it runs on the same thread as the rest of the app's work.
            var iniciar = typeof(Aplicativo).GetMethod("IniciarTelas", BindingFlags.Instance | BindingFlags.NonPublic);
            host.Looper.Post(() => iniciar.Invoke(Aplicativo.Instance, null));
        }

        [Fact]
        public void StartWithoutExpansionFiles_ShowsRefusalAndShutsDown()
        {
            host = new Host();
            var telas = new System.Collections.Generic.List<string>();
            host.ViewChanging += () => telas.Add(PageText.Render(host.Page));
            host.Start();

            Assert.True(Mostra("expansion_titulo"));
            Assert.Contains(telas, t => t.Contains("view: SplashScreen"));
            Assert.True(Mostra("expansion_erroLicenca"));
            // Before the tap on ok the app is still running; it finishes only after the refusal is
            // confirmed.
            Assert.False(host.Finished);

            Assert.Null(host.Tap("ok"));
            Assert.True(host.RunUntil(() => host.Finished));
            Assert.Equal(global::Android.OS.Signal.Kill, global::Android.OS.Process.LastSignal);
        }

        [Fact]
        public void FirstStart_ShowsPrimeiroAcesso_AndScannerSearchFindsNone()
        {
            IniciarAposLicenca();
            Assert.True(Mostra("primeiroAcesso_titulo"));

            var buscas = 0;
            var receiver = new Contador(() => buscas++);
            global::Android.App.Application.Context.RegisterReceiver(receiver, new IntentFilter(BluetoothAdapter.ActionDiscoveryFinished));

            Assert.Null(host.Tap("continuar"));
            Assert.True(Mostra("selecionarModuloScanner_titulo"));
            Assert.IsType<BluetoothAndroid>(Aplicativo.Instance.GetService<BluetoothService>());
            Assert.True(host.RunUntil(() => buscas >= 2));
            var presenter = Aplicativo.Instance.GetPresenter<Raven.ScannerDiesel.Core.Presenter.SelecionarModuloScannerPresenter>();
            Assert.Empty(presenter.Scanners);

            Assert.Null(host.Tap("cancelar"));
            Assert.True(Mostra("primeiroAcesso_titulo"));
            global::Android.App.Application.Context.UnregisterReceiver(receiver);
        }

        [Fact]
        public void SettingsSurviveRestart_AndScannerSerialOpensMenuPrincipal()
        {
            IniciarAposLicenca();
            Assert.True(Mostra("primeiroAcesso_titulo"));
            var settings = Aplicativo.Instance.GetService<SettingsService>();
            settings.SerialScanner = 12345;
            settings.BluetoothAddress = "00:11:22:33:44:55";
            Encerrar();

            IniciarAposLicenca();
            settings = Aplicativo.Instance.GetService<SettingsService>();
            Assert.Equal(12345, settings.SerialScanner);
            Assert.Equal("00:11:22:33:44:55", settings.BluetoothAddress);
            Assert.True(Mostra("menu_testar"));
        }

        /// <summary>
        /// Calls its action once for each broadcast it receives.
        /// </summary>
        private class Contador : BroadcastReceiver
        {
            private readonly Action acao;
            public Contador(Action acao) { this.acao = acao; }
            public override void OnReceive(Context context, Intent intent) => acao();
        }
    }
}
