using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AndroidHost;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Simulador;
using Tests.Orm;
using Xunit;
using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Tests.Kernel
{
    /// <summary>
    /// What the screen tests share: the real app on the host stand-in, its data in a temporary folder, and the
    /// waits and touches on what the page shows.
    /// </summary>
    public abstract class TesteDeTela : IDisposable
    {
        protected readonly string dados;
        protected Host host = new Host();

        protected TesteDeTela(string prefixo) =>
            dados = Path.Combine(Path.GetTempPath(), prefixo + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Stops the app (if it runs), then drops its data folder.
        /// </summary>
        public virtual void Dispose()
        {
            if (host != null) Encerrar();
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", null);
            try { Directory.Delete(dados, true); } catch (IOException) { }
        }

        protected void Encerrar()
        {
            Aplicativo.Instance?.GetService<BluetoothService>().StopAsync().Wait(5000);
            host.Looper.Quit();
            host = null;
        }

        /// <summary>
        /// The app started behind the licence gate with the sample vehicle database, then put in simulator mode by
        /// PrimeiroAcesso's simulator command: MenuPrincipal shows.
        /// </summary>
        protected void IniciarNoSimulador()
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
        }

        /// <summary>
        /// The app's reply to a touch or a posted action, run before the next step.
        /// </summary>
        protected virtual void AguardarResposta() => host.RunUntil(() => false, TimeSpan.FromMilliseconds(300));

        /// <summary>
        /// What a failed wait adds to the page it prints.
        /// </summary>
        protected virtual string Detalhes() => "";

        protected void Executar(Action acao)
        {
            host.Looper.Post(acao);
            AguardarResposta();
        }

        protected bool Mostra(string texto) => host.RunUntil(() => PageText.Find(host.Page, texto) != null);

        protected void Ver(params string[] textos)
        {
            foreach (var texto in textos)
                Assert.True(Mostra(texto), texto + " not shown in\n" + PageText.Render(host.Page) + Detalhes());
        }

        protected void Sumir(string texto) =>
            Assert.True(host.RunUntil(() => PageText.Find(host.Page, texto) == null), texto + " still shown in\n" + PageText.Render(host.Page));

        protected void Tocar(params string[] chaves)
        {
            foreach (var chave in chaves)
            {
                Assert.Null(host.Tap(chave));
                AguardarResposta();
            }
        }

        /// <summary>
        /// Touches the first item named botao that follows the text (the button of that text's row).
        /// </summary>
        protected void TocarNaLinha(string texto, string botao)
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

        protected void IniciarAjuste(string nomeEnum) => IniciarAjuste(Dados.Instance.EnumAjustes[nomeEnum]);

        protected void IniciarAjuste(int id)
        {
            TocarNaLinha("scanner_ajustes_descricao_" + id, "avancado_iniciar");
            Ver("IniciarAjuste");
            Tocar("continuar");
        }
    }
}
