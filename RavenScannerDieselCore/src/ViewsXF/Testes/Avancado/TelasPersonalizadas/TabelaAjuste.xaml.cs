/*
 * Builds a scrollable adjustment table at runtime from a flat list of ItemTabela cells, appending
 * a header and a body to stackLayoutTelaTabela. PreencherTabela first creates the header from
 * row-0 cells, then one Grid per body row. Both go through InserirLinha, so header and body
 * columns get the same widths. Scrolling the body horizontally moves the header to the same X
 * offset. LimparTabela removes everything after the layout's first child, which keeps the header
 * at index 1 when the table is filled again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Raven.ScannerDiesel.Core.Model.TelasPersonalizadasAjustes;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas;
using Raven.ScannerDiesel.Core.Xaml.Behaviors;
using Raven.ScannerDiesel.Core.Xaml.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(ITabelaAjusteView))]
    public partial class TabelaAjuste : XFViewBase, ITabelaAjusteView
    {
        const int larguraColuna = 200;
        public TabelaAjuste()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Cells are matched to rows by Linha and to grid columns by Coluna. Body rows are numbered
        /// 1 to numLinhas, so a cell whose Linha is outside that range and is not the header's 0 is
        /// never shown.
        /// </summary>
        public void PreencherTabela(List<ItemTabela> celulas, int numColunas, int numLinhas)
        {
            // The header must be added before the body scroll view, because
            // ScrollViewTabela_Scrolled finds it by its position among the layout's children.
            CriarHeader(celulas,numColunas);
            var scrollViewTabela = new ScrollView
            {
                Orientation = ScrollOrientation.Both,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 250,
                Margin = new Thickness(2, 0)
            };

            scrollViewTabela.Effects.Add(new ScrollViewCornerFixEffect());
            // Only the body has this handler; the header has no visible scroll bars and just
            // follows the body.
            scrollViewTabela.Scrolled += ScrollViewTabela_Scrolled;
            stackLayoutTelaTabela.Children.Add(scrollViewTabela);

            var stackLayoutCorpoTabela = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            scrollViewTabela.Content = stackLayoutCorpoTabela;

            for (int i = 1; i <= numLinhas; i++)
            {
                var celulasLinha = new List<ItemTabela>();
                celulasLinha = celulas.Where(cel => cel.Linha == i&&cel.Linha!=0).ToList();
                var linha = InserirLinha(celulasLinha, i, numColunas);
                stackLayoutCorpoTabela.Children.Add(linha);
            }
        }

        /// <summary>
        /// Builds one table row as a Grid. For example, with numColunas 3, columns 0 to 2 are 300,
        /// 200 and 200 wide, and a fourth column at index 3 holds a spacer.
        /// </summary>
        private View InserirLinha(List<ItemTabela> lstCelulasLinha, int linha,int numColunas)
        {
            var grid = new Grid();
            grid.Effects.Add(new ListItemBackgroundEffect());
            // Even row numbers get the alternate background, and that includes the header's 0.
            ListItemBackgroundEffect.SetAlternatingBackground(grid, linha % 2 == 0);
            if (linha == 0)
            {
                grid.VerticalOptions = LayoutOptions.FillAndExpand;

            }
            var colDefs = new ColumnDefinitionCollection();
            for (int i = 0; i < numColunas; i++)
            {
                var cd = new ColumnDefinition();
                // The first column is wider to match the 300 width given to column-0 labels below.
                if (i == 0)
                {
                    cd.Width = new GridLength(300);
                }
                else
                {
                    cd.Width = new GridLength(200);
                }
                colDefs.Add(cd);
            }
            grid.ColumnDefinitions = colDefs;

            foreach (var celula in lstCelulasLinha)
            {
                var lblCelula = new Label
                {
                    Margin = new Thickness(10),
                };
                lblCelula.Behaviors.Add(new WPFLabelFixCellBehavior());

                // Column 0 is checked before row 0. CriarHeader leaves out column-0 cells, so
                // header column 0 stays empty above the row labels.
                if (celula.Coluna == 0)
                {
                    lblCelula.WidthRequest = 300;
                    lblCelula.VerticalOptions = LayoutOptions.Center;
                }
                else if(celula.Linha==0)
                {
                    lblCelula.FontAttributes = FontAttributes.Bold;
                    lblCelula.VerticalTextAlignment = TextAlignment.Center;
                    lblCelula.HorizontalTextAlignment = TextAlignment.Center;
                    lblCelula.VerticalOptions = LayoutOptions.CenterAndExpand;
                    lblCelula.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    lblCelula.WidthRequest = 200;
                }
                else
                {
                    lblCelula.VerticalTextAlignment = TextAlignment.Center;
                    lblCelula.HorizontalTextAlignment = TextAlignment.Center;
                    lblCelula.VerticalOptions = LayoutOptions.Center;
                    lblCelula.HorizontalOptions = LayoutOptions.Center;
                    lblCelula.WidthRequest = 200;
                }

                // With no Path, the binding uses ValorFormatado itself as the value and passes it
                // through the converter before display.
                var binding = new Binding
                {
                    Source = celula.ValorFormatado,
                    Converter = new Xaml.ValueConverters.StringsServiceConverter(),
                };
                lblCelula.SetBinding(Label.TextProperty, binding);
                grid.Children.Add(lblCelula);
                Grid.SetColumn(lblCelula, celula.Coluna);
            }

            var cdAux = new ColumnDefinition();
            // colDefs is the same collection already assigned to the grid, so this adds an extra
            // column at index numColunas.
            colDefs.Add(cdAux);
            // The spacer is 1 wide and 50 high, so every row, the header too, is at least 50 high
            // even when its labels are short or it has no cells.
            var grid2 = new Grid
            {
                HeightRequest=50,
                WidthRequest=1
            };
            grid.Children.Add(grid2);
            Grid.SetColumn(grid2, numColunas);
            return grid;
        }

        private void ScrollViewTabela_Scrolled(object sender, ScrolledEventArgs e)
        {
            var scrollViewOrigem = sender as ScrollView;
            // Index 1 is the header scroll view when exactly one child came before it, which is
            // the state LimparTabela leaves. Only the horizontal offset is copied; the vertical
            // offset stays 0 and there is no animation.
            var svtabela = (ScrollView)stackLayoutTelaTabela.Children[1];
            svtabela.ScrollToAsync(scrollViewOrigem.ScrollX, 0, false);
        }
        private void CriarHeader(List<ItemTabela> celulas,int numColunas)
        {
            var scrollViewHeader = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(2,0),
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
            stackLayoutTelaTabela.Children.Add(scrollViewHeader);

            var celulasHead = new List<ItemTabela>();
            // Only row-0 cells with a nonzero column become header labels.
            celulasHead = celulas.Where(c => c.Linha == 0&&c.Coluna!=0).ToList();

            var headerTabela = InserirLinha(celulasHead, 0,numColunas);
            scrollViewHeader.Content = headerTabela;
        }

        public void LimparTabela()
        {
            // Counts down from the last child and stops before index 0, so the first child is
            // kept. With zero or one child, nothing is removed.
            for (int i = stackLayoutTelaTabela.Children.Count; i > 1; i--)
            {
                stackLayoutTelaTabela.Children.RemoveAt(i-1);
            }
        }

        /// <summary>
        /// Explicit IXFView member that reads and writes the base BindingContext.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
