/*
 * Builds the row template for a list of reference models: each row is a grid whose text shows the
 * item itself, with selection bindings and a background effect attached to the grid. The factory
 * lambda runs once per row, so every row gets its own views and bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.FilePicker.Abstractions;
using Raven.ScannerDiesel.Core.Helpers;
using Raven.ScannerDiesel.Core.Xaml.Effects;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    public partial class OscAbrirReferencia : XFViewBase, IOscAbrirReferenciaView
    {
        private DataTemplate CriarTemplateReferenciaModelo()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto } }
                };
                // The source is the page, not the row, because each row's binding context is its
                // own item.
                grid.SetBinding(SelectionHelper.SelectedItemProperty, new Binding("BindingContext.ReferenciaModeloSelecionado", source: this));
                // "." binds to the row's own item.
                grid.SetBinding(SelectionHelper.ExpectedValueProperty, new Binding("."));
                grid.Effects.Add(new ListItemBackgroundEffect());

                // This empty 35-unit grid shares the row's single auto-height cell with the label,
                // keeping the row at least 35 tall.
                grid.Children.Add(new Grid { HeightRequest = 35d });

                var label = new Label
                {
                    Margin = new Thickness(5d, 0d),
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 13d
                };
                Grid.SetColumn(label, 0);
                label.SetBinding(Label.TextProperty, new Binding("."));
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            });
        }
    }
}
