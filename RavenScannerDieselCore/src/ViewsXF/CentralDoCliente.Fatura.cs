/*
 * Builds, entirely in code, the visual template for one invoice in the customer area. It is a
 * bordered card whose grid has a header row, a separator and a content row of five columns: due
 * date, services, status, amount and payment action. Every value-dependent part is wired through
 * bindings and data triggers to the item's properties, such as Vencimento, Tipo, Boleto,
 * CreditoRecorrente and Valor. FindResource resolves styles and converters, and Lang turns
 * localization keys into text. The payment-slip button binds its command to an ancestor presenter
 * and passes the item's Oid as the parameter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

using Raven.ScannerDiesel.Core.Model.CentralDoCliente;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Controls;

namespace Raven.ScannerDiesel.Core.ViewsXF {
    public partial class CentralDoCliente : XFViewBase, ICentralDoClienteView {
        private sealed partial class FaturaTemplateLoader {
            /// <summary>
            /// Returns the Frame root without setting any binding context, so every binding below
            /// resolves against whatever item the template ends up displaying.
            /// </summary>
            internal object LoadDataTemplate() {
                var frame = new Frame {
                    CornerRadius = 5f,
                    BorderColor = Color.Silver,
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10d)
                };

                // Layout is five columns by three rows: headers in row 0, a separator in row 1 and
                // the item content in row 2.
                var grid = new Grid();

                // The header style inherits from the "DefaultLabel" resource found through
                // FindResource and overrides only centering, a 13-point size and bold text.
                var headerStyle = new Style(typeof(Label)) {
                    BasedOn = (Style)FindResource("DefaultLabel")
                };
                headerStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
                headerStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
                headerStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 13d });
                headerStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
                headerStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
                // Registered under "HeaderFatura" in the grid's own resources so elements inside
                // the grid can look it up by key; the header labels below assign it directly
                // instead.
                grid.Resources.Add("HeaderFatura", headerStyle);

                // Star widths of 1:2:2:2:2 split the width into nine parts; at 450 units wide,
                // before column spacing, the date column gets 50 and each other column gets 100.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                // The two Auto rows size to the header text and the separator; the star row takes
                // whatever height remains for the item content.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                // Header row
                var lblVencimento = new Label { Text = Lang("centralcliente_fatura_venc"), Style = headerStyle };
                // No row or column is set, so the label stays in the default cell, row 0, column
                // 0.
                grid.Children.Add(lblVencimento);

                var lblServicos = new Label { Text = Lang("centralcliente_fatura_servicos"), Style = headerStyle };
                Grid.SetColumn(lblServicos, 1);
                grid.Children.Add(lblServicos);

                var lblStatus = new Label { Text = Lang("centralcliente_fatura_status"), Style = headerStyle };
                Grid.SetColumn(lblStatus, 2);
                grid.Children.Add(lblStatus);

                var lblTotal = new Label { Text = Lang("centralcliente_fatura_total"), Style = headerStyle };
                Grid.SetColumn(lblTotal, 3);
                // When the item's Boleto value matches "False", the header text switches from the
                // total caption to the partial-total caption; otherwise the Text set in the
                // initializer stays.
                var totalParcialTrigger = new DataTrigger(typeof(Label)) {
                    Binding = new Binding("Boleto"),
                    Value = "False"
                };
                totalParcialTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Lang("centralcliente_fatura_totalparcial") });
                lblTotal.Triggers.Add(totalParcialTrigger);
                grid.Children.Add(lblTotal);

                var lblFechamento = new Label { Text = Lang("centralcliente_fatura_fechamento"), Style = headerStyle };
                Grid.SetColumn(lblFechamento, 4);
                // The column 4 header keeps the closing caption by default, becomes the slip
                // caption when Boleto matches "True" and becomes the payment caption when
                // CreditoRecorrente matches "True".
                var boletoTrigger = new DataTrigger(typeof(Label)) {
                    Binding = new Binding("Boleto"),
                    Value = "True"
                };
                boletoTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Lang("centralcliente_fatura_boleto") });
                lblFechamento.Triggers.Add(boletoTrigger);
                var recorrenteTrigger = new DataTrigger(typeof(Label)) {
                    Binding = new Binding("CreditoRecorrente"),
                    Value = "True"
                };
                recorrenteTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Lang("centralcliente_fatura_pagamento") });
                lblFechamento.Triggers.Add(recorrenteTrigger);
                grid.Children.Add(lblFechamento);

                // A 2-unit silver bar spanning all five columns in row 1 divides the headers from
                // the content.
                var separator = new BoxView { Color = Color.Silver, HeightRequest = 2d };
                Grid.SetColumnSpan(separator, 5);
                Grid.SetRow(separator, 1);
                grid.Children.Add(separator);

                // Due date column
                var slVencimento = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 2d };
                // Only the row is set; the column stays 0, so the date stack sits under the
                // due-date header.
                Grid.SetRow(slVencimento, 2);

                var lblDia = new Label { HorizontalOptions = LayoutOptions.Center, FontSize = 18d };
                // Day and year come from the DateTime's own Day and Year properties through the
                // binding path, so they show as plain integers.
                lblDia.SetBinding(Label.TextProperty, new Binding("Vencimento.Day"));
                slVencimento.Children.Add(lblDia);

                slVencimento.Children.Add(new BoxView { Color = Color.Silver, HeightRequest = 1d });

                var lblMes = new Label { HorizontalOptions = LayoutOptions.Center };
                // The "MMM" format shows the abbreviated month name of the current culture between
                // the day and the year.
                lblMes.SetBinding(Label.TextProperty, new Binding("Vencimento", stringFormat: "{0:MMM}"));
                slVencimento.Children.Add(lblMes);

                slVencimento.Children.Add(new BoxView { Color = Color.Silver, HeightRequest = 1d });

                var lblAno = new Label { HorizontalOptions = LayoutOptions.Center };
                lblAno.SetBinding(Label.TextProperty, new Binding("Vencimento.Year"));
                slVencimento.Children.Add(lblAno);

                grid.Children.Add(slVencimento);

                // Services column
                var slServicos = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Center };
                Grid.SetRow(slServicos, 2);
                Grid.SetColumn(slServicos, 1);

                var lblTipoLiber = new Label {
                    Text = Lang("centralcliente_fatura_tipo_liberacao"),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // The release caption is the default; the trigger replaces it with the activation
                // caption when Tipo equals TipoFatura.AtivacaoSistema.
                var ativacaoTrigger = new DataTrigger(typeof(Label)) {
                    Binding = new Binding("Tipo"),
                    Value = TipoFatura.AtivacaoSistema
                };
                ativacaoTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Lang("centralcliente_fatura_tipo_ativação") });
                lblTipoLiber.Triggers.Add(ativacaoTrigger);
                slServicos.Children.Add(lblTipoLiber);

                var slPlano = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0d,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The plan line's visibility is computed by the "equals" converter resource from
                // Tipo, with TipoFatura.Mensalidade as the converter parameter.
                slPlano.SetBinding(VisualElement.IsVisibleProperty, new Binding("Tipo",
                    converter: (IValueConverter)FindResource("equals"),
                    converterParameter: TipoFatura.Mensalidade));
                slPlano.Children.Add(new Label { Text = Lang("centralcliente_fatura_plano"), FontSize = 11d });
                // A separate one-space label keeps a gap between the caption and the plan name,
                // because the stack's Spacing is 0.
                slPlano.Children.Add(new Label { Text = " ", FontSize = 11d });
                var lblPlano = new Label { FontSize = 11d };
                lblPlano.SetBinding(Label.TextProperty, new Binding("Plano"));
                slPlano.Children.Add(lblPlano);
                slServicos.Children.Add(slPlano);

                var lblDesconto = new Label { FontSize = 11d, HorizontalTextAlignment = TextAlignment.Center };
                // The localized caption itself serves as the format string, so the Desconto value
                // appears only where that caption contains a {0} placeholder.
                lblDesconto.SetBinding(Label.TextProperty, new Binding("Desconto", stringFormat: Lang("centralcliente_fatura_desconto")));
                // Hides the discount line when Desconto matches "0", so invoices without a
                // discount show no empty caption.
                var semDescontoTrigger = new DataTrigger(typeof(Label)) {
                    Binding = new Binding("Desconto"),
                    Value = "0"
                };
                semDescontoTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                lblDesconto.Triggers.Add(semDescontoTrigger);
                slServicos.Children.Add(lblDesconto);

                grid.Children.Add(slServicos);

                // Status column
                var slStatus = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Center };
                Grid.SetRow(slStatus, 2);
                Grid.SetColumn(slStatus, 2);

                // Follows the same pattern as the headers: the closing-status caption by default,
                // and the payment-status caption when Boleto matches "True".
                var lblStatusFechamento = new Label {
                    Text = Lang("centralcliente_fatura_status_fechamento"),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                var pagamentoTrigger = new DataTrigger(typeof(Label)) {
                    Binding = new Binding("Boleto"),
                    Value = "True"
                };
                pagamentoTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Lang("centralcliente_fatura_status_pagamento") });
                lblStatusFechamento.Triggers.Add(pagamentoTrigger);
                slStatus.Children.Add(lblStatusFechamento);

                grid.Children.Add(slStatus);

                // Amount column
                var slValor = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Center };
                Grid.SetRow(slValor, 2);
                Grid.SetColumn(slValor, 3);

                var lblValor = new Label {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 19d,
                    FontAttributes = FontAttributes.Bold
                };
                // The "c2" format renders Valor as currency with two decimals in the current
                // culture; for example, 1234.5 becomes $1,234.50 under en-US.
                lblValor.SetBinding(Label.TextProperty, new Binding("Valor", stringFormat: "{0:c2}"));
                slValor.Children.Add(lblValor);

                grid.Children.Add(slValor);

                // Payment slip column
                var slBoleto = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Center };
                Grid.SetRow(slBoleto, 2);
                Grid.SetColumn(slBoleto, 4);
                // slBoleto and slRecorrente share column 4. This stack's visibility comes from
                // CreditoRecorrente through the "not" converter, while slRecorrente binds the same
                // value directly. If the path cannot resolve, this stack falls back to visible.
                slBoleto.SetBinding(VisualElement.IsVisibleProperty, new Binding("CreditoRecorrente",
                    converter: (IValueConverter)FindResource("not")) { FallbackValue = "True" });

                var btnBoleto = new ContentButton {
                    Style = (Style)FindResource("BotaoVerde"),
                    HeightRequest = 50d
                };
                // The slip button is shown only when Boleto is true; otherwise the expected
                // closing date below takes its place in the stack.
                btnBoleto.SetBinding(VisualElement.IsVisibleProperty, new Binding("Boleto"));
                // The command lives on the presenter rather than on the invoice item, so its
                // source is a relative binding to the first ancestor of type
                // CentralDoClientePresenter.
                var presenterSource = ((IMarkupExtension<RelativeBindingSource>)new RelativeSourceExtension {
                    AncestorType = typeof(CentralDoClientePresenter)
                }).ProvideValue(null);
                btnBoleto.SetBinding(ContentButton.CommandProperty, new Binding("BoletoCommand", source: presenterSource));
                // The parameter still binds to the item itself, so the presenter's command
                // receives the invoice's Oid.
                btnBoleto.SetBinding(ContentButton.CommandParameterProperty, new Binding("Oid"));
                btnBoleto.Content = new Label {
                    Text = Lang("centralcliente_fatura_boleto2"),
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                slBoleto.Children.Add(btnBoleto);

                var lblFechamentoPrevisto = new Label {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold
                };
                // Shows FechamentoPrevisto as day/month/year; its visibility comes from Boleto
                // through the "not" converter, the reverse binding of the button above.
                lblFechamentoPrevisto.SetBinding(Label.TextProperty, new Binding("FechamentoPrevisto", stringFormat: "{0:dd/MM/yyyy}"));
                lblFechamentoPrevisto.SetBinding(VisualElement.IsVisibleProperty, new Binding("Boleto",
                    converter: (IValueConverter)FindResource("not")));
                slBoleto.Children.Add(lblFechamentoPrevisto);

                grid.Children.Add(slBoleto);

                // Recurring credit column
                var slRecorrente = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Center };
                Grid.SetRow(slRecorrente, 2);
                Grid.SetColumn(slRecorrente, 4);
                // If CreditoRecorrente cannot be resolved, the fallback hides this stack, leaving
                // column 4 to the slip stack alone.
                slRecorrente.SetBinding(VisualElement.IsVisibleProperty, new Binding("CreditoRecorrente") { FallbackValue = "False" });
                slRecorrente.Children.Add(new Label {
                    Text = Lang("centralcliente_fatura_recorrente"),
                    HorizontalTextAlignment = TextAlignment.Center
                });

                grid.Children.Add(slRecorrente);

                // The grid becomes the frame's single content, so the frame's padding, border and
                // rounded corners wrap the whole card.
                frame.Content = grid;
                return frame;
            }

            /// <summary>
            /// Walks parentValues in order and returns the first match found in a VisualElement's
            /// own Resources; entries that are not VisualElements are skipped.
            /// </summary>
            private object FindResource(string key) {
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
                        var element = parent as VisualElement;
                        object value;
                        if (element != null && element.Resources.TryGetValue(key, out value))
                            return value;
                    }
                }
                // Used when no local match exists or parentValues is null, falling back to the
                // application-wide resource dictionary for the key.
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Resolves a localization key to display text by running LangExtension with a fresh
            /// XamlServiceProvider and casting the result to string.
            /// </summary>
            private static string Lang(string source) {
                var extension = new LangExtension { Source = source };
                return (string)((IMarkupExtension)extension).ProvideValue(new XamlServiceProvider());
            }
        }
    }
}
