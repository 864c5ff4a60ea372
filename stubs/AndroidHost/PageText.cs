// Stand-in for the Android screen: writes the page the app shows as text and finds the elements a command names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    /// <summary>One visible element of the page, with the text it shows and what a tap on it does.</summary>
    public class PageItem
    {
        public string Kind;
        public string Text;
        public string Name;
        public Element Element;
        public Action Tap;

        public override string ToString() => $"{Kind}{(Name != null ? " [" + Name + "]" : "")}: {Text}";
    }

    public static class PageText
    {
        /// <summary>The visible labels, buttons, entries and list items of the page, in tree order.</summary>
        public static List<PageItem> Items(Page page)
        {
            var items = new List<PageItem>();
            if (page != null)
                Walk(page, null, items, new Dictionary<Element, string>());
            return items;
        }

        public static string Render(Page page)
        {
            var sb = new StringBuilder();
            sb.AppendLine($"--- {page?.GetType().Name} ---");
            foreach (var item in Items(page))
                sb.AppendLine("  " + item);
            return sb.ToString();
        }

        /// <summary>An item whose text, x:Name or placeholder is the given one (exact first, then ignoring case).</summary>
        public static PageItem Find(Page page, string key, Func<PageItem, bool> filter = null)
        {
            var items = Items(page).Where(i => filter == null || filter(i)).ToList();
            return items.FirstOrDefault(i => i.Text == key || i.Name == key)
                ?? items.FirstOrDefault(i => string.Equals(i.Text, key, StringComparison.OrdinalIgnoreCase) || string.Equals(i.Name, key, StringComparison.OrdinalIgnoreCase));
        }

        static void Walk(Element element, Action tap, List<PageItem> items, Dictionary<Element, string> names)
        {
            if (element is VisualElement ve && !ve.IsVisible)
                return;
            CollectNames(element, names);
            tap = TapOf(element) ?? tap;
            names.TryGetValue(element, out var name);
            // The app's own views (its screens and dialogs) are named by their class.
            if (element.GetType().GetInterface("IView") != null)
                items.Add(new PageItem { Kind = "view", Text = element.GetType().Name, Element = element });

            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrEmpty(text))
                        items.Add(new PageItem { Kind = tap != null ? "button" : "label", Text = text, Name = name, Element = label, Tap = tap });
                    return;
                case Button button:
                    items.Add(new PageItem { Kind = "button", Text = button.Text, Name = name, Element = button, Tap = tap });
                    return;
                case InputView input when input is Entry || input is Editor:
                    var placeholder = (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder;
                    var edit = (Platform.GetRenderer(input) as EntryRenderer)?.Control;
                    items.Add(new PageItem { Kind = "entry", Text = input.Text ?? "", Name = name ?? placeholder, Element = input, Tap = edit != null ? () => Touch(edit) : (Action)null });
                    return;
                case ListView list:
                    WalkList(list, items, names);
                    return;
            }

            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, tap, items, names);
        }

        static void WalkList(ListView list, List<PageItem> items, Dictionary<Element, string> names)
        {
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                var index = i;
                WalkCell(cell, () =>
                {
                    list.SelectedItem = cell.BindingContext;
                    list.NotifyRowTapped(index, cell);
                }, items, names);
                // A grouped list's cells are the group headers; each group's rows follow its header.
                if (!list.IsGroupingEnabled) continue;
                var group = cells.GetGroup(i);
                for (int j = 0; j < group.Count; j++)
                {
                    var row = group[j];
                    var inGroup = j;
                    WalkCell(row, () =>
                    {
                        list.SelectedItem = row.BindingContext;
                        list.NotifyRowTapped(index, inGroup, row);
                    }, items, names);
                }
            }
        }

        static void WalkCell(Cell cell, Action tap, List<PageItem> items, Dictionary<Element, string> names)
        {
            var before = items.Count;
            if (cell is ViewCell vc && vc.View != null)
                Walk(vc.View, tap, items, names);
            else if (cell is TextCell tc)
                items.Add(new PageItem { Kind = "item", Text = tc.Text, Element = tc, Tap = tap });
            for (int k = before; k < items.Count; k++)
                if (items[k].Kind == "label" || items[k].Kind == "button") items[k].Kind = "item";
            if (items.Count == before)
                items.Add(new PageItem { Kind = "item", Text = cell.BindingContext?.ToString(), Element = cell, Tap = tap });
        }

        /// <summary>x:Name fields of a XAML class name the elements they hold.</summary>
        static void CollectNames(Element element, Dictionary<Element, string> names)
        {
            for (var type = element.GetType(); type != null && type.Assembly != typeof(Element).Assembly; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(element) is Element named && !names.ContainsKey(named))
                        names[named] = field.Name;
        }

        /// <summary>What a touch on the element does: a button's click, a touch effect's press and release, a tap gesture (an entry's is a touch on its edit text).</summary>
        static Action TapOf(Element element)
        {
            if (element is Button button)
                return () => ((IButtonController)button).SendClicked();
            if (element is VisualElement ve)
            {
                var invoker = ve.Effects.FirstOrDefault(e => e.GetType().GetInterface("IPressedEventInvoker") != null);
                // Where the element is rendered, its platform touch effect carries the touch (a list row off screen has no renderer).
                var native = Platform.GetRenderer(ve)?.View;
                if (invoker != null && native != null)
                    return () => Touch(native);
                if (invoker != null)
                    return () =>
                    {
                        Invoke(invoker, "InvokePressed", 0, 0);
                        Invoke(invoker, "InvokeReleased", 0, 0, false);
                    };
            }
            if (element is View view)
            {
                var gesture = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (gesture != null)
                    return () => typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                        .Invoke(gesture, new object[] { view });
            }
            return null;
        }

        /// <summary>A finger down and up on a native view.</summary>
        static void Touch(Android.Views.View view)
        {
            view.DispatchTouchEvent(new Android.Views.MotionEvent { ActionMasked = Android.Views.MotionEventActions.Down });
            view.DispatchTouchEvent(new Android.Views.MotionEvent { ActionMasked = Android.Views.MotionEventActions.Up });
        }

                static void Invoke(object target, string method, params object[] args)
        {
            var m = target.GetType().GetInterface("IPressedEventInvoker").GetMethods().First(x => x.Name == method);
            var argType = m.GetParameters()[0].ParameterType;
            m.Invoke(target, new[] { Activator.CreateInstance(argType, args) });
        }
    }
}
