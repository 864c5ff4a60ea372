/*
 * Builds the visual tree for one item of a data template. Each item is a fixed 70-unit grid with a
 * rounded frame that fills green when the item's Liberado value matches, and a large centered
 * label showing Numero. FindResource resolves the border colour and the text converter from the
 * parent elements' resources, or from the application's.
 */
using Xamarin.Forms;


namespace Raven.ScannerDiesel.Core.ViewsXF.Configuracoes {
    public partial class InformacoesSistema : XFViewBase, IInformacoesSistemaView {
        private sealed partial class BlocoTemplateLoader {
            internal object LoadDataTemplate() {
                var grid = new Grid {
                    WidthRequest = 70D,
                    HeightRequest = 70D,
                    Margin = new Thickness(2D)
                };
                // A 70-unit basis makes FlexLayout give each item 70 units along its main axis,
                // matching the size request.
                FlexLayout.SetBasis(grid, new FlexBasis(70f));

                var frame = new Frame {
                    BackgroundColor = Color.Transparent,
                    CornerRadius = 5f
                };
                // If corPadrao is missing or is not a Color, the frame keeps its default border.
                if (FindResource("corPadrao") is Color borderColor)
                    frame.BorderColor = borderColor;

                var liberadoTrigger = new DataTrigger(typeof(Frame)) {
                    Binding = new Binding("Liberado"),
                    Value = "True"
                };
                liberadoTrigger.Setters.Add(new Setter {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = Color.FromHex("#AA00CC00")
                });
                frame.Triggers.Add(liberadoTrigger);
                grid.Children.Add(frame);

                var label = new Label {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontSize = 30D
                };
                // If toString is absent or is not an IValueConverter, the converter is null and
                // Numero binds without conversion.
                label.SetBinding(Label.TextProperty, new Binding("Numero", converter: FindResource("toString") as IValueConverter));
                grid.Children.Add(label);

                return grid;
            }

            /// <summary>
            /// Checks each element in parentValues in order and returns the first match, then the
            /// application resources; otherwise returns null.
            /// </summary>
            private object FindResource(string key) {
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;
                return null;
            }
        }
    }
}
