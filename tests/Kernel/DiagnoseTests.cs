using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AndroidHost;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Presenter.Testes.Leituras;
using Raven.ScannerDiesel.Core.Simulador;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Scanner3.Droid.XamarinForms.Renderers;
using Tests.Orm;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Tests.Kernel
{
    /// <summary>
    /// The diagnosis screens as the program joins them: the real app on the host stand-in, started behind the
    /// licence gate, put in simulator mode by PrimeiroAcesso's simulator command, then driven by taps.
    /// </summary>
    public class DiagnoseTests : TesteDeTela
    {
        public DiagnoseTests() : base("rsd-diagnose-") { }

        /// <summary>
        /// First access, the simulator button, then the vehicle chosen and connected: the test menu opens.
        /// </summary>
        private void Conectar(string montadora, string modelo, string titulo)
        {
            IniciarNoSimulador();
            Tocar("menu_testar", montadora, "continuar", modelo, "continuar", "conectar_IniciarTeste");
            Ver(titulo, "menuTestes_leituras", "menuTestes_falhas", "menuTestes_codigoECU", "menuTestes_avancado");
        }

        private void ConectarMarelli() => Conectar("Fiat", "Palio 1.4 8V Flex", "Injeção Eletrônica - Fiat Marelli 7GF");

        private void ConectarEDC07() => Conectar("Volkswagen", "Constellation 24.250 MWM 6 cil.", "Injeção Eletrônica - VW EDC07 6 cil.");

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
        public void Leituras_VisiveisMudamDeValor()
        {
            ConectarMarelli();
            Tocar("menuTestes_leituras");
            Ver("scanner_leituras_descricao_" + Dados.Instance.EnumLeituras["Lt_Rot_Motor"], "leituras_exibirFavoritas");
            var presenter = Aplicativo.Instance.GetPresenter<LeiturasPresenter>();

            // The list's renderer reports the rows on screen; the readings among them are asked for.
            var rotacao = presenter.Leituras.SelectMany(g => g).Single(l => l.Identificador == Dados.Instance.EnumLeituras["Lt_Rot_Motor"]);
            Assert.True(host.RunUntil(() => rotacao.Valor != null));
            var primeiro = rotacao.Valor;
            Assert.True(host.RunUntil(() => rotacao.Valor != primeiro));
            Ver(rotacao.ValorFormatado);

            // The last reading starred and the favourites shown: that one, off screen until then, is asked for, and
            // the readings on screen before are switched off (the simulator refuses one request in eleven, as a
            // communication error, so one of them may stay on).
            var lista = (ListViewEx)presenter.View.GetType().GetField("lstLeituras", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(presenter.View);
            var ativas = (HashSet<Leitura>)typeof(LeiturasPresenter).GetField("ativas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(presenter);
            var visiveis = lista.GetVisibleItems<Leitura>().ToList();
            Assert.True(host.RunUntil(() => visiveis.All(ativas.Contains)));
            var todas = presenter.Leituras.SelectMany(g => g).ToList();
            var ultima = todas[todas.Count - 1];
            Assert.Null(ultima.Valor);
            var estrela = ((Grid)PageText.Find(host.Page, "scanner_leituras_descricao_" + ultima.Identificador).Element.Parent).Children.OfType<Raven.ScannerDiesel.Core.Xaml.Controls.CheckBox>().Single(c => Grid.GetColumn(c) == 5);
            Executar(() => estrela.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(estrela));
            Assert.True(ultima.Favorita);
            Tocar("leituras_exibirFavoritas");
            Assert.True(host.RunUntil(() => ultima.Valor != null));
            Assert.True(host.RunUntil(() => visiveis.Count(ativas.Contains) <= 1), visiveis.Count(ativas.Contains) + " readings still on");
            Tocar("leituras_exibirTodas");

            // Back on every reading and scrolled to the end, the one before the last is asked for too.
            var penultima = todas[todas.Count - 2];
            Assert.Null(penultima.Valor);
            var nativa = ((ListViewExRenderer)Platform.GetRenderer(lista)).Control;
            host.Looper.Post(() => nativa.SetSelection(nativa.Adapter.Count - 1));
            Assert.True(host.RunUntil(() => penultima.Valor != null));
        }

        [Fact]
        public void CodigoECU_Identificacao()
        {
            ConectarEDC07();
            Tocar("menuTestes_codigoECU");
            TocarNaLinha("scanner_codigoECU_" + Dados.Instance.EnumCodigoECU["ECU_VIN"], "9532L82W5AR002335");
        }

        [Fact]
        public void Atuador_LigadoEDesligado()
        {
            ConectarMarelli();
            Tocar("menuTestes_atuadores");
            var bomba = "scanner_atuador_descricao_" + Dados.Instance.EnumAtuadores["Atuador_Rele_BombComb"];
            TocarNaLinha(bomba, "atuador_ativar");
            TocarNaLinha(bomba, "atuador_desativar");
            TocarNaLinha(bomba, "atuador_ativar");
        }

        private void Concluido(string texto)
        {
            TocarNaLinha(texto, "ok");
            Ver("Avancado");
            host.RunUntil(() => false, TimeSpan.FromMilliseconds(300));
        }

        [Fact]
        public void Ajustes_ValorEstadoEMensagem()
        {
            ConectarEDC07();
            Tocar("menuTestes_avancado");
            var unidade = " scanner_unidades_14";

            // Value change: one step down, the warning answered, and the scanner keeps the new value.
            IniciarAjuste("Prog_VelocidadeMaxima");
            Ver("150" + unidade);
            Tocar("-");
            Ver("149" + unidade);
            Tocar("continuar");
            TocarNaLinha("scanner_textos_" + Dados.Instance.EnumTextos["TXT_DesligueIgnicaoAtencao"], "continuar");
            Concluido("avancado_programacaoConcluido");

            // State change: disabled to enabled.
            IniciarAjuste("Prog_HabDesLimRotMotor");
            Ver("scanner_estados_" + Dados.Instance.EnumEstados["Estado_Desabilitado"]);
            Tocar("+");
            Ver("scanner_estados_" + Dados.Instance.EnumEstados["Estado_Habilitado"]);
            Tocar("continuar");
            Concluido("avancado_programacaoConcluido");

            // Messages, then the readings the test sends.
            IniciarAjuste("Teste_CorteRot1");
            TocarNaLinha("scanner_textos_" + Dados.Instance.EnumTextos["TXT_LigueMotor"], "continuar");
            Ver("LeiturasAjuste", "1282 scanner_unidades_" + Dados.Instance.EnumUnidades["Unit_mgc"]);
            Tocar("continuar");
            Concluido("avancado_testeConcluido");

            // The scanner kept the value set above; cancelled, the adjustment closes.
            IniciarAjuste("Prog_VelocidadeMaxima");
            Ver("149" + unidade);
            Tocar("cancelar", "sim");
            Sumir("EfetuarAjuste");
        }

        [Fact]
        public void Ajustes_BarraDeEsperaETelaPersonalizada()
        {
            ConectarMarelli();
            Tocar("menuTestes_avancado");

            // The wait bar runs its fourteen seconds to the end.
            IniciarAjuste("Proc_ResetConfig");
            Ver("BarraAguarde");
            Assert.True(host.RunUntil(() => PageText.Find(host.Page, "avancado_procedimentoConcluido") != null, TimeSpan.FromSeconds(20)), PageText.Render(host.Page));
            Concluido("avancado_procedimentoConcluido");

            // The [EXEMPLO] screen, chosen by the tag of the scanner's message: its button, then continue.
            // The [AjusteDebug] scripts follow the kernel's ids in name order: AutoAuth, Exemplo, ...
            IniciarAjuste(Dados.Instance.EnumAjustes.Values.Max() + 2);
            Ver("TelaExemplo", "255");
            Tocar("ajuste_exemplo_botaoExemplo");
            Ver("textos_desconhecido");
            Tocar("continuar");
            Concluido("avancado_testeConcluido");
        }
    }
}
