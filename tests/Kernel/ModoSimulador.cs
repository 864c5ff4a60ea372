using System;
using System.IO;
using System.Reflection;
using AndroidHost;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Simulador;
using Tests.Orm;
using Xunit;

namespace Tests.Kernel
{
    /// <summary>
    /// The real app on the host stand-in, started behind the licence gate with the sample vehicle database, then put in
    /// simulator mode by PrimeiroAcesso's simulator command: MenuPrincipal shows.
    /// </summary>
    public static class ModoSimulador
    {
        public static void Iniciar(Host host, string dados)
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", dados);
            host.Start(createOnly: true);
            SampleDatabase.Create(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "data", "dados.db3"));
            var iniciar = typeof(Aplicativo).GetMethod("IniciarTelas", BindingFlags.Instance | BindingFlags.NonPublic);
            host.Looper.Post(() => iniciar.Invoke(Aplicativo.Instance, null));
            Ver(host, "primeiroAcesso_titulo");
            // The button is hidden (ExibirSimulacao stays false); its command is what it would run.
            host.Looper.Post(() => Aplicativo.Instance.GetPresenter<PrimeiroAcessoPresenter>().SimulacaoCommand.Execute(null));
            Ver(host, "menu_testar");
            Assert.IsType<SimuladorBluetooth>(Aplicativo.Instance.GetService<BluetoothService>());
        }

        private static void Ver(Host host, string texto) =>
            Assert.True(host.RunUntil(() => PageText.Find(host.Page, texto) != null), texto + " not shown in\n" + PageText.Render(host.Page));
    }
}
