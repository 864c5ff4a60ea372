/*
 * Builds the advanced search screen in code: a ViewBox holding a grid with a title row, a middle
 * row of filter tabs plus five list columns, and a button row. Each list binds its items and its
 * two-way selection to paths on the binding context, and the buttons bind to ContinuarCommand and
 * VoltarCommand. Each list's item template comes from a loader that gets this view and the chain
 * of ancestors from the template up to the view. That chain is read through Parent links, so each
 * list must be placed in its column before Ancestrais runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Controles = Raven.ScannerDiesel.Core.Xaml.Controls;
using Conversores = Raven.ScannerDiesel.Core.Xaml.ValueConverters;
using LangExtension = Raven.ScannerDiesel.Core.Xaml.LangExtension;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public partial class BuscaAvancada : XFViewBase, IBuscaAvancadaView
    {
        private XFViewBase root;
        private Controles.Tab tabTodos, tabOtto, tabDieselLeve, tabDieselPesado;
        private Controles.ListViewEx lstMontadoras, lstModelos, lstAnos, lstTipos;

        /// <summary>
        /// Converters go into Resources under fixed keys, and a second call on the same instance
        /// would throw on the duplicate keys.
        /// </summary>
        private void InitializeComponent()
        {
            var lang = new Conversores.LangConverter();
            var flagCount = new Conversores.FlagsCountGreatherThan();
            var hasFlag = new Conversores.HasFlag();
            var anoVIN = new Conversores.AnoVINConverter();

            var viewBox = new Controles.ViewBox();
            var grade = new Grid();
            var colunas = new Grid();
            var listaSistemas = new Controles.ListViewEx();

            root = this;
            tabTodos = new Controles.Tab();
            tabOtto = new Controles.Tab();
            tabDieselLeve = new Controles.Tab();
            tabDieselPesado = new Controles.Tab();
            lstMontadoras = new Controles.ListViewEx();
            lstModelos = new Controles.ListViewEx();
            lstAnos = new Controles.ListViewEx();
            lstTipos = new Controles.ListViewEx();

            Resources.Add("lang", lang);
            Resources.Add("flagCount", flagCount);
            Resources.Add("hasFlag", hasFlag);
            Resources.Add("anoVIN", anoVIN);

            grade.WidthRequest = 1004;
            grade.HeightRequest = 530;
            grade.RowSpacing = 5;
            grade.Margin = new Thickness(10);
            grade.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            grade.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grade.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });

            var titulo = new Label
            {
                Style = (Style)Application.Current.Resources["TitleLabel"],
                Text = Traduzir("buscaAvancada_titulo"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            grade.Children.Add(new Controles.BackgroundPanel { Content = titulo });

            Grid.SetRow(colunas, 1);
            colunas.ColumnSpacing = 0;
            colunas.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            colunas.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            colunas.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            colunas.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            colunas.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            colunas.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var abas = new RelativeLayout { WidthRequest = 50, Margin = new Thickness(0, 10) };
            ConfigurarAba(tabTodos, FiltroTipoSistema.Todos, "filtro_todos", hasFlag);
            abas.Children.Add(tabTodos, (Constraint)null);
            ConfigurarAba(tabOtto, FiltroTipoSistema.Otto, "filtro_otto", hasFlag);
            abas.Children.Add(tabOtto, (Constraint)null);
            ConfigurarAba(tabDieselLeve, FiltroTipoSistema.Diesel, "filtro_dieselLeve", hasFlag);
            abas.Children.Add(tabDieselLeve, (Constraint)null);
            ConfigurarAba(tabDieselPesado, FiltroTipoSistema.DieselPesado, "filtro_dieselPesado", hasFlag);
            abas.Children.Add(tabDieselPesado, (Constraint)null);
            colunas.Children.Add(abas);

            colunas.Children.Add(CriarColuna(1, "buscaAvancada_montadora", lstMontadoras, "MontadoraSelecionada", "Montadoras"));
            var carregadorMontadoras = new MontadoraTemplateLoader { root = this };
            var modeloMontadoras = new DataTemplate(carregadorMontadoras.LoadDataTemplate);
            carregadorMontadoras.parentValues = Ancestrais(modeloMontadoras, lstMontadoras, colunas, grade, viewBox);
            lstMontadoras.ItemTemplate = modeloMontadoras;

            colunas.Children.Add(CriarColuna(2, "buscaAvancada_modelo", lstModelos, "ModeloSelecionado", "Modelos"));
            var carregadorModelos = new ModeloTemplateLoader { root = this };
            var modeloModelos = new DataTemplate(carregadorModelos.LoadDataTemplate);
            carregadorModelos.parentValues = Ancestrais(modeloModelos, lstModelos, colunas, grade, viewBox);
            lstModelos.ItemTemplate = modeloModelos;

            colunas.Children.Add(CriarColuna(3, "buscaAvancada_ano", lstAnos, "AnoSelecionado", "Anos"));
            var carregadorAnos = new AnoTemplateLoader { root = this };
            var modeloAnos = new DataTemplate(carregadorAnos.LoadDataTemplate);
            carregadorAnos.parentValues = Ancestrais(modeloAnos, lstAnos, colunas, grade, viewBox);
            lstAnos.ItemTemplate = modeloAnos;

            colunas.Children.Add(CriarColuna(4, "buscaAvancada_tipo", lstTipos, "TipoSelecionado", "Tipos"));
            var carregadorTipos = new TipoTemplateLoader { root = this };
            var modeloTipos = new DataTemplate(carregadorTipos.LoadDataTemplate);
            carregadorTipos.parentValues = Ancestrais(modeloTipos, lstTipos, colunas, grade, viewBox);
            lstTipos.ItemTemplate = modeloTipos;

            colunas.Children.Add(CriarColuna(5, "buscaAvancada_sistema", listaSistemas, "SistemaSelecionado", "Sistemas"));
            var carregadorSistemas = new SistemaTemplateLoader { root = this };
            var modeloSistemas = new DataTemplate(carregadorSistemas.LoadDataTemplate);
            carregadorSistemas.parentValues = Ancestrais(modeloSistemas, listaSistemas, colunas, grade, viewBox);
            listaSistemas.ItemTemplate = modeloSistemas;

            grade.Children.Add(colunas);

            var botoes = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 5
            };
            Grid.SetRow(botoes, 2);

            var btContinuar = new Controles.SimpleButton { Text = Traduzir("continuar"), WidthRequest = 200 };
            btContinuar.SetBinding(Controles.SimpleButton.CommandProperty, new Binding("ContinuarCommand"));
            botoes.Children.Add(btContinuar);

            var btVoltar = new Controles.SimpleButton { Text = Traduzir("voltar"), WidthRequest = 200 };
            btVoltar.SetBinding(Controles.SimpleButton.CommandProperty, new Binding("VoltarCommand"));
            botoes.Children.Add(btVoltar);

            grade.Children.Add(botoes);

            viewBox.SetValue(Controles.ViewBox.ContentProperty, grade);
            Content = viewBox;
        }

        private static void ConfigurarAba(Controles.Tab aba, FiltroTipoSistema filtro, string texto, IValueConverter conversor)
        {
            aba.HeightRequest = 50;
            // All four tabs bind to the same FiltroSelecionado path, each with its own filter as
            // ToggleValue; visibility comes from FiltrosDisponiveis through the given converter,
            // with that filter as the parameter.
            aba.SetBinding(Controles.Tab.TogglePropertyProperty, new Binding("FiltroSelecionado"));
            aba.SetValue(Controles.Tab.ToggleValueProperty, filtro);
            aba.SetBinding(VisualElement.IsVisibleProperty, new Binding("FiltrosDisponiveis", converter: conversor, converterParameter: filtro));
            // Rotating -90 degrees about the top-left corner (anchors 0, 0) stands the tab upright
            // in the narrow tab column.
            aba.Rotation = -90;
            aba.AnchorX = 0;
            aba.AnchorY = 0;

            var conteudo = new Grid();
            conteudo.Children.Add(new Label
            {
                Text = Traduzir(texto),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 0)
            });
            aba.Content = conteudo;
        }

        private static Controles.BackgroundPanel CriarColuna(int coluna, string titulo, Controles.ListViewEx lista, string caminhoSelecionado, string caminhoItens)
        {
            var grade = new Grid { RowSpacing = 0 };
            grade.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grade.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var cabecalho = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            cabecalho.Children.Add(new Label
            {
                Text = Traduzir(titulo),
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            });
            cabecalho.Children.Add(new BoxView
            {
                Color = (Color)Application.Current.Resources["corPadrao"],
                HeightRequest = 2
            });
            grade.Children.Add(cabecalho);

            // Row 1 is the star row, so the list takes whatever height the header leaves.
            Grid.SetRow(lista, 1);
            lista.RowHeight = 50;
            lista.SetBinding(ListView.SelectedItemProperty, new Binding(caminhoSelecionado, BindingMode.TwoWay));
            lista.SetBinding(ListView.ItemsSourceProperty, new Binding(caminhoItens));
            grade.Children.Add(lista);

            var painel = new Controles.BackgroundPanel { Content = grade };
            Grid.SetColumn(painel, coluna);
            return painel;
        }

        private object[] Ancestrais(DataTemplate modelo, ListView lista, Grid colunas, Grid grade, View viewBox)
        {
            // The list's parent is the column grid only once CriarColuna has added it; otherwise
            // gradeLista is null and gradeLista.Parent throws.
            var gradeLista = (Grid)lista.Parent;
            return new object[] { modelo, lista, gradeLista, gradeLista.Parent, colunas, grade, viewBox, this };
        }

        private static string Traduzir(string chave)
        {
            // ProvideValue gets a null service provider, and its result is cast to string.
            return (string)((IMarkupExtension)new LangExtension { Source = chave }).ProvideValue(null);
        }
    }
}
