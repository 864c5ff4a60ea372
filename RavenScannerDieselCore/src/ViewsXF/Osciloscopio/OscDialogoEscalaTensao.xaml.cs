/*
 * Builds the oscilloscope voltage-scale dialog entirely in code. A three-row grid holds a title
 * bound to Titulo, a panel of scale buttons and a footer with an exit button bound to
 * CancelarCommand. Each scale button invokes a command from the binding context and turns green
 * through a data trigger while the channel data matches its code. The whole layout sits inside a
 * ViewBoxOsc, and on Android the outer grid gets a fixed 1024x550 size.
 */
using System.Runtime.CompilerServices;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Raven.ScannerDiesel.Core.Xaml.ValueConverters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IOscDialogoEscalaTensaoView))]
    public partial class OscDialogoEscalaTensao : XFDialogBase, IOscDialogoEscalaTensaoView
    {
        public OscDialogoEscalaTensao()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The converters are added to Resources first because the scale buttons built below look
        /// up "EscalaCanalValueConverter" through Recurso.
        /// </summary>
        private void InitializeComponent()
        {
            Resources.Add("EscalaTensaoConverter", new EscalaTensaoValueConverter());
            Resources.Add("EscalaCorrenteValueConverter", new EscalaCorrenteValueConverter());
            Resources.Add("EscalaCanalValueConverter", new EscalaCanalValueConverter());

            var grade = new Grid
            {
                WidthRequest = 300,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                RowSpacing = 5
            };
            grade.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grade.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grade.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var titulo = new Label
            {
                Style = (Style)Recurso("TitleLabel"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            titulo.SetBinding(Label.TextProperty, "Titulo");
            grade.Children.Add(new BackgroundPanel { HeightRequest = 35, Content = titulo });

            var escalas = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5)
            };
            escalas.Children.Add(CriarLinha(
                CriarBotaoEscala("EscalaTensao50mVCommand", "3"),
                CriarBotaoEscala("EscalaTensao100mVCommand", "4"),
                CriarBotaoEscala("EscalaTensao200mVCommand", "5")));
            escalas.Children.Add(CriarLinha(
                CriarBotaoEscala("EscalaTensao500mVCommand", "6"),
                CriarBotaoEscala("EscalaTensao1VCommand", "7"),
                CriarBotaoEscala("EscalaTensao2VCommand", "8")));
            escalas.Children.Add(CriarLinha(
                CriarBotaoEscala("EscalaTensao5VCommand", "9"),
                CriarBotaoEscala("EscalaTensao10VCommand", "10"),
                CriarBotaoEscala("EscalaTensao20VCommand", "11")));

            var desligar = CriarBotao("EscalaTensaoOffCommand");
            desligar.Text = Traduzir("oscCanalOff");
            AdicionarDestaque(desligar, "DadosCanal.EscalaTensao", "0");

            var autoRange = CriarBotao("EscalaTensaoAutoRangeCommand");
            autoRange.Text = Traduzir("oscCanalAutoRange");
            AdicionarDestaque(autoRange, "DadosCanal.AutoRange", "true");

            escalas.Children.Add(CriarLinha(desligar, autoRange));

            var painel = new BackgroundPanel { Padding = new Thickness(0), Content = escalas };
            Grid.SetRow(painel, 1);
            grade.Children.Add(painel);

            var sair = new SimpleButton
            {
                Text = Traduzir("sair"),
                WidthRequest = 80,
                HeightRequest = 40
            };
            sair.SetBinding(SimpleButton.CommandProperty, "CancelarCommand");
            sair.SetValue(SimpleButton.FontSizeProperty, 13d);

            var rodape = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 5
            };
            Grid.SetRow(rodape, 2);
            rodape.Children.Add(sair);
            grade.Children.Add(rodape);

            var externa = new Grid();
            if (Device.RuntimePlatform == Device.Android)
            {
                externa.WidthRequest = 1024;
                externa.HeightRequest = 550;
            }
            externa.Children.Add(grade);

            var caixa = new ViewBoxOsc();
            caixa.SetValue(ViewBox.ContentProperty, externa);
            Content = caixa;
        }

        private object Recurso(string chave)
        {
            // Local resources win over app-wide ones. A key missing from both makes the indexer
            // throw.
            if (Resources.TryGetValue(chave, out var valor))
                return valor;
            return Application.Current.Resources[chave];
        }

        private static string Traduzir(string chave)
        {
            // The text is resolved once, when the dialog is built, so an open dialog keeps its
            // language.
            return (string)((IMarkupExtension)new LangExtension { Source = chave }).ProvideValue(null);
        }

        /// <summary>
        /// Lays the given views out left to right, five units apart, in the order passed. With no
        /// arguments it returns an empty row.
        /// </summary>
        private static StackLayout CriarLinha(params View[] botoes)
        {
            var linha = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                Spacing = 5
            };
            foreach (var botao in botoes)
                linha.Children.Add(botao);
            return linha;
        }

        /// <summary>
        /// Each button starts with the blue style. A highlight trigger added later swaps in the
        /// green style only while its condition holds, and the blue one returns after that.
        /// </summary>
        private SimpleButton CriarBotao(string comando)
        {
            var botao = new SimpleButton
            {
                WidthRequest = 90,
                HeightRequest = 35,
                ContentButtonStyle = (Style)Recurso("BotaoAzul")
            };
            botao.SetValue(SimpleButton.FontSizeProperty, 13d);
            botao.SetBinding(SimpleButton.CommandProperty, comando);
            return botao;
        }

        /// <summary>
        /// The code string, for example "3" for the 50mV command, goes to the converter together
        /// with DadosCanal to produce the label.
        /// </summary>
        private SimpleButton CriarBotaoEscala(string comando, string escala)
        {
            var botao = CriarBotao(comando);
            // Binding to the whole DadosCanal means the text refreshes when DadosCanal itself is
            // replaced, not when one of its members changes.
            botao.SetBinding(SimpleButton.TextProperty, new Binding("DadosCanal",
                converter: (IValueConverter)Recurso("EscalaCanalValueConverter"),
                converterParameter: escala));
            // The same code is both the converter parameter and the highlight value, so it must
            // match DadosCanal.EscalaTensao exactly. "0" is the off button.
            AdicionarDestaque(botao, "DadosCanal.EscalaTensao", escala);
            return botao;
        }

        private void AdicionarDestaque(SimpleButton botao, string caminho, string valor)
        {
            // The value is compared as written, so the button turns green only while the bound
            // path equals it.
            var gatilho = new DataTrigger(typeof(SimpleButton))
            {
                Binding = new Binding(caminho),
                Value = valor
            };
            // The green style is looked up once, when the trigger is created, so later changes to
            // the resource do not reach buttons that already exist.
            gatilho.Setters.Add(new Setter
            {
                Property = SimpleButton.ContentButtonStyleProperty,
                Value = Recurso("BotaoVerde")
            });
            botao.Triggers.Add(gatilho);
        }
    }
}
