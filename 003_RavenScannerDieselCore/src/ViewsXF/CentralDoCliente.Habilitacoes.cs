namespace Raven.ScannerDiesel.Core.ViewsXF {
    public partial class CentralDoCliente : global::Raven.ScannerDiesel.Core.ViewsXF.XFViewBase, global::Raven.ScannerDiesel.Core.ViewsXF.ICentralDoClienteView {
        
        private sealed partial class HabilitacaoTemplateLoader {
            
            /// <summary>
            /// Builds a new, unshared row for each item: name, start date and expiry date side by
            /// side.
            /// </summary>
            internal object LoadDataTemplate() {
                global::Xamarin.Forms.Grid __Grid = new global::Xamarin.Forms.Grid();
                __Grid.MinimumHeightRequest = 50D;
                // Three equal star columns, so each field gets one third of the row width.
                __Grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star });
                __Grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star });
                __Grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star });

                global::Xamarin.Forms.Label __Label = new global::Xamarin.Forms.Label();
                __Label.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Nome"));
                // No column is set, so the name stays in column 0.
                __Grid.Children.Add(__Label);

                global::Xamarin.Forms.Label __Label1 = new global::Xamarin.Forms.Label();
                // Day-first format with a four-digit year; it applies only when the bound value is
                // formattable.
                __Label1.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Data", stringFormat: "{0:dd/MM/yyyy}"));
                global::Xamarin.Forms.Grid.SetColumn(__Label1, 1);
                __Grid.Children.Add(__Label1);

                global::Xamarin.Forms.Label __Label2 = new global::Xamarin.Forms.Label();
                __Label2.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Validade", stringFormat: "{0:dd/MM/yyyy}"));
                __Label2.FontAttributes = global::Xamarin.Forms.FontAttributes.Bold;
                global::Xamarin.Forms.Grid.SetColumn(__Label2, 2);
                // Red is the base colour. The trigger below overrides it while Ativo matches
                // "True" and reverts to red otherwise.
                __Label2.TextColor = global::Xamarin.Forms.Color.Red;

                global::Xamarin.Forms.DataTrigger __DataTrigger = new global::Xamarin.Forms.DataTrigger(typeof(global::Xamarin.Forms.Label));
                __DataTrigger.Binding = new global::Xamarin.Forms.Binding("Ativo");
                // Any other or missing Ativo value leaves the expiry date red.
                __DataTrigger.Value = "True";
                __DataTrigger.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::Xamarin.Forms.Label.TextColorProperty,
                    Value = global::Xamarin.Forms.Color.Green
                });
                __Label2.Triggers.Add(__DataTrigger);
                __Grid.Children.Add(__Label2);
                return __Grid;
            }
        }
        
        private sealed partial class FaturaTemplateLoader {
            
            internal object[] parentValues;
            
            internal CentralDoCliente root;
            
            public FaturaTemplateLoader() {
            }
        }
    }
}
