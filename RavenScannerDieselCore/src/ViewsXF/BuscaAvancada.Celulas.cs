/*
 * Builds the manufacturer and model list cells in code: each is a ViewCell whose grid holds one
 * vertically centered label and carries a ListItemBackgroundEffect plus two SelectionHelper
 * values, the current selection and the row's own item.
 */
using Raven.ScannerDiesel.Core.Xaml.Effects;
using Raven.ScannerDiesel.Dados;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public partial class BuscaAvancada : XFViewBase, IBuscaAvancadaView
    {
        private object CriarCelulaMontadora()
        {
            var grid = new Grid();
            // The source is this page, so the path runs through the page's BindingContext to the
            // manufacturer selection rather than through the row's item.
            grid.SetBinding(SelectionHelper.SelectedItemProperty, new Binding("BindingContext.MontadoraSelecionada", source: this));
            // "." binds the row's whole item as its expected value.
            grid.SetBinding(SelectionHelper.ExpectedValueProperty, new Binding("."));
            grid.Effects.Add(new ListItemBackgroundEffect());

            var label = new Label();
            label.SetBinding(Label.TextProperty, new Binding(nameof(Montadora.Nome)));
            label.VerticalOptions = LayoutOptions.Center;
            label.Margin = new Thickness(5d, 0d);
            grid.Children.Add(label);

            return new ViewCell { View = grid };
        }

        private object CriarCelulaModelo()
        {
            var grid = new Grid();
            grid.SetBinding(SelectionHelper.SelectedItemProperty, new Binding("BindingContext.ModeloSelecionado", source: this));
            grid.SetBinding(SelectionHelper.ExpectedValueProperty, new Binding("."));
            grid.Effects.Add(new ListItemBackgroundEffect());

            var label = new Label();
            // Unlike manufacturer rows, which show Nome, model rows display the bound item itself.
            label.SetBinding(Label.TextProperty, new Binding("."));
            label.VerticalOptions = LayoutOptions.Center;
            label.Margin = new Thickness(5d, 0d);
            grid.Children.Add(label);

            return new ViewCell { View = grid };
        }
    }
}
