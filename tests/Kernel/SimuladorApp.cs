using System;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Simulador;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Dados;

namespace Tests.Kernel
{
    /// <summary>
    /// The app core with the project's simulator as its Bluetooth service, as simulator mode
    /// sets it, on a host that runs UI work inline.
    /// </summary>
    public class SimuladorApp : Aplicativo
    {
        private static SimuladorApp atual;

        public SimuladorBluetooth Bluetooth { get; }

        public SimuladorApp(IMainView View = null) : base(View)
        {
            Bluetooth = new SimuladorBluetooth(this);
            SetService<BluetoothService>(Bluetooth);
            atual = this;
        }

        /// <summary>
        /// Closes the link of the last app, so its ping loop stops with the test.
        /// </summary>
        public static void Parar()
        {
            atual?.Bluetooth.StopAsync().Wait();
            atual = null;
        }

        protected override string DebugKeyPath => null;

        protected override Database InitializeDatabase() => null;

        public override void RunOnUIThread(Action action) => action();

        /// <summary>
        /// Opens the link and waits for the scanner check (ping, version, serial, licences).
        /// </summary>
        public static async Task<SimuladorApp> ConectarAsync(IMainView View = null)
        {
            var app = new SimuladorApp(View);
            app.Bluetooth.Start(null);
            await Aguardar(() => app.Bluetooth.ModoOperacao == ModoOperacao.Normal);
            return app;
        }

        public static async Task Aguardar(Func<bool> condicao, int segundos = 10)
        {
            var limite = DateTime.Now.AddSeconds(segundos);
            while (!condicao())
            {
                if (DateTime.Now > limite)
                    throw new TimeoutException();
                await Task.Delay(20);
            }
        }
    }
}
