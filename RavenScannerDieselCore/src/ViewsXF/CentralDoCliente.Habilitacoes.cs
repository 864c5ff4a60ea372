/*
 * Builds in code the row template for a list: a three-column grid that shows a name, a date and a
 * validity date, with the validity text colored by an active flag. The second nested loader holds
 * a parent-values array and a reference to the owning view, and its constructor does nothing.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF {
    public partial class CentralDoCliente : global::Raven.ScannerDiesel.Core.ViewsXF.XFViewBase, global::Raven.ScannerDiesel.Core.ViewsXF.ICentralDoClienteView {
        
        private sealed partial class HabilitacaoTemplateLoader {
            
            /// <summary>
            /// A new grid is built on each call, so each list item gets its own controls. The
            /// bindings resolve against that item's binding context.
            /// </summary>
            internal object LoadDataTemplate() {
                global::Xamarin.Forms.Grid grade = new global::Xamarin.Forms.Grid();
                grade.MinimumHeightRequest = 50D;
                // Three Star columns split the width equally, one third each.
                grade.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star });
                grade.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star });
                grade.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star });

                // No column is set, so this label stays in column 0.
                global::Xamarin.Forms.Label lblNome = new global::Xamarin.Forms.Label();
                lblNome.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Nome"));
                grade.Children.Add(lblNome);

                global::Xamarin.Forms.Label lblData = new global::Xamarin.Forms.Label();
                // Shows the bound date as two-digit day, two-digit month and four-digit year,
                // separated by slashes.
                lblData.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Data", stringFormat: "{0:dd/MM/yyyy}"));
                global::Xamarin.Forms.Grid.SetColumn(lblData, 1);
                grade.Children.Add(lblData);

                global::Xamarin.Forms.Label lblValidade = new global::Xamarin.Forms.Label();
                lblValidade.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Validade", stringFormat: "{0:dd/MM/yyyy}"));
                lblValidade.FontAttributes = global::Xamarin.Forms.FontAttributes.Bold;
                global::Xamarin.Forms.Grid.SetColumn(lblValidade, 2);
                // Red is the default color. The trigger below replaces it with green while its
                // condition holds.
                lblValidade.TextColor = global::Xamarin.Forms.Color.Red;

                global::Xamarin.Forms.DataTrigger gatilhoAtivo = new global::Xamarin.Forms.DataTrigger(typeof(global::Xamarin.Forms.Label));
                gatilhoAtivo.Binding = new global::Xamarin.Forms.Binding("Ativo");
                // The setter applies only while the bound Ativo value matches this value. When it
                // stops matching, the label goes back to red.
                gatilhoAtivo.Value = "True";
                gatilhoAtivo.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::Xamarin.Forms.Label.TextColorProperty,
                    Value = global::Xamarin.Forms.Color.Green
                });
                lblValidade.Triggers.Add(gatilhoAtivo);
                grade.Children.Add(lblValidade);
                return grade;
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
