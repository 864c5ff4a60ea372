/*
 * Builds, entirely in code, one list row for an online reference: a four-column grid showing the
 * item's registration date, description, profile name and a status icon. The row highlights itself
 * by comparing the page's selected online reference with its own item through SelectionHelper,
 * drawn by ListItemBackgroundEffect. Data triggers on the item's Status position the icon and
 * choose its image.
 */
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Dados;
using Xamarin.Forms;

using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Effects;
using Raven.ScannerDiesel.Dados.Osciloscopio;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    public partial class OscAbrirReferencia : XFViewBase, IOscAbrirReferenciaView
    {

        private ViewCell CriarCelulaReferencia()
        {
            var grade = new Grid
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            grade.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Widths are 85, star, 200 and 100, so at a row width of 600 the description column
            // gets 600 - 385 = 215.
            grade.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(85) });
            grade.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grade.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200) });
            grade.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
            // The source is the page, so this path reads the page's BindingContext rather than the
            // row's item.
            grade.SetBinding(SelectionHelper.SelectedItemProperty, new Binding("BindingContext.ReferenciaDadosOnlineSelecionado", source: this));
            // "." binds the row's own item, giving SelectionHelper the value to match against the
            // page's selected reference.
            grade.SetBinding(SelectionHelper.ExpectedValueProperty, new Binding("."));
            grade.Effects.Add(new ListItemBackgroundEffect());

            // This empty child sits in column 0 and keeps the Auto-height row at least 35 tall
            // even when the labels are shorter.
            grade.Children.Add(new Grid { HeightRequest = 35d });

            // The converter is looked up in the page's resources first, then in the application's
            // resources.
            var conversorTexto = (IValueConverter)(Resources != null && Resources.TryGetValue("toString", out var recurso)
                ? recurso
                : Application.Current.Resources["toString"]);

            var lblData = new Label
            {
                Margin = new Thickness(5d, 0d),
                VerticalOptions = LayoutOptions.Center,
                FontSize = 13d
            };
            Grid.SetColumn(lblData, 0);
            // The parameter asks for a two-digit day, two-digit month and four-digit year,
            // separated by slashes.
            lblData.SetBinding(Label.TextProperty, new Binding("DataCadastro", converter: conversorTexto, converterParameter: "{0:dd/MM/yyyy}"));
            grade.Children.Add(lblData);

            var lblDescricao = new Label
            {
                Margin = new Thickness(5d, 0d),
                VerticalOptions = LayoutOptions.Center,
                FontSize = 13d
            };
            Grid.SetColumn(lblDescricao, 1);
            lblDescricao.SetBinding(Label.TextProperty, new Binding("Descricao"));
            grade.Children.Add(lblDescricao);

            var lblPerfil = new Label
            {
                Margin = new Thickness(5d, 0d),
                VerticalOptions = LayoutOptions.Center,
                FontSize = 13d
            };
            Grid.SetColumn(lblPerfil, 2);
            lblPerfil.SetBinding(Label.TextProperty, new Binding("PerfilOnline.Nome"));
            grade.Children.Add(lblPerfil);

            var imgStatus = new Image
            {
                Margin = new Thickness(0d, 2d, 10d, 2d),
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 30d,
                HeightRequest = 30d,
                Aspect = Aspect.AspectFit
            };
            Grid.SetColumn(imgStatus, 3);

            // A Local status only moves the icon to the end of its column and sets no image. A
            // status that matches neither trigger leaves the icon centered with no source.
            var gatilhoLocal = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("Status"),
                Value = StatusReferencia.Local
            };
            gatilhoLocal.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End });
            imgStatus.Triggers.Add(gatilhoLocal);

            var gatilhoOnline = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("Status"),
                Value = StatusReferencia.Online
            };
            // The markup extension is resolved in code with no service provider, and its result
            // becomes the setter's value.
            var imagemOnline = ((IMarkupExtension)new ImageResourceExtension { Source = "atualizaInternet.png" }).ProvideValue(null);
            gatilhoOnline.Setters.Add(new Setter { Property = Image.SourceProperty, Value = imagemOnline });
            imgStatus.Triggers.Add(gatilhoOnline);

            grade.Children.Add(imgStatus);

            return new ViewCell { View = grade };
        }
    }
}
