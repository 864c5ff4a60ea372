/*
 * Attached properties that turn a plain Xamarin.Forms layout into a tappable, selectable list
 * built on BindableLayout. Setting ItemsSource hooks the layout's child events and then forwards
 * the items to BindableLayout, which creates one child per item from ItemTemplate. Each added
 * child gets a tap recognizer that writes its BindingContext into SelectedItem while
 * AllowSelection is true, and SelectedItem is two-way so the bound source sees the choice. Any
 * change to the children, to SelectedItem or to UseAlternatingBackground re-runs AtualizarItens,
 * which restyles every child through ListItemBackgroundEffect and scrolls the selected one into
 * view.
 */
using System.Collections;
using Raven.ScannerDiesel.Core.Xaml.Effects;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    /// <summary>
    /// Lista num layout (BindableLayout) com seleção por toque: SelectedItem recebe o item tocado,
    /// o item selecionado é marcado (ListItemBackgroundEffect) e, com ScrollView, rolado até ficar visível.
    /// </summary>
    public static class BindableLayoutEx
    {
        /// <summary>
        /// The only property that hooks the child events, so selection works only after ItemsSource
        /// has been set; the target must be a Layout&lt;View&gt; or the cast in the callback
        /// throws.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.CreateAttached("ItemsSource", typeof(IEnumerable), typeof(BindableLayoutEx), null, propertyChanged: OnItemsSourceChanged);

        /// <summary>
        /// Forwarded straight to BindableLayout without touching child events or styling.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.CreateAttached("ItemTemplate", typeof(DataTemplate), typeof(BindableLayoutEx), null, propertyChanged: (b, o, n) => BindableLayout.SetItemTemplate(b, (DataTemplate)n));

        /// <summary>
        /// Two-way, so a tap updates the bound source; a change from either side restyles every
        /// row.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.CreateAttached("SelectedItem", typeof(object), typeof(BindableLayoutEx), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => AtualizarItens((Layout<View>)b));

        /// <summary>
        /// Optional; when null the selected row is still marked but nothing scrolls.
        /// </summary>
        public static readonly BindableProperty ScrollViewProperty =
            BindableProperty.CreateAttached("ScrollView", typeof(ScrollView), typeof(BindableLayoutEx), null);

        /// <summary>
        /// Defaults to true; when false taps are ignored, yet a SelectedItem set by binding is
        /// still marked.
        /// </summary>
        public static readonly BindableProperty AllowSelectionProperty =
            BindableProperty.CreateAttached("AllowSelection", typeof(bool), typeof(BindableLayoutEx), true);

        /// <summary>
        /// Defaults to true and is copied to every child on each refresh.
        /// </summary>
        public static readonly BindableProperty UseAlternatingBackgroundProperty =
            BindableProperty.CreateAttached("UseAlternatingBackground", typeof(bool), typeof(BindableLayoutEx), true, propertyChanged: (b, o, n) => AtualizarItens((Layout<View>)b));

        public static IEnumerable GetItemsSource(BindableObject b) => (IEnumerable)b.GetValue(ItemsSourceProperty);
        public static void SetItemsSource(BindableObject b, IEnumerable value) => b.SetValue(ItemsSourceProperty, value);
        public static DataTemplate GetItemTemplate(BindableObject b) => (DataTemplate)b.GetValue(ItemTemplateProperty);
        public static void SetItemTemplate(BindableObject b, DataTemplate value) => b.SetValue(ItemTemplateProperty, value);
        public static object GetSelectedItem(BindableObject b) => b.GetValue(SelectedItemProperty);
        public static void SetSelectedItem(BindableObject b, object value) => b.SetValue(SelectedItemProperty, value);
        public static ScrollView GetScrollView(BindableObject b) => (ScrollView)b.GetValue(ScrollViewProperty);
        public static void SetScrollView(BindableObject b, ScrollView value) => b.SetValue(ScrollViewProperty, value);
        public static bool GetAllowSelection(BindableObject b) => (bool)b.GetValue(AllowSelectionProperty);
        public static void SetAllowSelection(BindableObject b, bool value) => b.SetValue(AllowSelectionProperty, value);
        public static bool GetUseAlternatingBackground(BindableObject b) => (bool)b.GetValue(UseAlternatingBackgroundProperty);
        public static void SetUseAlternatingBackground(BindableObject b, bool value) => b.SetValue(UseAlternatingBackgroundProperty, value);

        private static void OnItemsSourceChanged(BindableObject b, object antigo, object novo)
        {
            var layout = (Layout<View>)b;
            // Removing before adding leaves exactly one handler per event, however many times
            // ItemsSource changes, so each child gets a single tap recognizer.
            layout.ChildAdded -= Layout_ChildAdded;
            layout.ChildAdded += Layout_ChildAdded;
            layout.ChildRemoved -= Layout_ChildRemoved;
            layout.ChildRemoved += Layout_ChildRemoved;
            // The handlers are attached first so the children BindableLayout creates from the new
            // items already pass through Layout_ChildAdded.
            BindableLayout.SetItemsSource(layout, (IEnumerable)novo);
        }

        /// <summary>
        /// Assumes every child is a View; the cast throws otherwise.
        /// </summary>
        private static void Layout_ChildAdded(object sender, ElementEventArgs e)
        {
            var layout = (Layout<View>)sender;
            var item = (View)e.Element;
            var toque = new TapGestureRecognizer();
            // BindingContext is read when the tap happens, so a row whose context changes later
            // selects its current item.
            toque.Tapped += (s, a) =>
            {
                if (GetAllowSelection(layout))
                    SetSelectedItem(layout, item.BindingContext);
            };
            item.GestureRecognizers.Add(toque);
            // The new child shifts the positions of the rows after it, so all rows are restyled,
            // not only the new one.
            AtualizarItens(layout);
        }

        private static void Layout_ChildRemoved(object sender, ElementEventArgs e)
        {
            // Removing a row flips the even/odd parity of every later row, so the whole layout is
            // restyled.
            AtualizarItens((Layout<View>)sender);
        }

        /// <summary>
        /// Walks every child on each call, setting the selection mark, the alternating flag and the
        /// row parity, so the cost grows with the row count.
        /// </summary>
        private static void AtualizarItens(Layout<View> layout)
        {
            var selecionado = GetSelectedItem(layout);
            var alternar = GetUseAlternatingBackground(layout);
            for (int i = 0; i < layout.Children.Count; i++)
            {
                var filho = layout.Children[i];
                // Compared with Equals, so distinct but equal items are all marked; a null
                // selection marks no row.
                var marcado = selecionado != null && Equals(filho.BindingContext, selecionado);
                ListItemBackgroundEffect.SetSelected(filho, marcado);
                ListItemBackgroundEffect.SetUseAlternatingBackground(filho, alternar);
                // Parity follows the current position: rows 0, 2 and 4 get true, rows 1 and 3 get
                // false.
                filho.SetAlternatingBackground(i % 2 == 0);
                // Not awaited and without animation, so AtualizarItens returns before the scroll
                // ends.
                if (marcado)
                    GetScrollView(layout)?.ScrollToAsync(filho, ScrollToPosition.MakeVisible, false);
            }
        }
    }

    /// <summary>
    /// Item de <see cref="BindableLayoutEx"/>: o fundo (seleção e linhas alternadas) é pintado
    /// pelo ListItemBackgroundEffect.
    /// </summary>
    public class BindableListItem : ContentView
    {
        /// <summary>
        /// Adds the effect that reads the attached properties AtualizarItens sets, so rows built
        /// from this class can paint selection and alternating backgrounds.
        /// </summary>
        public BindableListItem()
        {
            Effects.Add(new ListItemBackgroundEffect());
        }
    }
}
