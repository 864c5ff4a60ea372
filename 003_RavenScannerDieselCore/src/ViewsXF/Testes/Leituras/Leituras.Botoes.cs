namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras {
    using Raven.ScannerDiesel.Core.Presenter.Testes.Leituras;
    using Raven.ScannerDiesel.Core.Xaml;
    using Raven.ScannerDiesel.Core.Xaml.Controls;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    public partial class Leituras : LeiturasViewBase, ILeiturasView {
        
        private static View CriarBotoesLeituras() {
            StackLayout __rootStackLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5d
            };

            SimpleButton SimpleButton = new SimpleButton {
                WidthRequest = 200d,
                HeightRequest = 50d
            };
            SimpleButton.Text = Texto("leituras_leiturasSelecionadas");
            // TemplateBinding resolves against the templated parent, so these commands and flag
            // bind only when this row sits inside a ControlTemplate whose parent has a
            // BindingContext.
            SimpleButton.SetBinding(SimpleButton.CommandProperty, new TemplateBinding("BindingContext.LeiturasSelecionadasCommand"));
            // Hidden but still added and bound; an invisible child takes no space in the row.
            SimpleButton.IsVisible = false;
            __rootStackLayout.Children.Add(SimpleButton);

            SimpleButton SimpleButton1 = new SimpleButton {
                WidthRequest = 200d,
                HeightRequest = 50d
            };
            SimpleButton1.Text = Texto("leituras_exibirFavoritas");
            SimpleButton1.SetBinding(SimpleButton.CommandProperty, new TemplateBinding("BindingContext.LeiturasFavoritasCommand"));
            DataTrigger DataTrigger = new DataTrigger(typeof(SimpleButton));
            DataTrigger.Binding = new TemplateBinding("BindingContext.ExibindoLeiturasFavoritas");
            // While ExibindoLeiturasFavoritas matches, the label offers show-all; once it stops
            // matching, the trigger restores the show-favourites text set above.
            DataTrigger.Value = "True";
            Setter Setter = new Setter();
            Setter.Property = SimpleButton.TextProperty;
            Setter.Value = Texto("leituras_exibirTodas");
            DataTrigger.Setters.Add(Setter);
            SimpleButton1.Triggers.Add(DataTrigger);
            __rootStackLayout.Children.Add(SimpleButton1);

            SimpleButton SimpleButton2 = new SimpleButton {
                WidthRequest = 200d,
                HeightRequest = 50d
            };
            SimpleButton2.Text = Texto("leituras_visualizarGraficos");
            SimpleButton2.SetBinding(SimpleButton.CommandProperty, new TemplateBinding("BindingContext.VisualizarGraficosCommand"));
            __rootStackLayout.Children.Add(SimpleButton2);

            return __rootStackLayout;
        }

        private static string Texto(string chave) {
            // Labels are looked up once and kept as plain strings, so they stay the same if the
            // language changes later.
            return (string)((IMarkupExtension)new LangExtension { Source = chave }).ProvideValue(null);
        }
    }
}
