/*
 * Builds the channel panel of the oscilloscope view in code: a vertical root holds four centered
 * rows, each made of two 90-wide columns of labels and buttons. Every button's command is bound by
 * path, so it resolves against whatever BindingContext the view inherits. Data triggers bound to
 * channel state swap button text or style. Resources must be assigned before any highlighted
 * button is made, since those buttons read styles from it.
 */
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Raven.ScannerDiesel.Core.Xaml.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls
{
    public partial class OscCanal : ContentView
    {
        /// <summary>
        /// All these fields are assigned in InitializeComponent.
        /// </summary>
        private SimpleButton btnCanal1EscalaTensao;
        private SimpleButton btnCanal2EscalaTensao;
        private SimpleButton btnCanal3EscalaTensao;
        private ContentButton btnCanalInverter;
        private SimpleButton btnCanalMedidas;
        private SimpleButton btnCanalAcoplamento;
        private Label lblCanalMudaDetectaPico;
        private ContentButton btnCanalMudaDetectaPico;
        private Label lblCanalMudaFiltroPico;
        private ContentButton btnCanalMudaFiltroPico;
        private SimpleButton btnCanalAtenuacao;
        private SimpleButton btnCanal1Preset;
        private SimpleButton btnCanal2Preset;
        private SimpleButton btnCanal3Preset;

        private void InitializeComponent()
        {
            Resources = new ContentButtons();

            var raiz = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 190,
                Margin = new Thickness(0, 5, 0, 5),
                Spacing = 3
            };

            // Escala de tensao e inverter
            var linhaEscala = CriarLinha();

            var colunaEscala = new StackLayout { Orientation = StackOrientation.Vertical, WidthRequest = 90 };
            btnCanal1EscalaTensao = CriarBotao("OnCanal1MudaEscalaCommand");
            btnCanal1EscalaTensao.Text = Lang("oscCanalEscala");
            colunaEscala.Children.Add(btnCanal1EscalaTensao);
            btnCanal2EscalaTensao = CriarBotao("OnCanal2MudaEscalaCommand");
            btnCanal2EscalaTensao.Text = Lang("oscCanalEscala");
            colunaEscala.Children.Add(btnCanal2EscalaTensao);
            btnCanal3EscalaTensao = CriarBotao("OnCanal3MudaEscalaCommand");
            btnCanal3EscalaTensao.Text = Lang("oscCanalEscala");
            colunaEscala.Children.Add(btnCanal3EscalaTensao);
            linhaEscala.Children.Add(colunaEscala);

            var colunaInverter = new StackLayout { Orientation = StackOrientation.Vertical, WidthRequest = 90 };
            btnCanalInverter = CriarBotaoDestaque("CanalInverterOnOffCommand", "DadosCanalSelecionado.InverterOnOff",
                CriarLabel(Lang("oscCanalInverter"), false));
            colunaInverter.Children.Add(btnCanalInverter);
            linhaEscala.Children.Add(colunaInverter);

            raiz.Children.Add(linhaEscala);

            // Medidas e acoplamento
            var linhaMedidas = CriarLinha();

            var colunaMedidas = CriarColuna();
            colunaMedidas.Children.Add(CriarLabel(Lang("exibir"), false));
            btnCanalMedidas = CriarBotao("CanalMedidasCommand");
            btnCanalMedidas.Text = Lang("oscCanalMedidas");
            colunaMedidas.Children.Add(btnCanalMedidas);
            linhaMedidas.Children.Add(colunaMedidas);

            var colunaAcoplamento = CriarColuna();
            colunaAcoplamento.Children.Add(CriarLabel(Lang("oscCanalAcoplamento"), false));
            btnCanalAcoplamento = CriarBotao("CanalMudaAcoplamentoCommand");
            btnCanalAcoplamento.Triggers.Add(CriarGatilhoTexto("DadosCanalSelecionado.MudaAcoplamento", "true", Lang("oscCanalAcoplamentoAC")));
            btnCanalAcoplamento.Triggers.Add(CriarGatilhoTexto("DadosCanalSelecionado.MudaAcoplamento", "false", Lang("oscCanalAcoplamentoCC")));
            colunaAcoplamento.Children.Add(btnCanalAcoplamento);
            linhaMedidas.Children.Add(colunaAcoplamento);

            raiz.Children.Add(linhaMedidas);

            // Deteccao e filtro de pico
            var linhaPico = CriarLinha();

            var colunaDetectaPico = CriarColuna();
            lblCanalMudaDetectaPico = CriarLabel(Lang("oscCanalPico"), false);
            colunaDetectaPico.Children.Add(lblCanalMudaDetectaPico);
            btnCanalMudaDetectaPico = CriarBotaoDestaque("CanalMudaDetectaPicoCommand", "BotaoCanalMudaDetectaPico",
                CriarLabel(Lang("oscCanalDetectaPico"), true));
            colunaDetectaPico.Children.Add(btnCanalMudaDetectaPico);
            linhaPico.Children.Add(colunaDetectaPico);

            var colunaFiltroPico = CriarColuna();
            lblCanalMudaFiltroPico = CriarLabel(Lang("oscCanalPico"), false);
            colunaFiltroPico.Children.Add(lblCanalMudaFiltroPico);
            btnCanalMudaFiltroPico = CriarBotaoDestaque("CanalMudaFiltroPicoCommand", "BotaoCanalMudaFiltroPico",
                CriarLabel(Lang("oscCanalFiltroPico"), true));
            colunaFiltroPico.Children.Add(btnCanalMudaFiltroPico);
            linhaPico.Children.Add(colunaFiltroPico);

            raiz.Children.Add(linhaPico);

            // Atenuacao e presets
            var linhaPreset = CriarLinha();

            var colunaAtenuacao = CriarColuna();
            colunaAtenuacao.Children.Add(CriarLabel(Lang("oscCanalAtenuacao"), false));
            btnCanalAtenuacao = CriarBotao("CanalAtenuacaoCommand");
            btnCanalAtenuacao.SetBinding(SimpleButton.TextProperty, "DadosCanalSelecionado.AtenuacaoLabel");
            colunaAtenuacao.Children.Add(btnCanalAtenuacao);
            linhaPreset.Children.Add(colunaAtenuacao);

            var colunaPreset = CriarColuna();
            colunaPreset.Children.Add(CriarLabel(Lang("oscPreset"), false));
            btnCanal1Preset = CriarBotao("OnCanal1PresetCommand");
            btnCanal1Preset.Text = Lang("oscPreset");
            colunaPreset.Children.Add(btnCanal1Preset);
            btnCanal2Preset = CriarBotao("OnCanal2PresetCommand");
            btnCanal2Preset.Text = Lang("oscPreset");
            colunaPreset.Children.Add(btnCanal2Preset);
            btnCanal3Preset = CriarBotao("OnCanal3PresetCommand");
            btnCanal3Preset.Text = Lang("oscPreset");
            colunaPreset.Children.Add(btnCanal3Preset);
            linhaPreset.Children.Add(colunaPreset);

            raiz.Children.Add(linhaPreset);

            Content = raiz;
        }

        /// <summary>
        /// Resolves a translation key by calling the markup extension directly, passing null as the
        /// service provider, and casts the result to string.
        /// </summary>
        private static string Lang(string chave)
        {
            var extensao = new LangExtension { Source = chave };
            return (string)((IMarkupExtension)extensao).ProvideValue(null);
        }

        private static StackLayout CriarLinha()
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
        }

        private static StackLayout CriarColuna()
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                WidthRequest = 90,
                Spacing = 3
            };
        }

        private static Label CriarLabel(string texto, bool centralizarVertical)
        {
            var label = new Label
            {
                Text = texto,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 13
            };
            // Vertical centering is requested only for labels placed inside highlighted buttons.
            if (centralizarVertical)
                label.VerticalOptions = LayoutOptions.Center;
            return label;
        }

        private static SimpleButton CriarBotao(string comando)
        {
            var botao = new SimpleButton
            {
                WidthRequest = 80,
                HeightRequest = 35
            };
            botao.SetBinding(SimpleButton.CommandProperty, comando);
            botao.SetValue(SimpleButton.FontSizeProperty, 13d);
            return botao;
        }

        private ContentButton CriarBotaoDestaque(string comando, string caminhoAtivo, Label conteudo)
        {
            var botao = new ContentButton
            {
                Style = (Style)Resources["BotaoAzul"],
                WidthRequest = 80,
                HeightRequest = 35
            };
            botao.SetBinding(ContentButton.CommandProperty, comando);

            // The button keeps the BotaoAzul style until the bound value matches "true". When it
            // stops matching, the trigger restores the style that was there before.
            var gatilho = new DataTrigger(typeof(ContentButton))
            {
                Binding = new Binding(caminhoAtivo),
                Value = "true"
            };
            gatilho.Setters.Add(new Setter { Property = VisualElement.StyleProperty, Value = Resources["BotaoVerde"] });
            botao.Triggers.Add(gatilho);

            botao.Content = conteudo;
            return botao;
        }

        private static DataTrigger CriarGatilhoTexto(string caminho, string valor, string texto)
        {
            var gatilho = new DataTrigger(typeof(SimpleButton))
            {
                Binding = new Binding(caminho),
                Value = valor
            };
            gatilho.Setters.Add(new Setter { Property = SimpleButton.TextProperty, Value = texto });
            return gatilho;
        }
    }
}
