/*
 * Small views, presenters and services are mapped through ViewMapping and ServiceMapping so a
 * TestAplicativo can build them, and the tests check dialogs, sub views, singletons and debug
 * mode. RecordingMainView logs what the app does to the main view as entries such as "add:",
 * "dialog:" and "close:" followed by the view's name. TestPlatformServices.Install is undone in
 * Dispose. Tests in the "Aplicativo" collection run one at a time in xUnit, so they do not share
 * Aplicativo.Instance at once.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Xamarin.Forms;
using Xunit;

namespace Tests.Framework
{
    public interface ITestDialogoView : IXFDialogView { }

    [ViewMapping(typeof(ITestDialogoView))]
    public class TestDialogo : XFDialogBase, ITestDialogoView { }

    /// <summary>
    /// Exposes the base presenter's protected methods; its result type is int, so closing without a
    /// value gives 0.
    /// </summary>
    public class TestDialogoPresenter : BaseXFDialogPresenter<ITestDialogoView, int>
    {
        public TestDialogoPresenter(Aplicativo Aplicativo) : base(Aplicativo) { }
        public Task<int> Perguntar() => ShowViewForResult();
        public Task Responder(int valor) => CloseView(valor);
        public Task Mostrar(bool esperar) => ShowView(esperar);
        public Task Fechar() => CloseView();
    }

    public interface ITestHostView : IXFView, ISubViewHost { }

    [ViewMapping(typeof(ITestHostView))]
    public class TestHost : XFSubViewHostBase, ITestHostView
    {
        public readonly Grid Grade = new Grid();
        readonly StackLayout botoes = new StackLayout();
        /// <summary>
        /// Grade and botoes are put into the page so that the areas the base class fills are
        /// actually shown.
        /// </summary>
        public TestHost() : base(true) { Content = new StackLayout { Children = { Grade, botoes } }; }
        protected override Grid ContentGrid => Grade;
        protected override StackLayout ButtonsStackLayout => botoes;
    }

    public class TestHostPresenter : BaseXFPresenter<ITestHostView>
    {
        public TestHostPresenter(Aplicativo Aplicativo) : base(Aplicativo) { }
        public Task Mostrar() => ShowView();
    }

    public interface ITestSubView : IXFSubView { }

    [ViewMapping(typeof(ITestSubView))]
    public class TestSub : XFViewBase, ITestSubView { }

    public class TestSubPresenter : BaseXFSubViewPresenter<ITestSubView>
    {
        public TestSubPresenter(Aplicativo Aplicativo) : base(Aplicativo) { }
        /// <summary>
        /// The sub view is shown inside the host presenter's view, and GetPresenter returns the
        /// same presenter on every call.
        /// </summary>
        protected override ISubViewHost Host => Aplicativo.GetPresenter<TestHostPresenter>().View;
        public Task Mostrar() => ShowView();
    }

    public interface ITestServico : IService { Aplicativo Dono { get; } }

    [ServiceMapping(typeof(ITestServico))]
    public class TestServico : ITestServico
    {
        public Aplicativo Dono { get; }
        public TestServico(Aplicativo Aplicativo) { Dono = Aplicativo; }
    }

    // Texts are the keys, as with an empty language table.
    [ServiceMapping(typeof(IStringsService))]
    public class TestStrings : IStringsService
    {
        public string GetString(string Identificador) => Identificador;
        /// <summary>
        /// Every key is reported unknown, and SetOverride ignores the table it is given.
        /// </summary>
        public string GetString(string Identificador, out bool Desconhecido) { Desconhecido = true; return Identificador; }
        public string GetString(string Identificador, params object[] Argumentos) => Identificador;
        public void SetOverride(Dictionary<string, string> newStrings) { }
    }

    [Collection("Aplicativo")]
    public class FrameworkTests : IDisposable
    {
        /// <summary>
        /// Field initializers run in order before the constructor, so the platform services are
        /// installed before TestAplicativo is created.
        /// </summary>
        readonly RecordingMainView main = new RecordingMainView();
        readonly IDisposable plataforma = TestPlatformServices.Install();
        readonly TestAplicativo app;

        public FrameworkTests()
        {
            app = new TestAplicativo(main);
        }

        public void Dispose() => plataforma.Dispose();

        [Fact]
        public async Task DialogoDevolveOResultadoDoFechamento()
        {
            var dlg = app.GetPresenter<TestDialogoPresenter>();
            var pergunta = dlg.Perguntar();
            await Task.Delay(50);
            Assert.False(pergunta.IsCompleted);
            await dlg.Responder(7);
            Assert.Equal(7, await pergunta);
            Assert.Equal(new[] { "add:TestDialogo", "dialog:TestDialogo", "close:TestDialogo" }, main.Log);

            // A new question starts without the previous answer.
            var outra = dlg.Perguntar();
            await Task.Delay(50);
            await dlg.Fechar();
            // Fechar closes without a value, so the answer is int's default, 0, and not the 7
            // given before.
            Assert.Equal(0, await outra);
        }

        [Fact]
        public async Task WaitForCloseEsperaOFechamento()
        {
            var dlg = app.GetPresenter<TestDialogoPresenter>();
            await dlg.Mostrar(false);
            Assert.Contains("dialog:TestDialogo", main.Log);
            await dlg.Fechar();

            var espera = dlg.Mostrar(true);
            await Task.Delay(50);
            Assert.False(espera.IsCompleted);
            await dlg.Fechar();
            await espera;
        }

        [Fact]
        public async Task ConfirmarAtendeVariosPedidosComUmaViewSo()
        {
            var confirmar = app.GetPresenter<DialogoConfirmarPresenter>();
            Assert.Same(confirmar, ((BindableObject)confirmar.View).BindingContext);
            var primeira = confirmar.ShowOk("a");
            var segunda = confirmar.ShowYesNo("b");
            await Task.Delay(50);
            Assert.Single(main.Log, l => l == "dialog:DialogoConfirmar");
            Assert.Equal(BotaoDialogoConfirmacao.SimNao, confirmar.Tipo);

            confirmar.FecharCommand.Execute(RespostaDialogoConfirmacao.Sim);
            Assert.Equal(RespostaDialogoConfirmacao.Sim, await primeira);
            Assert.Equal(RespostaDialogoConfirmacao.Sim, await segunda);

            // Close without an answer gives the previous one.
            var terceira = confirmar.ShowOk("c");
            await Task.Delay(50);
            await confirmar.Close();
            Assert.Equal(RespostaDialogoConfirmacao.Sim, await terceira);
        }

        [Fact]
        public void ServicosEPresentersSaoUnicos()
        {
            Assert.Same(app, Aplicativo.Instance);
            var servico = app.GetService<ITestServico>();
            Assert.Same(servico, app.GetService<ITestServico>());
            Assert.Same(app, servico.Dono);
            Assert.Same(app.GetPresenter<TestHostPresenter>(), app.GetPresenter<TestHostPresenter>());
            Assert.Throws<InvalidOperationException>(() => app.GetService<FrameworkTests>());
        }

        [Fact]
        public void DebugModeVemDoArquivoDeChave()
        {
            Assert.False(app.DebugMode);
            var arquivo = System.IO.Path.GetTempFileName();
            try
            {
                TestAplicativo.ChaveDebug = arquivo;
                System.IO.File.WriteAllText(arquivo, "<outro/>");
                Assert.False(new TestAplicativo(main).DebugMode);
                System.IO.File.WriteAllText(arquivo, "<debug><options simularBluetooth=\"true\"/></debug>");
                var depuracao = new TestAplicativo(main);
                Assert.True(depuracao.DebugMode);
                Assert.Equal("options", depuracao.DebugKeyDoc.Root.Element("options").Name.LocalName);
            }
            finally
            {
                TestAplicativo.ChaveDebug = null;
                System.IO.File.Delete(arquivo);
            }
        }

        [Fact]
        public async Task HostTrocaASubViewEAvisaAntes()
        {
            var host = app.GetPresenter<TestHostPresenter>();
            var sub = app.GetPresenter<TestSubPresenter>();
            var avisos = new List<(ISubView, ISubView)>();
            host.View.BeforeShowSubView += (s, e) => avisos.Add((e.ViewAtual, e.NovaView));

            await sub.Mostrar();
            var grade = ((TestHost)host.View).Grade;
            Assert.Same(sub.View, grade.Children.Single());
            Assert.Same(sub, app.GetPresenterByView<BasePresenter>(sub.View.GetType()));

            await app.ShowSubView(null, host.View);
            Assert.Empty(grade.Children);
            Assert.Equal(new[] { ((ISubView)null, (ISubView)sub.View), (sub.View, null) }, avisos);
        }
    }
}
