/*
 * Builds the history dialog in code: a title, five thumbnail buttons bound to DadosHistorico1 to
 * DadosHistorico5, a row with back button, slider and forward button, and a footer with clear and
 * exit commands, all scaled inside a ViewBoxOsc. Each thumbnail's style compares the selected
 * history index with that slot's Index. Slots 1 and 5 use a multi-converter for this; slots 2 to 4
 * use a green-style trigger. Slots 2 to 5 hide while their data is null.
 */
using System;
using DevExpress.Xpo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Raven.ScannerDiesel.Core.Xaml.ValueConverters;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IOscDialogoHistoricoView))]
    public partial class OscDialogoHistorico : XFDialogBase, IOscDialogoHistoricoView {
        /// <summary>
        /// Each chart is bound in CriarBotaoHistorico to its own DadosHistoricoN slot and to the
        /// shared DadosOsciloscopio.
        /// </summary>
        private GraficoHistorico graficoHistorico1;
        private GraficoHistorico graficoHistorico2;
        private GraficoHistorico graficoHistorico3;
        private GraficoHistorico graficoHistorico4;
        private GraficoHistorico graficoHistorico5;
        /// <summary>
        /// Kept as a field so AtualizarSliderMaximo can change its range later; its Value binds
        /// two-way to IndexHistoricoSlider.
        /// </summary>
        private Slider sliderHistorico;

        /// <summary>
        /// Hides the navigation bar.
        /// </summary>
        public OscDialogoHistorico() {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Converters are created before any binding uses them, and iifTodosEquals gets its
        /// ValorTrue and ValorFalse styles before it is registered. On Android the outer grid is
        /// fixed at 1024 by 550 for the ViewBoxOsc to scale.
        /// </summary>
        private void InitializeComponent() {
            var equals = new EqualsConverter();
            var todosEquals = new TodosEqualsMultiConverter();
            var iifTodosEquals = new IIFTodosEqualsMultiConverter();
            var falseIfNull = new FalseIfNullConverter();
            var navegacaoHistorico = new NavegacaoHistoricoValueConverter();

            Resources.Add("equals", equals);
            Resources.Add("todosEquals", todosEquals);
            iifTodosEquals.ValorTrue = BuscarRecurso("BotaoVerde");
            iifTodosEquals.ValorFalse = BuscarRecurso("BotaoAzul");
            Resources.Add("iifTodosEquals", iifTodosEquals);
            Resources.Add("falseIfNull", falseIfNull);
            Resources.Add("navegacaoHistorico", navegacaoHistorico);

            // Título
            var titulo = new Label {
                Style = (Style)BuscarRecurso("TitleLabel"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            titulo.SetBinding(Label.TextProperty, "Titulo");
            var painelTitulo = new BackgroundPanel { HeightRequest = 40, Content = titulo };

            // Miniaturas do histórico
            graficoHistorico1 = new GraficoHistorico();
            var botao1 = CriarBotaoHistorico("DadosHistorico1", graficoHistorico1);
            botao1.SetBinding(VisualElement.StyleProperty, CriarComparacaoIndice(iifTodosEquals, "DadosHistorico1"));

            graficoHistorico2 = new GraficoHistorico();
            var botao2 = CriarBotaoHistorico("DadosHistorico2", graficoHistorico2);
            botao2.Style = (Style)BuscarRecurso("BotaoAzul");
            botao2.SetBinding(VisualElement.IsVisibleProperty, new Binding("DadosHistorico2", converter: falseIfNull));
            AdicionarDestaque(botao2, todosEquals, "DadosHistorico2");

            graficoHistorico3 = new GraficoHistorico();
            var botao3 = CriarBotaoHistorico("DadosHistorico3", graficoHistorico3);
            botao3.Style = (Style)BuscarRecurso("BotaoAzul");
            botao3.SetBinding(VisualElement.IsVisibleProperty, new Binding("DadosHistorico3", converter: falseIfNull));
            AdicionarDestaque(botao3, todosEquals, "DadosHistorico3");

            graficoHistorico4 = new GraficoHistorico();
            var botao4 = CriarBotaoHistorico("DadosHistorico4", graficoHistorico4);
            botao4.Style = (Style)BuscarRecurso("BotaoAzul");
            botao4.SetBinding(VisualElement.IsVisibleProperty, new Binding("DadosHistorico4", converter: falseIfNull));
            AdicionarDestaque(botao4, todosEquals, "DadosHistorico4");

            graficoHistorico5 = new GraficoHistorico();
            var botao5 = CriarBotaoHistorico("DadosHistorico5", graficoHistorico5);
            botao5.SetBinding(VisualElement.IsVisibleProperty, new Binding("DadosHistorico5", converter: falseIfNull));
            botao5.SetBinding(VisualElement.StyleProperty, CriarComparacaoIndice(iifTodosEquals, "DadosHistorico5"));

            var listaGraficos = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 160,
                Spacing = 5,
                Children = { botao1, botao2, botao3, botao4, botao5 }
            };
            Grid.SetRow(listaGraficos, 0);
            Grid.SetColumnSpan(listaGraficos, 3);

            // Navegação
            var botaoVoltar = new SimpleButton {
                Text = "<",
                HeightRequest = 38,
                WidthRequest = 40,
                Margin = new Thickness(0, 5, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(botaoVoltar, 1);
            Grid.SetColumn(botaoVoltar, 0);
            botaoVoltar.SetValue(SimpleButton.FontSizeProperty, 13d);
            botaoVoltar.SetBinding(SimpleButton.CommandProperty, "VoltarCommand");
            botaoVoltar.SetBinding(VisualElement.IsEnabledProperty, "ExibirBotaoVoltar");
            botaoVoltar.SetBinding(VisualElement.IsVisibleProperty, new Binding("TotalHistorico", converter: navegacaoHistorico));

            sliderHistorico = new Slider {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 40,
                Margin = new Thickness(5, 5, 5, 0)
            };
            Grid.SetRow(sliderHistorico, 1);
            Grid.SetColumn(sliderHistorico, 1);
            sliderHistorico.SetBinding(Slider.ValueProperty, new Binding("IndexHistoricoSlider", BindingMode.TwoWay));
            sliderHistorico.SetBinding(VisualElement.IsEnabledProperty, "ExibirSlider");
            sliderHistorico.SetBinding(VisualElement.IsVisibleProperty, new Binding("TotalHistorico", converter: navegacaoHistorico));

            var botaoAvancar = new SimpleButton {
                Text = ">",
                HeightRequest = 38,
                WidthRequest = 40,
                Margin = new Thickness(0, 5, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(botaoAvancar, 1);
            Grid.SetColumn(botaoAvancar, 2);
            botaoAvancar.SetValue(SimpleButton.FontSizeProperty, 13d);
            botaoAvancar.SetBinding(SimpleButton.CommandProperty, "AvancarCommand");
            botaoAvancar.SetBinding(VisualElement.IsEnabledProperty, "ExibirBotaoAvanco");
            botaoAvancar.SetBinding(VisualElement.IsVisibleProperty, new Binding("TotalHistorico", converter: navegacaoHistorico));

            var gradeHistorico = new Grid {
                RowSpacing = 5,
                ColumnSpacing = 0,
                Padding = new Thickness(5),
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children = { listaGraficos, botaoVoltar, sliderHistorico, botaoAvancar }
            };

            var painelHistorico = new BackgroundPanel {
                Padding = new Thickness(0),
                HeightRequest = 220,
                Content = gradeHistorico
            };
            Grid.SetRow(painelHistorico, 1);

            // Rodapé
            var botaoLimpar = new SimpleButton {
                Text = Traduzir("oscLimparHistorico"),
                WidthRequest = 150,
                HeightRequest = 40
            };
            botaoLimpar.SetBinding(SimpleButton.CommandProperty, "LimparHistoricoCommand");
            botaoLimpar.SetValue(SimpleButton.FontSizeProperty, 13d);

            var botaoSair = new SimpleButton {
                Text = Traduzir("sair"),
                WidthRequest = 80,
                HeightRequest = 40
            };
            botaoSair.SetBinding(SimpleButton.CommandProperty, "CancelarCommand");
            botaoSair.SetValue(SimpleButton.FontSizeProperty, 13d);

            var rodape = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 5,
                Children = { botaoLimpar, botaoSair }
            };
            Grid.SetRow(rodape, 2);

            var gradePrincipal = new Grid {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                RowSpacing = 5,
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children = { painelTitulo, painelHistorico, rodape }
            };

            var gradeExterna = new Grid();
            if (Device.RuntimePlatform == Device.Android) {
                gradeExterna.WidthRequest = 1024;
                gradeExterna.HeightRequest = 550;
            }
            gradeExterna.Children.Add(gradePrincipal);

            var viewBox = new ViewBoxOsc();
            viewBox.SetValue(ViewBox.ContentProperty, gradeExterna);

            Content = viewBox;
        }

        /// <summary>
        /// Both the command parameter and the thumbnail's data bind to the same DadosHistoricoN
        /// path, so opening a button passes exactly the capture it shows.
        /// </summary>
        private ContentButton CriarBotaoHistorico(string dadosHistorico, GraficoHistorico grafico) {
            // Five buttons 150 wide with spacing 5 take 5 × 150 + 4 × 5 = 770 units in the
            // thumbnail row.
            var botao = new ContentButton { WidthRequest = 150 };
            botao.SetBinding(ContentButton.CommandProperty, "AbrirGraficoHistoricoCommand");
            botao.SetBinding(ContentButton.CommandParameterProperty, dadosHistorico);

            Grid.SetColumn(grafico, 0);
            grafico.SetBinding(GraficoHistorico.DadosHistoricoProperty, dadosHistorico);
            grafico.SetBinding(GraficoHistorico.DadosOsciloscopioProperty, "DadosOsciloscopio");
            grafico.HorizontalOptions = LayoutOptions.FillAndExpand;
            grafico.VerticalOptions = LayoutOptions.FillAndExpand;

            var indice = new Label { HorizontalOptions = LayoutOptions.Center };
            Grid.SetRow(indice, 1);
            // The label binds through DadosHistoricoN, so it shows nothing while that slot is
            // null.
            indice.SetBinding(Label.TextProperty, dadosHistorico + ".Index");

            // The chart fills the star row, and the index label sits in the Auto row below it.
            botao.Content = new Grid {
                RowSpacing = 0,
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children = { grafico, indice }
            };
            return botao;
        }

        /// <summary>
        /// Binds the selected history index and this slot's Index so a converter can tell whether
        /// this slot is the selected capture.
        /// </summary>
        private static MultiBinding CriarComparacaoIndice(IMultiValueConverter conversor, string dadosHistorico) {
            // The converter gets the selected index first and this slot's Index second.
            return new MultiBinding {
                Converter = conversor,
                Bindings = {
                    new Binding("DadosOsciloscopio.IndexHistoricoSelecionado"),
                    new Binding(dadosHistorico + ".Index")
                }
            };
        }

        /// <summary>
        /// Highlights a thumbnail green when its Index equals the selected history index; other
        /// thumbnails keep the BotaoAzul style set before this is called.
        /// </summary>
        private void AdicionarDestaque(ContentButton botao, IMultiValueConverter todosEquals, string dadosHistorico) {
            // Value is the string "True", so the match depends on how the trigger compares the
            // converter's result with that text.
            var gatilho = new DataTrigger(typeof(ContentButton)) {
                Binding = CriarComparacaoIndice(todosEquals, dadosHistorico),
                Value = "True"
            };
            // The style is looked up once, when the dialog is built.
            gatilho.Setters.Add(new Setter { Property = VisualElement.StyleProperty, Value = BuscarRecurso("BotaoVerde") });
            botao.Triggers.Add(gatilho);
        }

        /// <summary>
        /// Looks in the page's own resources first, then the application's; the application lookup
        /// throws if the key is in neither.
        /// </summary>
        private object BuscarRecurso(string chave) {
            // A key not in the page's resources, such as BotaoVerde, falls through to the
            // application dictionary.
            if (Resources.TryGetValue(chave, out object valor))
                return valor;
            return Application.Current.Resources[chave];
        }

        /// <summary>
        /// Captions are resolved once, when the dialog is built.
        /// </summary>
        private static string Traduzir(string chave) {
            // ProvideValue gets a null service provider here.
            return (string)((IMarkupExtension)new LangExtension { Source = chave }).ProvideValue(null);
        }
    }
}
