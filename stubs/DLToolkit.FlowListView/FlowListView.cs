// Stand-in of DLToolkit FlowListView: a ListView whose rows hold FlowColumnCount items, each shown by FlowColumnTemplate; a tap sets FlowLastTappedItem.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty = BindableProperty.Create(nameof(FlowItemsSource), typeof(IEnumerable), typeof(FlowListView), null,
            propertyChanged: (b, o, n) => ((FlowListView)b).Agrupar());
        public static readonly BindableProperty FlowColumnCountProperty = BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1,
            propertyChanged: (b, o, n) => ((FlowListView)b).Agrupar());
        public static readonly BindableProperty FlowColumnTemplateProperty = BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView));
        public static readonly BindableProperty FlowLastTappedItemProperty = BindableProperty.Create(nameof(FlowLastTappedItem), typeof(object), typeof(FlowListView));
        /// <summary>
        /// This stub stores the colour but never reads it, so a tap shows no highlight; in
        /// DLToolkit's FlowListView the tapped item is painted with this colour.
        /// </summary>
        public static readonly BindableProperty FlowTappedBackgroundColorProperty = BindableProperty.Create(nameof(FlowTappedBackgroundColor), typeof(Color), typeof(FlowListView), Color.Transparent);

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

        public FlowListView() : base(ListViewCachingStrategy.RetainElement)
        {
            SelectionMode = ListViewSelectionMode.None;
            ItemTemplate = new DataTemplate(CriarLinha);
        }

        public IEnumerable FlowItemsSource { get => (IEnumerable)GetValue(FlowItemsSourceProperty); set => SetValue(FlowItemsSourceProperty, value); }
        public int FlowColumnCount { get => (int)GetValue(FlowColumnCountProperty); set => SetValue(FlowColumnCountProperty, value); }
        public DataTemplate FlowColumnTemplate { get => (DataTemplate)GetValue(FlowColumnTemplateProperty); set => SetValue(FlowColumnTemplateProperty, value); }
        public object FlowLastTappedItem { get => GetValue(FlowLastTappedItemProperty); set => SetValue(FlowLastTappedItemProperty, value); }
        public Color FlowTappedBackgroundColor { get => (Color)GetValue(FlowTappedBackgroundColorProperty); set => SetValue(FlowTappedBackgroundColorProperty, value); }

        /// <summary>Splits the items into rows of FlowColumnCount.</summary>
        void Agrupar()
        {
            int colunas = Math.Max(1, FlowColumnCount);
            // Rows are rebuilt only when FlowItemsSource or FlowColumnCount is set. DLToolkit
            // follows the collection-change notifications of the source, but here items added to
            // the same collection later do not show until the property is set again.
            ItemsSource = FlowItemsSource?.Cast<object>().Select((item, i) => (item, i))
                .GroupBy(x => x.i / colunas, x => x.item).Select(g => g.ToList()).ToList();
        }

        ViewCell CriarLinha()
        {
            var grade = new Grid();
            var celula = new FlowListViewInternalCell { View = grade };
            celula.BindingContextChanged += (s, e) => PreencherLinha(grade, celula.BindingContext as List<object>);
            return celula;
        }

        void PreencherLinha(Grid grade, List<object> itens)
        {
            grade.Children.Clear();
            grade.ColumnDefinitions.Clear();
            if (itens == null || FlowColumnTemplate == null)
                return;
            for (int c = 0; c < Math.Max(1, FlowColumnCount); c++)
                grade.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int i = 0; i < itens.Count; i++)
            {
                var item = itens[i];
                var coluna = (View)FlowColumnTemplate.CreateContent();
                coluna.BindingContext = item;
                coluna.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Tocar(item)) });
                Grid.SetColumn(coluna, i);
                grade.Children.Add(coluna);
            }
        }

        void Tocar(object item)
        {
            FlowLastTappedItem = item;
            FlowItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item));
        }
    }

    /// <summary>The cell of one row of a FlowListView.</summary>
    public class FlowListViewInternalCell : ViewCell { }
}
