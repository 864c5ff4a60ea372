using System;
using System.Collections.Generic;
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

    /// <summary>
    /// Settings kept in memory for the tests.
    /// </summary>
    [ServiceMapping(typeof(SettingsService))]
    public class SettingsMemoria : SettingsService
    {
        private readonly Dictionary<string, object> valores = new Dictionary<string, object>();

        private T Ler<T>(string key, T padrao) => valores.TryGetValue(key, out var v) ? (T)v : padrao;

        public override TipoSO Sistema => TipoSO.Android;

        protected override string LoadSecureStringSetting(string key, string padrao = null) => Ler(key, padrao);
        protected override void SaveSecureStringSetting(string key, string valor) => valores[key] = valor;
        protected override string LoadStringSetting(string key, string padrao = null) => Ler(key, padrao);
        protected override void SaveStringSetting(string key, string valor) => valores[key] = valor;
        protected override bool LoadBoolSetting(string key, bool padrao = false) => Ler(key, padrao);
        protected override void SaveBoolSetting(string key, bool valor) => valores[key] = valor;
        protected override Version LoadVersionSetting(string key, Version padrao = null) => Ler(key, padrao);
        protected override void SaveVersionSetting(string key, Version valor) => valores[key] = valor;
        protected override DateTime LoadDateTimeSetting(string key, DateTime padrao) => Ler(key, padrao);
        protected override void SaveDateTimeSetting(string key, DateTime valor) => valores[key] = valor;
        protected override int LoadIntSetting(string key, int padrao = 0) => Ler(key, padrao);
        protected override void SaveIntSetting(string key, int valor) => valores[key] = valor;
        protected override float LoadFloatSetting(string key, float padrao = 0) => Ler(key, padrao);
        protected override void SaveFloatSetting(string key, float valor) => valores[key] = valor;
        protected override Guid LoadGuidSetting(string key, Guid padrao) => Ler(key, padrao);
        protected override void SaveGuidSetting(string key, Guid valor) => valores[key] = valor;
    }
}
