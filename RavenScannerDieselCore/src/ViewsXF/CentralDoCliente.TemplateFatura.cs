/*
 * Builds the item template for the customer centre's invoice list. Each row arranges three
 * vertical stacks side by side: the due date, the invoice details, and a footer with an action
 * button and payment info. Every control takes its text or visibility from a binding path on the
 * row's item.
 */
using DevExpress.Xpo;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Utils;
using System.Timers;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    [ViewMapping(typeof(ICentralDoClienteView))]
    public partial class CentralDoCliente : XFViewBase, ICentralDoClienteView
    {
        // Item template of the invoice list (items are Model.CentralDoCliente.Fatura).
        private DataTemplate CriarTemplateFatura()
        {
            // The factory lambda runs once per row, so every cell gets its own controls rather
            // than sharing one set.
            return new DataTemplate(() =>
            {
                var dia = new Label();
                // The dotted paths read members of Vencimento, so this label and ano show parts of
                // the same due date that vencimento shows whole.
                dia.SetBinding(Label.TextProperty, "Vencimento.Day");

                var vencimento = new Label();
                vencimento.SetBinding(Label.TextProperty, "Vencimento");

                var ano = new Label();
                ano.SetBinding(Label.TextProperty, "Vencimento.Year");

                var tipo = new Label();
                tipo.SetBinding(Label.TextProperty, "Tipo");

                var plano = new Label();
                plano.SetBinding(Label.TextProperty, "Plano");

                var desconto = new Label();
                desconto.SetBinding(Label.TextProperty, "Desconto");

                var valor = new Label();
                valor.SetBinding(Label.TextProperty, "Valor");

                var creditoRecorrente = new Label();
                // Visibility bindings show or hide these labels, and the matching footer stacks,
                // per row according to the item's CreditoRecorrente and Boleto values.
                creditoRecorrente.SetBinding(VisualElement.IsVisibleProperty, "CreditoRecorrente");

                var boleto = new Label();
                boleto.SetBinding(VisualElement.IsVisibleProperty, "Boleto");

                var abrir = new Button();
                // Only the parameter is bound, so a command handling the button receives the row's
                // Oid to identify which invoice to open.
                abrir.SetBinding(Button.CommandParameterProperty, "Oid");

                var fechamentoPrevisto = new Label();
                fechamentoPrevisto.SetBinding(Label.TextProperty, "FechamentoPrevisto");

                var pagamentoBoleto = new StackLayout();
                pagamentoBoleto.SetBinding(VisualElement.IsVisibleProperty, "Boleto");

                var pagamentoRecorrente = new StackLayout();
                pagamentoRecorrente.SetBinding(VisualElement.IsVisibleProperty, "CreditoRecorrente");

                var data = new StackLayout { Children = { dia, vencimento, ano } };
                var detalhes = new StackLayout { Children = { tipo, plano, desconto, valor, creditoRecorrente, boleto } };
                var rodape = new StackLayout { Children = { abrir, fechamentoPrevisto, pagamentoBoleto, pagamentoRecorrente } };

                var conteudo = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { data, detalhes, rodape }
                };

                // Rows in a ListView must be Cells, so the layout is wrapped in a ViewCell.
                return new ViewCell { View = conteudo };
            });
        }
    }
}
