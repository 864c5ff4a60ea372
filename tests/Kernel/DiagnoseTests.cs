using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AndroidHost;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Presenter.Testes.Leituras;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Simulador;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Tests.Orm;
using Xamarin.Forms;
using Xunit;
using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Tests.Kernel
{
    /// <summary>
    /// The diagnosis screens as the program joins them: the real app on the host stand-in, started behind the
    /// licence gate, put in simulator mode by PrimeiroAcesso's simulator command, then driven by taps.
    /// </summary>
    public class DiagnoseTests : IDisposable
    {
        private readonly string dados = Path.Combine(Path.GetTempPath(), "rsd-diagnose-" + Guid.NewGuid().ToString("N"));
        private readonly Host host = new Host();

        public void Dispose()
        {
            Aplicativo.Instance?.GetService<BluetoothService>().StopAsync().Wait(5000);
            host.Looper.Quit();
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", null);
            try { Directory.Delete(dados, true); } catch (IOException) { }
        }

        /// <summary>
        /// First access, the simulator button, then the vehicle chosen and connected: the test menu opens.
        /// </summary>
        private void Conectar(string montadora, string modelo, string titulo)
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", dados);
            host.Start(createOnly: true);
            SampleDatabase.Create(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "data", "dados.db3"));
            var iniciar = typeof(Aplicativo).GetMethod("IniciarTelas", BindingFlags.Instance | BindingFlags.NonPublic);
            host.Looper.Post(() => iniciar.Invoke(Aplicativo.Instance, null));
            Ver("primeiroAcesso_titulo");
            // The button is hidden (ExibirSimulacao stays false); its command is what it would run.
            host.Looper.Post(() => Aplicativo.Instance.GetPresenter<PrimeiroAcessoPresenter>().SimulacaoCommand.Execute(null));
            Ver("menu_testar");
            Assert.IsType<SimuladorBluetooth>(Aplicativo.Instance.GetService<BluetoothService>());
            Tocar("menu_testar", montadora, "continuar", modelo, "continuar", "conectar_IniciarTeste");
            Ver(titulo, "menuTestes_leituras", "menuTestes_falhas", "menuTestes_codigoECU", "menuTestes_avancado");
        }

        private void ConectarMarelli() => Conectar("Fiat", "Palio 1.4 8V Flex", "Injeção Eletrônica - Fiat Marelli 7GF");

        private void ConectarEDC07() => Conectar("Volkswagen", "Constellation 24.250 MWM 6 cil.", "Injeção Eletrônica - VW EDC07 6 cil.");

        private bool Mostra(string texto) => host.RunUntil(() => PageText.Find(host.Page, texto) != null);

        private void Ver(params string[] textos)
        {
            foreach (var texto in textos)
                Assert.True(Mostra(texto), texto + " not shown in\n" + PageText.Render(host.Page));
        }

        private void Sumir(string texto) =>
            Assert.True(host.RunUntil(() => PageText.Find(host.Page, texto) == null), texto + " still shown in\n" + PageText.Render(host.Page));

        private void Tocar(params string[] chaves)
        {
            foreach (var chave in chaves)
            {
                Assert.Null(host.Tap(chave));
                host.RunIdle(0.2);
            }
        }

        /// <summary>
        /// Touches the first item named botao that follows the text (the button of that text's row).
        /// </summary>
        private void TocarNaLinha(string texto, string botao)
        {
            PageItem item = null;
            host.RunUntil(() =>
            {
                var itens = PageText.Items(host.Page);
                item = itens.Skip(itens.FindIndex(i => i.Text == texto) + 1).FirstOrDefault(i => i.Text == botao && i.Tap != null);
                return itens.Any(i => i.Text == texto) && item != null;
            });
            Assert.True(item != null, $"{botao} after {texto} not shown in\n" + PageText.Render(host.Page));
            item.Tap();
        }

        [Fact]
        public void Falhas_LidasComFreezeFrameEApagadas()
        {
            ConectarMarelli();
            Tocar("menuTestes_falhas");
            Ver("U0426", "U1700", "P0335", "P1302", "P0808");

            TocarNaLinha("P0335", "falhas_freezeFrame");
            Ver("falhas_descricaoTelaFreezeFrame - P0335", "scanner_textos_0", "1235 scanner_unidades_" + Dados.Instance.EnumUnidades["Unit_Rpm"]);
            TocarNaLinha("falhas_descricaoTelaFreezeFrame - P0335", "voltar");
            Sumir("DialogoFreezeFrame");

            Tocar("falhas_excluirFalhas");
            Sumir("U0426");
        }
    

        [Fact]
        public void Explorar()
        {
            ConectarEDC07();
            Tocar("menuTestes_avancado");
            foreach (var passo in Environment.GetEnvironmentVariable("PASSOS").Split('|'))
            {
                var p = passo.Split('>');
                if (p.Length > 1) TocarNaLinha(p[0], p[1]); else Tocar(p[0]);
                host.RunIdle(0.5);
                System.Console.WriteLine("> " + passo + "\n" + PageText.Render(host.Page));
            }
        }
    }
}
