using System;
using System.Collections.Generic;
using System.Linq;
using AndroidHost;
using DevExpress.Xpo;
using NLog.Targets;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Presenter.Osciloscopio;
using Raven.ScannerDiesel.Core.Services;
using Tests.Kernel;
using Xamarin.Forms;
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
        private readonly Registro log = new Registro { Layout = "${message} ${exception:format=tostring}" };

        /// <summary>
        /// The log, kept under a lock: the simulator's frames are logged from other threads while the test reads it.
        /// </summary>
        private class Registro : TargetWithLayout
        {
            private readonly List<string> linhas = new List<string>();

            protected override void Write(NLog.LogEventInfo logEvent)
            {
                var linha = RenderLogEvent(Layout, logEvent);
                lock (linhas)
                    linhas.Add(linha);
            }

            public List<string> Linhas()
            {
                lock (linhas)
                    return linhas.ToList();
            }
        }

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
            // A static of the compression analysis, left set when an earlier test's app ended between its two passes.
            OsciloscopioUtil.ProcessaDC = false;
            var configuracao = new NLog.Config.LoggingConfiguration();
            configuracao.AddRuleForAllLevels(log);
            NLog.LogManager.Configuration = configuracao;
            IniciarNoSimulador();
            Executar(() => Aplicativo.Instance.GetPresenter<MenuPrincipalPresenter>().OsciloscopioCommand.Execute(null));
            Ver("oscFuncoesDedicadas_titulo", "osc3Canais", "oscTesteCompressao");
        }

        /// <summary>
        /// The 3-channel scope, once the saved settings it replays have been answered: channel 1 was last used at
        /// 500 mV, the rest are the defaults (scale 0: channels 2 and 3 off, the last command replayed).
        /// </summary>
        private OsciloscopioPresenter AbrirOsciloscopio()
        {
            AbrirFuncoesDedicadas();
            Aplicativo.Instance.GetService<SettingsService>().Ch1Escala = 6;
            Tocar("osc3Canais");
            Ver("oscRunStop", "oscSingle", "oscCanal1", "oscCanal2", "oscCanal3", "oscEscalaTempo", "oscTrigger", "oscSair");
            Respondido("OSC_CH3_MudaEscala=00");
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
            Assert.True(host.RunUntil(() => log.Linhas().Any(l => l.StartsWith("Enviando comando '" + comando))),
                comando + " not sent; sent:\n" + string.Join("\n", log.Linhas().Where(l => l.StartsWith("Enviando"))));

        /// <summary>
        /// Waits until the simulator has answered the command sent last, with a config frame unless another reply
        /// is named.
        /// </summary>
        private void Respondido(string comando, string resposta = "OSC_Config")
        {
            Enviado(comando);
            Assert.True(host.RunUntil(() =>
            {
                var logs = log.Linhas();
                var enviado = logs.FindLastIndex(l => l.StartsWith("Enviando comando '" + comando));
                return logs.Skip(enviado + 1).Any(l => l.StartsWith("Comando recebido: '" + resposta + "'"));
            }), comando + " not answered");
            // The app polls for the reply every 100 ms.
            host.RunUntil(() => false, TimeSpan.FromMilliseconds(500));
        }

        [Fact]
        public void Osciloscopio_AbreComAsConfiguracoesSalvas_RunStopESair()
        {
            var osc = AbrirOsciloscopio();
            // The simulator starts stopped, so the scope is set running; then the saved settings are replayed and
            // its frames report them: channels 2 and 3 off, the time scale kept at its first (the setting's 0 is
            // none), trigger at 50, pulse type, auto mode and falling slope on channel 1.
            Ver("CH1 500mV", "CH2 0.00V", "CH3 0.00V", "T 1", "TRIG CH1", "50", "oscRun");
            Assert.True(osc.DadosTrigger.TipoPulso && osc.DadosTrigger.Modo && osc.DadosTrigger.InclinacaoDescida);
            Assert.False(osc.DadosTrigger.QuandoPulsoMenor);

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
            Ver("CH1 1V");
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

            Tocar("oscCanal1", "oscCanal1", "oscCanalAcoplamentoCC");
            Respondido("OSC_CH1_MudaAcoplamento");
            Assert.True(osc.DadosCanal1.MudaAcoplamento);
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
            Assert.False(osc.DadosTrigger.Modo);
            Tocar("oscTriggerInclinacao");
            Respondido("OSC_Trigger_MudaInclinacao");
            Assert.False(osc.DadosTrigger.InclinacaoDescida);

            Tocar("oscCanal1", "oscCanalFiltroPico");
            Respondido("OSC_CH1_MudaFiltro");
            Assert.True(osc.DadosCanal1.MudaFiltroPico);
        }
    
        [Fact]
        public void CursorMedidasReguaEConfiguracoes_AbremEVoltam()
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
            // The cursor's Ref1 origin reads the trace just loaded.
            Assert.True(osc.DadosCanalRef1.OnOff);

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
            Respondido("OSC_AutoSet=03");
            // Help is shown once a test has run; its hidden button's command opens it.
            Executar(() => Aplicativo.Instance.GetPresenter<OscTesteCompressaoPresenter>().AjudaCommand.Execute(null));
            VerTela("OscAjudaTesteCompressao");
            Tocar("voltar");
            VerTela("OscTesteCompressao");
        }
    
        /// <summary>
        /// Channel 1 at 1V, running: the simulator's samples (a cranking battery, 12 V at most) arrive, Grafico draws
        /// them, each frame is kept and the history dialog opens with them; leaving the scope stops them.
        /// </summary>
        [Fact]
        public void Traco_AmostrasDesenhadasEGuardadasNoHistorico()
        {
            var osc = AbrirOsciloscopio();
            var grafico = PageText.Items(host.Page).First(i => i.Text == "Osciloscopio").Element
                .FindByName<Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls.Grafico>("grafico")
                .FindByName<SkiaSharp.Views.Forms.SKCanvasView>("grafico");
            var desenhos = 0;
            grafico.PaintSurface += (s, e) => desenhos++;
            Tocar("oscCanal1", "oscCanalEscala", "1V");
            Respondido("OSC_CH1_MudaEscala=07");
            Assert.True(host.RunUntil(() => desenhos > 0 && osc.DadosOsciloscopio.TotalHistorico > 1), "no frame drawn and kept");
            Assert.Equal(6144, osc.DadosCanal1.Valores.Max(v => v.hi));
            // Nothing failed once the scope started: no handler, drawing or UI error was logged (the update check,
            // refused with no server, aside).
            Assert.DoesNotContain(log.Linhas().SkipWhile(l => !l.StartsWith("Enviando comando 'OSC_Start'")),
                l => l.Contains("Exception") && !l.StartsWith("Erro ao verificar atualização"));

            Tocar("sair");
            Sumir("20V");
            Tocar("oscHistorico");
            VerTela("OscDialogoHistorico");
            Tocar("sair");
            Sumir("OscDialogoHistorico");

            // Leaving the scope stops its frames and samples.
            Tocar("oscSair");
            Respondido("OSC_Stop", "OSC_Stop");
            Func<int> quadros = () => log.Linhas().Count(l => l.StartsWith("Comando recebido: 'OSC_ConURC'"));
            var recebidos = quadros();
            host.RunUntil(() => false, TimeSpan.FromMilliseconds(750));
            Assert.Equal(recebidos, quadros());
        }

        /// <summary>
        /// The maximum measured on channel 1 reads the same volts at 1V and at 2V a division.
        /// </summary>
        [Fact]
        public void Medida_MesmaTensaoEmDuasEscalas()
        {
            var osc = AbrirOsciloscopio();
            Tocar("oscCanal1", "oscCanalMedidas", "oscCanalMedidasMaximo", "sair");
            Sumir("oscCanalMedidasRMS");
            var medidas = new List<string>();
            foreach (var (escala, comando) in new[] { ("1V", "07"), ("2V", "08") })
            {
                Tocar("oscCanalEscala", escala);
                Respondido("OSC_CH1_MudaEscala=" + comando);
                Tocar("sair");
                Sumir("20V");
                Assert.True(host.RunUntil(() => osc.DadosCanal1.Valores.Max(v => v.hi) == 12 * 512 * 1000 / OsciloscopioUtil.tensoesValor[osc.DadosCanal1.EscalaTensao]));
                host.RunUntil(() => false, TimeSpan.FromMilliseconds(300));
                medidas.Add(osc.MedidasSelecionadasCanal.Single(m => m.Medida == Medidas.Maximo).Valor);
            }
            Assert.Equal(medidas[0], medidas[1]);
            Assert.Equal("12.00V", medidas[0]);
        }

        /// <summary>
        /// The compression test in its default mode (the battery's voltage on channel 1), from the guide's start: the
        /// simulator's 4 cylinders at 200 rpm are found, and the battery's level is read once AC coupling is off.
        /// </summary>
        [Fact]
        public void TesteCompressao_TensaoDaBateria_CalculaRotacaoECilindros()
        {
            AbrirFuncoesDedicadas();
            Tocar("oscTesteCompressao", "oscGuiaTesteCompGuia", "oscGuiaTesteCompTensaoBateria", "proximo", "proximo", "proximo");
            Tocar("oscGuiaTesteCompIniciar");
            VerTela("OscTesteCompressao");
            Ver("oscGuiaTesteCompInf_3");
            var teste = Aplicativo.Instance.GetPresenter<OscTesteCompressaoPresenter>();
            Assert.Equal(new float[] { 100, 100, 100, 100 }, teste.ValoresCilindro.Select(v => (float)Math.Round(v)));
            // A stroke every 60 points of 2.5 ms (250 ms a division): the engine's cycle, from which the speed is
            // computed, spans 240.
            Assert.Equal(new[] { 60, 60, 60, 60 }, teste.IndicesCilindro.Skip(1).Zip(teste.IndicesCilindro, (b, a) => b - a));
            Assert.Equal(14, teste.DadosTempo.Escala);
            // The battery's level was read at 5V a division, with AC coupling off; then the scope was stopped.
            Assert.Equal(9, teste.DadosCanal1.EscalaTensao);
            Assert.False(teste.DadosCanal1.MudaAcoplamento);
            Assert.True(host.RunUntil(() => !teste.DadosOsciloscopio.RunStop));

            // The fine adjustment draws the cylinders' markers (their handle image is missing here). Restarted, the test
            // has no raw values until its next analysis: recalculating the cylinders meanwhile does nothing.
            Assert.True(host.RunUntil(() => teste.ExibirReiniciar));
            var antes = log.Linhas().Count;
            Tocar("oscGuiaTesteCompMotorAjusteFino");
            Assert.True(teste.EditarTeste);
            Executar(() =>
            {
                teste.ReiniciarCommand.Execute(null);
                teste.RecalcularCilindrosCommand.Execute(null);
            });
            Assert.False(teste.ExibirReiniciar);
            Assert.DoesNotContain(log.Linhas().Skip(antes), l => l.Contains("NullReferenceException"));
        }

        /// <summary>
        /// Commands answered without a setting of their own to show: each is sent from its control and answered.
        /// </summary>
        [Theory]
        [InlineData("OSC_Single", "OSC_Config", "oscSingle")]
        [InlineData("OSC_AutoSet=01", "OSC_Config", "oscAutoSet", "oscAutoSetGenerico")]
        [InlineData("OSC_Calibra0V", "OSC_Calibra0V", "oscConfiguracoes", "oscConfiguracoesAutoCalibracao", "oscAutoCalibracaoIniciar")]
        public void Comando_RespondidoPeloSimulador(string comando, string resposta, params string[] toques)
        {
            AbrirOsciloscopio();
            Tocar(toques);
            Respondido(comando, resposta);
        }
    }
}
