using System;
using System.Linq;
using AndroidHost;
using DevExpress.Xpo;
using NLog.Targets;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Presenter.Osciloscopio;
using Raven.ScannerDiesel.Core.Services;
using Tests.Kernel;
using Xunit;

namespace Tests.Osciloscopio
{
    /// <summary>
    /// The oscilloscope screens as the program joins them: the real app on the host stand-in, started behind the
    /// licence gate, put in simulator mode by PrimeiroAcesso's simulator command, then MenuPrincipal's oscilloscope
    /// command (its button is hidden in this app flavour) and the screens' own controls. The commands sent to the
    /// scanner are read from the Bluetooth service's log.
    /// </summary>
    public class OsciloscopioTests : TesteDeTela
    {
        private readonly MemoryTarget log = new MemoryTarget { Layout = "${message} ${exception:format=tostring}" };

        public OsciloscopioTests() : base("rsd-osc-") { }

        /// <summary>
        /// The app stopped, then the log target dropped, before the data folder goes.
        /// </summary>
        public override void Dispose()
        {
            Encerrar();
            NLog.LogManager.Configuration = null;
            base.Dispose();
        }

        /// <summary>
        /// First access, the simulator button, then the oscilloscope command: the dedicated functions open.
        /// </summary>
        private void AbrirFuncoesDedicadas()
        {
            var configuracao = new NLog.Config.LoggingConfiguration();
            configuracao.AddRuleForAllLevels(log);
            NLog.LogManager.Configuration = configuracao;
            IniciarNoSimulador();
            Executar(() => Aplicativo.Instance.GetPresenter<MenuPrincipalPresenter>().OsciloscopioCommand.Execute(null));
            Ver("oscFuncoesDedicadas_titulo", "osc3Canais", "oscTesteCompressao");
        }

        /// <summary>
        /// The 3-channel scope, once the settings it replays have been answered (the first one the simulator does
        /// not answer, the trigger slope, is left waiting).
        /// </summary>
        private OsciloscopioPresenter AbrirOsciloscopio()
        {
            AbrirFuncoesDedicadas();
            Tocar("osc3Canais");
            Ver("oscRunStop", "oscSingle", "oscCanal1", "oscCanal2", "oscCanal3", "oscEscalaTempo", "oscTrigger", "oscSair");
            Enviado("OSC_Trigger_MudaInclinacao");
            return Aplicativo.Instance.GetPresenter<OsciloscopioPresenter>();
        }

        /// <summary>
        /// Waits until the app shows that screen or dialog (its class name).
        /// </summary>
        private void VerTela(string view) =>
            Assert.True(host.RunUntil(() => PageText.Items(host.Page).Any(i => i.Kind == "view" && i.Text == view)),
                view + " not shown in\n" + PageText.Render(host.Page));

        /// <summary>
        /// Waits until the app has sent the command (its text up to the arguments given).
        /// </summary>
        private void Enviado(string comando) =>
            Assert.True(host.RunUntil(() => log.Logs.Any(l => l.StartsWith("Enviando comando '" + comando))),
                comando + " not sent; sent:\n" + string.Join("\n", log.Logs.Where(l => l.StartsWith("Enviando"))));

        /// <summary>
        /// Waits until the simulator has answered the command sent last with a config frame.
        /// </summary>
        private void Respondido(string comando)
        {
            Enviado(comando);
            Assert.True(host.RunUntil(() =>
            {
                var logs = log.Logs.ToList();
                var enviado = logs.FindLastIndex(l => l.StartsWith("Enviando comando '" + comando));
                return logs.Skip(enviado + 1).Any(l => l.StartsWith("Comando recebido: 'OSC_Config'"));
            }), comando + " not answered");
            // The app polls for the reply every 100 ms.
            host.RunUntil(() => false, TimeSpan.FromMilliseconds(500));
        }

        [Fact]
        public void Osciloscopio_AbreComValoresDoSimulador_RunStopESair()
        {
            var osc = AbrirOsciloscopio();
            // The simulator's config frame: 500 mV on each channel, time scale 3, trigger on channel 1; it starts
            // stopped, so the scope is set running.
            Respondido("OSC_RunStop");
            Ver("CH1 500mV", "CH2 500mV", "CH3 500mV", "T 3", "TRIG CH1", "oscRun");

            Tocar("oscRunStop");
            Respondido("OSC_RunStop");
            Ver("oscStop");
            Assert.False(osc.DadosOsciloscopio.RunStop);

            Tocar("oscSair");
            Enviado("OSC_Stop");
            Ver("menu_testar");
            Sumir("oscRunStop");
        }
    
