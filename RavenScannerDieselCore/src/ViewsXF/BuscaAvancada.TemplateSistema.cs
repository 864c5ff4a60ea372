/*
 * Builds the list cell template for systems: each cell is a grid showing the system's name, bound
 * both to the page's selected system and to its own item.
 */
using Raven.ScannerDiesel.Core.Xaml.Effects;
using Raven.ScannerDiesel.Dados;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public partial class BuscaAvancada : XFViewBase, IBuscaAvancadaView
    {
        private DataTemplate CriarTemplateSistema()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                // The source is the page, because the cell's own BindingContext is the list item.
                grid.SetBinding(SelectionHelper.SelectedItemProperty, new Binding("BindingContext.SistemaSelecionado", source: this));
                // "." binds the whole item, not a property of it.
                grid.SetBinding(SelectionHelper.ExpectedValueProperty, new Binding("."));
                grid.Effects.Add(new ListItemBackgroundEffect());

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(5, 0)
                };
                label.SetBinding(Label.TextProperty, nameof(Sistema.Nome));
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            });
        }
    }
}
