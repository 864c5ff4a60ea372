/*
 * Builds the row template for a failure list: each row is a three-column grid showing a display
 * code, a description and a status. The status label passes its value and a format string to a
 * resource-provided converter, and the row's height is bound to the description label's height
 * through another converter. Both converters are looked up by key, checking the view's resources
 * before the application's.
 */
using Raven.ScannerDiesel.Core.Xaml.Controls;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public partial class RelatorioGeral : XFViewBase, IRelatorioGeralView
    {
        private DataTemplate CreateFalhaItemTemplate()
        {
            // The factory lambda runs once per displayed item, so every row gets its own labels
            // and grid.
            return new DataTemplate(() =>
            {
                var item = new BindableListItem();

                var lblCodigo = new Label { VerticalOptions = LayoutOptions.Center };
                Grid.SetColumn(lblCodigo, 0);
                lblCodigo.SetBinding(Label.TextProperty, "CodigoExibicao");

                var lbl = new Label { VerticalOptions = LayoutOptions.Center };
                Grid.SetColumn(lbl, 1);
                lbl.SetBinding(Label.TextProperty, "Descricao");

                // The row height tracks the description label's rendered Height, so longer
                // descriptions can grow the row; a missing key leaves the converter null.
                item.SetBinding(VisualElement.HeightRequestProperty,
                    new Binding("Height",
                        converter: (IValueConverter)LookupResource("hc50p3"),
                        source: lbl));

                var lblSituacao = new Label { VerticalOptions = LayoutOptions.Center };
                Grid.SetColumn(lblSituacao, 2);
                lblSituacao.SetBinding(Label.TextProperty,
                    new Binding("Situacao",
                        converter: (IValueConverter)LookupResource("lang"),
                        converterParameter: "falhas_situacao_{0}"));

                // The code and status columns are fixed at 100 units each, and the description
                // column takes all remaining width.
                var grid = new Grid
                {
                    Margin = new Thickness(5, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = 100 },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = 100 }
                    }
                };
                grid.Children.Add(lblCodigo);
                grid.Children.Add(lbl);
                grid.Children.Add(lblSituacao);

                item.Content = grid;
                return item;
            });
        }

        /// <summary>
        /// Returns null when neither dictionary contains the key.
        /// </summary>
        private object LookupResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
