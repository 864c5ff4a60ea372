/*
 * Builds the system-information screen in code: a title band, a scrolling body of scanner, module,
 * release, block and update panels, and a back button, all scaled inside a ViewBox. Labels and
 * images come from markup extensions and app resources, while values, commands and panel
 * visibility bind to the binding context.
 */
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Model;
using Xamarin.Forms;
using Raven.ScannerDiesel.Core.Presenter.Configuracoes;
using Raven.ScannerDiesel.Core.ViewsXF.Util;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Xaml.ValueConverters;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Controls;

namespace Raven.ScannerDiesel.Core.ViewsXF.Configuracoes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]	
	[ViewMapping(typeof(IInformacoesSistemaView))]
	public partial class InformacoesSistema : XFViewBase, IInformacoesSistemaView
	{
		public InformacoesSistema ()
		{
            // These converters must be registered before InitializeComponent, because the
            // not-connected panel reads Resources["not"] while the tree is built.
            Resources.Add("not", new BooleanNotConverter());
            Resources.Add("toString", new ToStringConverter());
            Resources.Add("nomeLiberacao", new NomeLiberacaoConverter());
            InitializeComponent();
        }

        private static string Traduzir(string chave)
        {
            // Invokes the markup extension directly with a null service provider, outside XAML.
            return (string)((IMarkupExtension)new LangExtension { Source = chave }).ProvideValue(null);
        }

        private static ImageSource Imagem(string arquivo)
        {
            return (ImageSource)((IMarkupExtension)new ImageResourceExtension { Source = arquivo }).ProvideValue(null);
        }

        private static object Recurso(string chave)
        {
            return Application.Current.Resources[chave];
        }

        private void InitializeComponent()
        {
            var principal = new Grid
            {
                WidthRequest = 1004,
                HeightRequest = 530,
                Margin = new Thickness(10),
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(50) },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = new GridLength(50) }
                }
            };

            var titulo = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = Traduzir("informacoesSistema_titulo"),
                Style = (Style)Recurso("TitleLabel")
            };
            var painelTitulo = new BackgroundPanel();
            painelTitulo.SetValue(ContentView.ContentProperty, titulo);
            principal.Children.Add(painelTitulo);

            var painelConteudo = new BackgroundPanel();
            Grid.SetRow(painelConteudo, 1);

            var gridConteudo = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            gridConteudo.Children.Add(new Image
            {
                Source = Imagem("informacoes.png"),
                WidthRequest = 300,
                HeightRequest = 300,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(50, 0)
            });

            var scroll = new ScrollView();
            Grid.SetColumn(scroll, 1);

            var conteudo = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 3
            };

            conteudo.Children.Add(new Label
            {
                Style = (Style)Recurso("TitleLabel"),
                Text = Traduzir("informacoesSistema_tituloScanner"),
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 10, 0, 0)
            });
            conteudo.Children.Add(new BoxView { Color = (Color)Recurso("corPadrao"), HeightRequest = 2 });

            var linhaVersao = new StackLayout { Orientation = StackOrientation.Horizontal };
            linhaVersao.Children.Add(new Label
            {
                Text = Traduzir("informacoesSistema_versao"),
                Margin = new Thickness(15, 0, 5, 0)
            });
            var versao = new Label();
            versao.SetBinding(Label.TextProperty, "Versao");
            linhaVersao.Children.Add(versao);
            conteudo.Children.Add(linhaVersao);

            conteudo.Children.Add(new Label
            {
                Style = (Style)Recurso("TitleLabel"),
                Text = Traduzir("informacoesSistema_tituloModulo"),
                HorizontalOptions = LayoutOptions.Start
            });
            conteudo.Children.Add(new BoxView { Color = (Color)Recurso("corPadrao"), HeightRequest = 2 });

            var informacoesModulo = new StackLayout { Spacing = 3 };
            informacoesModulo.SetBinding(VisualElement.IsVisibleProperty, "ExibirInformacoes");

            var linhaFirmware = new StackLayout { Orientation = StackOrientation.Horizontal };
            linhaFirmware.Children.Add(new Label
            {
                Text = Traduzir("informacoesSistema_versaoFirmware"),
                Margin = new Thickness(15, 0, 5, 0)
            });
            var versaoFirmware = new Label();
            versaoFirmware.SetBinding(Label.TextProperty, "VersaoFirmware");
            linhaFirmware.Children.Add(versaoFirmware);
            informacoesModulo.Children.Add(linhaFirmware);

            var linhaAtualizacaoSistemas = new StackLayout { Orientation = StackOrientation.Horizontal };
            linhaAtualizacaoSistemas.SetBinding(VisualElement.IsVisibleProperty, "ExibirAtualizacaoSistemas");
            linhaAtualizacaoSistemas.Children.Add(new Label
            {
                Text = Traduzir("informacoesSistema_atualizacaoSistemas"),
                Margin = new Thickness(15, 0, 5, 0)
            });
            var atualizacaoSistemas = new Label();
            atualizacaoSistemas.SetBinding(Label.TextProperty, "AtualizacaoSistemas");
            linhaAtualizacaoSistemas.Children.Add(atualizacaoSistemas);
            informacoesModulo.Children.Add(linhaAtualizacaoSistemas);

            var linhaSerial = new StackLayout { Orientation = StackOrientation.Horizontal };
            linhaSerial.Children.Add(new Label
            {
                Text = Traduzir("informacoesSistema_numeroSerie"),
                Margin = new Thickness(15, 0, 5, 0)
            });
            var serial = new Label();
            serial.SetBinding(Label.TextProperty, "Serial");
            linhaSerial.Children.Add(serial);
            informacoesModulo.Children.Add(linhaSerial);

            conteudo.Children.Add(informacoesModulo);

            var painelLiberacoes = new StackLayout { Spacing = 3 };
            painelLiberacoes.SetBinding(VisualElement.IsVisibleProperty, "ExibirLiberacoes");
            painelLiberacoes.Children.Add(new Label
            {
                Text = Traduzir("informacoesSistema_liberacoes"),
                FontAttributes = FontAttributes.Bold
            });
            var listaLiberacoes = new StackLayout { Spacing = 3 };
            listaLiberacoes.SetBinding(BindableLayout.ItemsSourceProperty, "Liberacoes");
            BindableLayout.SetItemTemplate(listaLiberacoes, new DataTemplate(CriarItemLiberacao));
            painelLiberacoes.Children.Add(listaLiberacoes);
            conteudo.Children.Add(painelLiberacoes);

            var painelBlocos = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            painelBlocos.SetBinding(VisualElement.IsVisibleProperty, "ExibirBlocos");
            painelBlocos.Children.Add(new Label
            {
                Text = Traduzir("informacoesSistema_blocos"),
                Margin = new Thickness(15, 0, 5, 0),
                VerticalOptions = LayoutOptions.Start
            });
            var listaBlocos = new FlexLayout
            {
                Wrap = FlexWrap.Wrap,
                AlignContent = FlexAlignContent.Start,
                WidthRequest = 450,
                HeightRequest = 300,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(listaBlocos, 1);
            listaBlocos.SetBinding(BindableLayout.ItemsSourceProperty, "Blocos");
            BindableLayout.SetItemTemplate(listaBlocos, new DataTemplate(CriarItemBloco));
            painelBlocos.Children.Add(listaBlocos);
            conteudo.Children.Add(painelBlocos);

            var painelAtualizacao = new Grid { Margin = new Thickness(0, 15) };
            painelAtualizacao.SetBinding(VisualElement.IsVisibleProperty, "ExibirMensagemAtualizacao");
            painelAtualizacao.Children.Add(new Image
            {
                Source = Imagem("gradientBackground.png"),
                Aspect = Aspect.Fill
            });

            var mensagemAtualizacao = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Margin = new Thickness(15, 15),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            mensagemAtualizacao.Children.Add(new Image
            {
                Source = Imagem("warning.png"),
                WidthRequest = 50,
                HeightRequest = 50,
                Margin = new Thickness(0, 0, 15, 0)
            });
            var textoAtualizacao = new Label { Text = Traduzir("informacoesSistema_atualizacao") };
            Grid.SetColumn(textoAtualizacao, 1);
            mensagemAtualizacao.Children.Add(textoAtualizacao);

            var instalarAtualizacao = new SimpleButton
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 200,
                HeightRequest = 50,
                Text = Traduzir("informacoesSistema_instalarAtualizacao")
            };
            Grid.SetColumnSpan(instalarAtualizacao, 2);
            Grid.SetRow(instalarAtualizacao, 1);
            instalarAtualizacao.SetBinding(SimpleButton.CommandProperty, "InstalarAtualizacaoCommand");
            mensagemAtualizacao.Children.Add(instalarAtualizacao);

            painelAtualizacao.Children.Add(mensagemAtualizacao);
            conteudo.Children.Add(painelAtualizacao);

            var painelNaoConectado = new StackLayout();
            painelNaoConectado.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("ExibirInformacoes", converter: (IValueConverter)Resources["not"]));
            painelNaoConectado.Children.Add(new Label
            {
                Text = Traduzir("informacoesSistema_naoConectado"),
                TextColor = Color.Gray,
                FontAttributes = FontAttributes.Italic,
                Margin = new Thickness(15, 0)
            });
            painelNaoConectado.Children.Add(new Label
            {
                Text = Traduzir("informacoesSistema_naoConectado2"),
                TextColor = Color.Gray,
                FontAttributes = FontAttributes.Italic,
                Margin = new Thickness(15)
            });
            conteudo.Children.Add(painelNaoConectado);

            scroll.Content = conteudo;
            gridConteudo.Children.Add(scroll);
            painelConteudo.SetValue(ContentView.ContentProperty, gridConteudo);
            principal.Children.Add(painelConteudo);

            var rodape = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(rodape, 2);
            var voltar = new SimpleButton
            {
                WidthRequest = 200,
                Text = Traduzir("voltar")
            };
            voltar.SetBinding(SimpleButton.CommandProperty, "VoltarCommand");
            rodape.Children.Add(voltar);
            principal.Children.Add(rodape);

            var viewBox = new ViewBox();
            viewBox.SetValue(ViewBox.ContentProperty, principal);
            SetValue(ContentView.ContentProperty, viewBox);
        }
	}
}
