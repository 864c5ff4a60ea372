using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Presenter.Testes;
using Raven.ScannerDiesel.Core.Presenter.Testes.Leituras;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Testes;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras;
using Xunit;
using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Tests.Kernel
{
    /// <summary>
    /// The fault and reading screens' presenters, against the simulator, with views that only
    /// hold their binding context.
    /// </summary>
    [Collection("Aplicativo")]
    public class TestesPresentersTests : IDisposable
    {
        public void Dispose() => SimuladorApp.Parar();

        static async Task<SimuladorApp> ConectarMarelli()
        {
            var app = await SimuladorApp.ConectarAsync(new MainViewVazia());
            await app.Bluetooth.Protocolo.SetarSistemaExAsync(Dados.Instance.GetCodigoSistema("Sist_Fiat_Marelli7GF"));
            await app.Bluetooth.Protocolo.ConectarAsync(new Result<FuncoesSuportadas>());
            return app;
        }

        [Fact]
        public async Task FalhasListadasApagadasEFreezeFrame()
        {
            var app = await ConectarMarelli();
            var falhas = app.GetPresenter<FalhasPresenter>();
            await falhas.Show(null, null, Guid.NewGuid(), true);
            Assert.Equal(new[] { "U0426", "U1700", "P0335", "P1302", "P0808" }, falhas.Falhas.Select(f => f.CodigoExibicao));

            falhas.FreezeFrameCommand.Execute("P0335");
            var dialogo = app.GetPresenter<DialogoFreezeFramePresenter>();
            await SimuladorApp.Aguardar(() => dialogo.Leituras != null);
            Assert.True(dialogo.TemGrupos);
            Assert.EndsWith("P0335", dialogo.Titulo);

            falhas.ExcluirFalhasCommand.Execute(null);
            await SimuladorApp.Aguardar(() => falhas.Falhas != null && !falhas.PossuiFalhas);
        }

        [Fact]
        public async Task LeiturasVisiveisSaoAtualizadasEFavoritasFiltradas()
        {
            var app = await ConectarMarelli();
            var leituras = app.GetPresenter<LeiturasPresenter>();
            await leituras.Show(null);
            Assert.Equal("leituras_grupoRotacao", leituras.Leituras[0].Grupo);
            var rotacao = leituras.Leituras[0].Single(l => l.Identificador == Dados.Instance.EnumLeituras["Lt_Rot_Motor"]);
            Assert.Null(rotacao.Valor);

            var vista = (VistaLeituras)leituras.View;
            vista.Exibir(rotacao);
            await SimuladorApp.Aguardar(() => rotacao.Valor != null);
            var primeiro = rotacao.Valor;
            await SimuladorApp.Aguardar(() => rotacao.Valor != primeiro);

            Assert.True(vista.Favoritar(rotacao));
            leituras.LeiturasFavoritasCommand.Execute(null);
            await SimuladorApp.Aguardar(() => leituras.ExibindoLeiturasFavoritas);
            Assert.Same(rotacao, leituras.Leituras.Single().Single());
            Assert.Contains(rotacao.Identificador, app.GetService<SettingsService>().LeiturasFavoritas);
        }
    }

    class MainViewVazia : IMainView
    {
        public bool ExibirBarraDeStatus { get; set; }
        public event EventHandler CurrentViewChanging;
        public void SetStatusBarView(IView StatusBarView) { }
        public void AddView(IView View) { }
        public Task ShowView(IView View) => Task.CompletedTask;
        public Task ShowDialogView(IDialogView View) => Task.CompletedTask;
        public Task CloseDialogView(IDialogView View) => Task.CompletedTask;
        public void Finish() { }
        public Task ShowSubView(ISubView view, ISubViewHost host) => host.ShowSubView(view);
    }

    class VistaBase : IXFView
    {
        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        public object BindingContext { get; set; }
    }

    [ViewMapping(typeof(IMenuTestesView))]
    class VistaMenuTestes : VistaBase, IMenuTestesView
    {
        public event EventHandler<BeforeShowSubViewEventArgs> BeforeShowSubView;
        public Task ShowSubView(ISubView View) => Task.CompletedTask;
    }

    [ViewMapping(typeof(IFalhasView))]
    class VistaFalhas : VistaBase, IFalhasView { }

    [ViewMapping(typeof(IDialogoFreezeFrameView))]
    class VistaFreezeFrame : VistaBase, IDialogoFreezeFrameView { }

    [ViewMapping(typeof(ILeiturasView))]
    class VistaLeituras : VistaBase, ILeiturasView
    {
        public event LeiturasVisiveisAlteradasDelegate LeiturasVisiveisAlteradas;
        public event SelecionarLeituraDelegate SelecionarLeitura;
        public event SelecionarLeituraDelegate SelecionarLeituraFavorita;

        /// <summary>
        /// The reading scrolls into sight, as the list reports it.
        /// </summary>
        public void Exibir(Leitura Leitura) => LeiturasVisiveisAlteradas(new List<Leitura> { Leitura }, new List<Leitura>());

        public bool Favoritar(Leitura Leitura) => SelecionarLeituraFavorita(Leitura, true);
    }
}