        [Fact]
        public void Canal_EscalaAtenuacaoPresetPicoInverterMoverEAcoplamento()
        {
            var osc = AbrirOsciloscopio();
            Tocar("oscCanal1", "oscCanalEscala");
            Ver("oscEscalaTensao", "20V");
            Tocar("1V");
            Respondido("OSC_CH1_MudaEscala=07");
            Tocar("sair");
            Sumir("20V");

            Tocar("oscAtenuacao_1x", "oscAtenuacao_10x");
            Assert.Equal(10, osc.DadosCanal1.Atenuacao);
            Tocar("sair");
            Sumir("oscAtenuacao_1x");
            Ver("oscAtenuacao_10x");

            Tocar("oscPreset");
            Ver("oscPreset_Bateria");
            Tocar("oscPreset_Bateria", "oscPresetSelecionar");
            Respondido("OSC_CH1_MudaEscala=09");
            Respondido("OSC_Tempo_MudaEscala=0A");
            Tocar("oscCanalDetectaPico");
            Respondido("OSC_CH1_MudaDetecPico");

            Tocar("oscCanalInverter");
            Respondido("OSC_Trigger_Nivel");
            Assert.True(osc.DadosCanal1.InverterOnOff);

            Tocar("oscCanalMover");
            Assert.True(osc.DadosCanal1.Mover);

            // The simulator does not answer the coupling: the command is sent and waits.
            Tocar("oscCanal1", "oscCanal1", "oscCanalAcoplamentoCC");
            Enviado("OSC_CH1_MudaAcoplamento");
        }
    
        [Fact]
        public void TempoETrigger_EscalaPosicaoNivelCanalModoEFiltro()
        {
            var osc = AbrirOsciloscopio();
            Tocar("oscEscalaTempo");
            Ver("10us", "5s");
            Tocar("1ms");
            Respondido("OSC_Tempo_MudaEscala=07");
            Sumir("5s");

            Tocar("oscTempoZerar");
            Respondido("OSC_Tempo_Horizontal");

            Tocar("oscTrigger");
            Ver("oscTriggerNivel50", "oscTriggerOrigem");
            Tocar("oscTriggerNivel50");
            Respondido("OSC_Trigger_Nivel");
            Tocar("oscTriggerOrigem");
            Respondido("OSC_Trigger_Canal");
            Tocar("oscTriggerModo");
            Respondido("OSC_Trigger_MudaModo");

            // The simulator does not answer the peak filter: the command is sent and waits.
            Tocar("oscCanal1", "oscCanalFiltroPico");
            Enviado("OSC_CH1_MudaFiltro");
        }
    
        [Fact]
        public void CursorMedidasReguaConfiguracoesEHistorico_AbremEVoltam()
        {
            var osc = AbrirOsciloscopio();
            Tocar("oscCursor");
            Ver("oscCursorOrigemTitulo");
            Tocar("sair");
            Sumir("oscCursorOrigemTitulo");

            Tocar("oscCanal1", "oscCanalMedidas");
            Ver("oscCanalMedidasRMS");
            Tocar("sair");
            Sumir("oscCanalMedidasRMS");

            Tocar("oscRegua", "oscReguaVerticalPrincipal");
            Assert.Equal(5, osc.ReguaItemsVertical.Count);
            Tocar("oscReguaLimpar");
            Assert.Empty(osc.ReguaItemsVertical);

            Tocar("oscConfiguracoes");
            Ver("oscTemaFundoPreto");
            Tocar("oscTemaFundoPreto");
            Ver("oscTemaFundoBranco");
            Tocar("oscConfiguracoes");
            Sumir("oscTemaFundoBranco");

            // The simulator sends no samples, so no frame was recorded and the history has nothing to show.
            Tocar("oscHistorico");
            Assert.Equal(0, osc.DadosOsciloscopio.TotalHistorico);
            Sumir("OscDialogoHistorico");
            Ver("oscRunStop");

            // Saved on exit, read back when the scope opens again.
            Tocar("oscSair");
            Ver("menu_testar");
            Assert.Equal(2, Aplicativo.Instance.GetService<SettingsService>().TemaGrafico);
            Executar(() => Aplicativo.Instance.GetPresenter<MenuPrincipalPresenter>().OsciloscopioCommand.Execute(null));
            Tocar("osc3Canais", "oscConfiguracoes");
            Ver("oscTemaFundoBranco");
        }
    
        private int ReferenciasGravadas()
        {
            using (var sessao = new UnitOfWork(Aplicativo.Instance.Database.UserDataLayer))
                return new XPQuery<Raven.ScannerDiesel.Dados.Osciloscopio.Referencia>(sessao).Count(r => r.Descricao == "Rotação");
        }

