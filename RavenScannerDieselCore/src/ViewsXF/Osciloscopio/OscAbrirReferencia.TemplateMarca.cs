/*
 * Builds the row template for a list of brand references. Each row is a ViewCell wrapping a grid
 * that shows the item's text. The grid also carries both the page's selected brand reference and
 * the row's own item for SelectionHelper, plus a list-item background effect.
 */
using DLToolkit.Forms.Controls;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Xaml.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    public partial class OscAbrirReferencia : XFViewBase, IOscAbrirReferenciaView
    {
        private DataTemplate CriarTemplateReferenciaMarca()
        {
            // The factory runs once per created row, so each row gets its own grid, bindings and
            // effect.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0)
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // source: this reads the page's BindingContext rather than the row's item, so
                // every row sees the same selected value.
                grid.SetBinding(SelectionHelper.SelectedItemProperty,
                    new Binding("BindingContext.ReferenciaMarcaSelecionado", source: this));
                grid.SetBinding(SelectionHelper.ExpectedValueProperty, new Binding("."));
                grid.Effects.Add(new ListItemBackgroundEffect());

                // This empty 35-high grid shares the single Auto row with the label, so each row
                // is at least 35 tall and the label centers within it.
                grid.Children.Add(new Grid { HeightRequest = 35 });

                var label = new Label
                {
                    Margin = new Thickness(5, 0),
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 13
                };
                Grid.SetColumn(label, 0);
                // Binding "." shows the item itself, as its ToString() text.
                label.SetBinding(Label.TextProperty, new Binding("."));
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            });
        }
    }
}
