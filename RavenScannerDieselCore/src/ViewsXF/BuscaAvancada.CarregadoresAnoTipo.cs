/*
 * Builds, in code, the list cells for the year and type choices of the advanced search page. Each
 * loader returns a ViewCell whose grid binds SelectionHelper's selected item to the page's current
 * selection and its expected value to the cell's own item. FindConverter supplies the year cell's
 * converter.
 */
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Raven.ScannerDiesel.Core.Xaml.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public partial class BuscaAvancada : XFViewBase, IBuscaAvancadaView
    {
        /// <summary>
        /// Looks in the page's own resources first, then falls back to the application resources.
        /// The cast assumes the stored value implements IValueConverter.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (IValueConverter)value;
            return (IValueConverter)Application.Current.Resources[key];
        }

        private sealed partial class AnoTemplateLoader
        {
            internal object LoadDataTemplate()
            {
                var grid = new Grid();
                // The binding source is the page itself, so this path reaches the page's view
                // model rather than the cell's item. root must be set before this method runs.
                grid.SetBinding(SelectionHelper.SelectedItemProperty, new Binding("BindingContext.AnoSelecionado", source: root));
                grid.SetBinding(SelectionHelper.ExpectedValueProperty, new Binding("."));
                grid.Effects.Add(new ListItemBackgroundEffect());

                var label = new Label();
                // The item itself is the text source, formatted by the anoVIN converter. This call
                // needs root to be non-null.
                label.SetBinding(Label.TextProperty, new Binding(".", converter: root.FindConverter("anoVIN")));
                label.VerticalOptions = LayoutOptions.Center;
                label.Margin = new Thickness(5, 0);
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            }
        }

        private sealed class TipoTemplateLoader
        {
            internal object[] parentValues;
            internal BuscaAvancada root;

            internal object LoadDataTemplate()
            {
                var grid = new Grid();
                grid.SetBinding(SelectionHelper.SelectedItemProperty, new Binding("BindingContext.TipoSelecionado", source: root));
                grid.SetBinding(SelectionHelper.ExpectedValueProperty, new Binding("."));
                grid.Effects.Add(new ListItemBackgroundEffect());

                var label = new Label();
                // Unlike the year cell, a type item is shown through its Nome property, with no
                // converter.
                label.SetBinding(Label.TextProperty, new Binding("Nome"));
                label.VerticalOptions = LayoutOptions.Center;
                label.Margin = new Thickness(5, 0);
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            }
        }

        private sealed partial class AnoTemplateLoader
        {
            internal object[] parentValues;
            internal BuscaAvancada root;
        }
    }
}
