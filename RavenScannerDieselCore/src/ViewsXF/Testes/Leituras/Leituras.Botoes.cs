/*
 * Builds a horizontal row of three fixed-size buttons (200×50, spaced 5 apart) whose commands come
 * from TemplateBindings to the templated parent's BindingContext. Each label is looked up through
 * Texto, which resolves a key with LangExtension.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras {
    using Raven.ScannerDiesel.Core.Presenter.Testes.Leituras;
    using Raven.ScannerDiesel.Core.Xaml;
    using Raven.ScannerDiesel.Core.Xaml.Controls;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    public partial class Leituras : LeiturasViewBase, ILeiturasView {
        
        /// <summary>
        /// TemplateBinding resolves against the templated parent, so these commands and the trigger
        /// bind only when the returned view is placed inside a ControlTemplate.
        /// </summary>
        private static View CriarBotoesLeituras() {
            StackLayout botoes = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5d
            };

            SimpleButton btnLeiturasSelecionadas = new SimpleButton {
                WidthRequest = 200d,
                HeightRequest = 50d
            };
            btnLeiturasSelecionadas.Text = Texto("leituras_leiturasSelecionadas");
            btnLeiturasSelecionadas.SetBinding(SimpleButton.CommandProperty, new TemplateBinding("BindingContext.LeiturasSelecionadasCommand"));
            // This button starts hidden, but its command binding is still set up.
            btnLeiturasSelecionadas.IsVisible = false;
            botoes.Children.Add(btnLeiturasSelecionadas);

            SimpleButton btnFavoritas = new SimpleButton {
                WidthRequest = 200d,
                HeightRequest = 50d
            };
            btnFavoritas.Text = Texto("leituras_exibirFavoritas");
            btnFavoritas.SetBinding(SimpleButton.CommandProperty, new TemplateBinding("BindingContext.LeiturasFavoritasCommand"));
            // The trigger compares the bound value with the string "True". While
            // ExibindoLeiturasFavoritas is true, the text becomes the "leituras_exibirTodas"
            // label. When it is false, the setter is undone and the text returns to the
            // "leituras_exibirFavoritas" label.
            DataTrigger gatilhoFavoritas = new DataTrigger(typeof(SimpleButton));
            gatilhoFavoritas.Binding = new TemplateBinding("BindingContext.ExibindoLeiturasFavoritas");
            gatilhoFavoritas.Value = "True";
            Setter textoTodas = new Setter();
            textoTodas.Property = SimpleButton.TextProperty;
            textoTodas.Value = Texto("leituras_exibirTodas");
            gatilhoFavoritas.Setters.Add(textoTodas);
            btnFavoritas.Triggers.Add(gatilhoFavoritas);
            botoes.Children.Add(btnFavoritas);

            SimpleButton btnGraficos = new SimpleButton {
                WidthRequest = 200d,
                HeightRequest = 50d
            };
            btnGraficos.Text = Texto("leituras_visualizarGraficos");
            btnGraficos.SetBinding(SimpleButton.CommandProperty, new TemplateBinding("BindingContext.VisualizarGraficosCommand"));
            botoes.Children.Add(btnGraficos);

            return botoes;
        }

        private static string Texto(string chave) {
            // ProvideValue is called with a null service provider. A non-string result makes the
            // direct cast throw, while a null result passes through.
            return (string)((IMarkupExtension)new LangExtension { Source = chave }).ProvideValue(null);
        }
    }
}