        /// <summary>
        /// The reference browser, down to the saved reference's row.
        /// </summary>
        private void AbrirReferenciaGravada()
        {
            Tocar("oscReferenciaAbrir");
            Ver("oscReferenciaLocal");
            Tocar("oscReferenciaLocal", "Fiat", "oscReferenciaModelos", "Palio", "oscReferenciaDados", "Rotação");
        }

        [Fact]
        public void Referencia_SalvaAbreComoTracoRemoveEExclui_AutorEPerfil()
        {
            var osc = AbrirOsciloscopio();
            Tocar("oscReferencia", "oscReferenciaSalvar");
            VerTela("OscDialogoSalvarReferencia");
            var salvar = Aplicativo.Instance.GetPresenter<OscDialogoSalvarReferenciaPresenter>();
            Executar(() =>
            {
                salvar.CH1Selected = true;
                salvar.Marca = "Fiat";
                salvar.Modelo = "Palio";
                salvar.Ano = "2010";
                salvar.Descricao = "Rotação";
            });
            Tocar("salvar");
            Sumir("OscDialogoSalvarReferencia");
            Assert.Equal(1, ReferenciasGravadas());

            AbrirReferenciaGravada();
            Tocar("oscReferenciaAbrir");
            Ver("oscRunStop", "oscReferenciaRef1");
            Assert.True(osc.ExibirRef1);

            Tocar("oscReferenciaAutor");
            VerTela("OscDialogoReferenciaAutor");
            Ver("Rotação");
            Tocar("voltar");
            Sumir("OscDialogoReferenciaAutor");

            Tocar("oscReferenciaRemover");
            Sumir("oscReferenciaRef1");

            AbrirReferenciaGravada();
            Tocar("oscReferenciaExcluir", "sim");
            Assert.Equal(0, ReferenciasGravadas());

            // Online references and the online profile go through the web API's licence check, which reaches
            // no server here.
            Tocar("oscReferenciaOnline", "oscReferenciaBuscar");
            Ver("oscReferenciaErroConexao");
            Tocar("ok", "sair");
            Tocar("oscPerfilOnline");
            Ver("oscReferenciaErroConexao");
            Tocar("ok");
            Ver("oscRunStop");
        }
    
        [Fact]
        public void TesteCompressao_GuiaGuardaOsPassosEAbreOTeste()
        {
            AbrirFuncoesDedicadas();
            Tocar("oscTesteCompressao", "oscGuiaTesteCompGuia");
            Ver("oscGuiaTesteCompModo", "oscGuiaTesteCompTensaoBateria");
            // The current mode's button is hidden (nothing sets ExibirBotaoTestePorCorrente); its command is what it
            // would run.
            var guia = Aplicativo.Instance.GetPresenter<OscGuiaTesteCompressaoPresenter>();
            Executar(() => guia.TestePorCorrenteCommand.Execute(null));
            Tocar("proximo", "proximo");
            Ver("oscGuiaTesteCompPinca");
            Tocar("80A", "proximo");
            Ver("oscGuiaTesteCompCilindros");
            Tocar("+", "proximo");
            Ver("oscGuiaTesteCompEscalaCorrente");
            Tocar("+", "proximo");

            var settings = Aplicativo.Instance.GetService<SettingsService>();
            Assert.Equal(2, settings.TesteCompressaoModo);
            Assert.Equal(80, settings.TesteCompressaoModoAmp);
            Assert.Equal(5, settings.TesteCompressaoQtdCilindro);
            Assert.Equal(100, settings.TesteCompressaoEscalaCorrente);
            Tocar("oscGuiaTesteCompIniciar");
            Enviado("OSC_Start");
            VerTela("OscTesteCompressao");
            // The simulator does not answer the autoset: the command is sent and waits.
            Enviado("OSC_AutoSet=03");
            // Help is shown once a test has run (samples needed); its hidden button's command opens it.
            Executar(() => Aplicativo.Instance.GetPresenter<OscTesteCompressaoPresenter>().AjudaCommand.Execute(null));
            VerTela("OscAjudaTesteCompressao");
            Tocar("voltar");
            VerTela("OscTesteCompressao");
        }
    
        /// <summary>
        /// Commands the simulator does not answer: each is sent from its control and waits.
        /// </summary>
        [Theory]
        [InlineData("OSC_Single", "oscSingle")]
        [InlineData("OSC_AutoSet=01", "oscAutoSet", "oscAutoSetGenerico")]
        [InlineData("OSC_Calibra0V", "oscConfiguracoes", "oscConfiguracoesAutoCalibracao", "oscAutoCalibracaoIniciar")]
        public void ComandoSemRespostaDoSimulador_Enviado(string comando, params string[] toques)
        {
            AbrirOsciloscopio();
            Tocar(toques);
            Enviado(comando);
        }
    }
}
