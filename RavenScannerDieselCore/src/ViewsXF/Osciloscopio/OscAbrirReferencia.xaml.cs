/*
 * Builds the row template for a list of oscilloscope references. Each row is a three-column grid
 * showing a record's date, its description and a status image. The row binds both its own item and
 * the page-level ReferenciaDadosSelecionado to selection attached properties, and it carries a
 * background effect. Data triggers on Status set the image's alignment and picture.
 */
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Effects;
using Raven.ScannerDiesel.Dados.Osciloscopio;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    public partial class OscAbrirReferencia : XFViewBase, IOscAbrirReferenciaView
    {
        private DataTemplate CriarTemplateReferencia()
        {
            // The factory lambda runs once for each cell the list creates, so every row gets its
            // own controls; bindings without an explicit source resolve against the row's item.
            return new DataTemplate(() =>
            {
                // The two outer columns are fixed at 100 units, and the star column between them
                // takes whatever width remains for the description.
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(100) },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = new GridLength(100) }
                    }
                };
                // The path starts at BindingContext of root, so the selected reference is read
                // from the page's context rather than from the row item.
                grid.SetBinding(SelectionHelper.SelectedItemProperty, new Binding("BindingContext.ReferenciaDadosSelecionado", source: root));
                // "." binds the row's own item, so it can be compared with the selected reference
                // above.
                grid.SetBinding(SelectionHelper.ExpectedValueProperty, new Binding("."));
                grid.Effects.Add(new ListItemBackgroundEffect());

                // Because the single row is Auto-sized, this spacer in column 0 keeps every row at
                // least 35 units tall even when the labels are shorter.
                grid.Children.Add(new Grid { HeightRequest = 35 });

                var dataLabel = new Label
                {
                    Margin = new Thickness(5, 0),
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 13
                };
                Grid.SetColumn(dataLabel, 0);
                dataLabel.SetBinding(Label.TextProperty, "DataCadastro");
                grid.Children.Add(dataLabel);

                var descricaoLabel = new Label
                {
                    Margin = new Thickness(5, 0),
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 13
                };
                Grid.SetColumn(descricaoLabel, 1);
                descricaoLabel.SetBinding(Label.TextProperty, "Descricao");
                grid.Children.Add(descricaoLabel);

                var statusImage = new Image
                {
                    Margin = new Thickness(0, 2, 10, 2),
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 100
                };
                Grid.SetColumn(statusImage, 2);

                // When Status is Local, only the image's horizontal alignment changes, from Center
                // to End.
                var localTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("Status"),
                    Value = StatusReferencia.Local
                };
                localTrigger.Setters.Add(new Setter
                {
                    Property = Image.HorizontalOptionsProperty,
                    Value = LayoutOptions.End
                });
                statusImage.Triggers.Add(localTrigger);

                // When Status is Online, the trigger supplies the picture; ProvideValue is called
                // with a null service provider each time a cell is built.
                var onlineTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("Status"),
                    Value = StatusReferencia.Online
                };
                onlineTrigger.Setters.Add(new Setter
                {
                    Property = Image.SourceProperty,
                    Value = new ImageResourceExtension { Source = "atualizaInternet.png" }.ProvideValue(null)
                });
                statusImage.Triggers.Add(onlineTrigger);

                grid.Children.Add(statusImage);

                // The grid is wrapped in a ViewCell so the template yields a cell rather than a
                // bare view.
                return new ViewCell { View = grid };
            });
        }
    }
}
