/*
 * TestSettings keeps every setting in a static dictionary, so values live for the whole process
 * and are shared by every instance; a test that needs a first start clears it. StartTests builds
 * the real XFApp with a TestAplicativo and waits for the first-access screen, the one shown when
 * no scanner is saved.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Raven.ScannerDiesel;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Xamarin.Forms;
using Xunit;

namespace Tests.Framework
{
    // Settings kept in memory, as the platform keeps them in its preferences.
    [ServiceMapping(typeof(SettingsService))]
    public class TestSettings : SettingsService
    {
        public static readonly Dictionary<string, object> Valores = new Dictionary<string, object>();
        /// <summary>
        /// Returns the default when the key is missing; a value saved as one type and read as
        /// another throws InvalidCastException.
        /// </summary>
        T Ler<T>(string key, T padrao) => Valores.TryGetValue(key, out var v) ? (T)v : padrao;
        public override TipoSO Sistema => TipoSO.PC;
        protected override string LoadSecureStringSetting(string key, string padrao = null) => Ler(key, padrao);
        protected override void SaveSecureStringSetting(string key, string valor) => Valores[key] = valor;
        protected override string LoadStringSetting(string key, string padrao = null) => Ler(key, padrao);
        protected override void SaveStringSetting(string key, string valor) => Valores[key] = valor;
        protected override bool LoadBoolSetting(string key, bool padrao = false) => Ler(key, padrao);
        protected override void SaveBoolSetting(string key, bool valor) => Valores[key] = valor;
        protected override Version LoadVersionSetting(string key, Version padrao = null) => Ler(key, padrao);
        protected override void SaveVersionSetting(string key, Version valor) => Valores[key] = valor;
        protected override DateTime LoadDateTimeSetting(string key, DateTime padrao) => Ler(key, padrao);
        protected override void SaveDateTimeSetting(string key, DateTime valor) => Valores[key] = valor;
        protected override int LoadIntSetting(string key, int padrao = 0) => Ler(key, padrao);
        protected override void SaveIntSetting(string key, int valor) => Valores[key] = valor;
        protected override float LoadFloatSetting(string key, float padrao = 0) => Ler(key, padrao);
        protected override void SaveFloatSetting(string key, float valor) => Valores[key] = valor;
        protected override Guid LoadGuidSetting(string key, Guid padrao) => Ler(key, padrao);
        protected override void SaveGuidSetting(string key, Guid valor) => Valores[key] = valor;
    }

    [Collection("Aplicativo")]
    public class StartTests
    {
        [Fact]
        public async Task SemScannerAbrePrimeiroAcessoComOsEstilosCarregados()
        {
            using (TestPlatformServices.Install())
            {
                TestSettings.Valores.Clear();
                TestAplicativo app = null;
                var xf = new XFApp(v => app = new TestAplicativo(v));
                var main = (MainView)xf.MainPage;
                app.Initialize();
                for (int i = 0; i < 200 && !(main.MainContent is PrimeiroAcesso); i++)
                    await Task.Delay(20);

                Assert.IsType<PrimeiroAcesso>(main.MainContent);
                Assert.IsType<BarraDeStatus>(main.StatusBar);
                Assert.False(main.ExibirBarraDeStatus);
                Assert.True(Application.Current.Resources.TryGetValue("TitleLabel", out _));
            }
        }
    }
}
