// Stand-in for the Android.Widget types the app calls (widgets are not rendered here).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>A toast is written to the console.</summary>
    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Console.WriteLine($"[toast] {text}");
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; } = "";
        public InputTypes InputType { get; set; }
        public bool ShowSoftInputOnFocus { get; set; }
        IInputFilter[] filters = new IInputFilter[0];
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        public IInputFilter[] GetFilters() => filters;
        public void SetFilters(IInputFilter[] filters) { this.filters = filters; }
        public void SetRawInputType(InputTypes type) { }
        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public int SelectionStart { get; private set; }
        public void SetSelection(int index) { SelectionStart = index; }
    }

    public class ImageView : View
    {
        public enum ScaleType { FitCenter, FitXy, CenterCrop }
        public ImageView(Context context) : base(context) { }
        public void SetScaleType(ScaleType scaleType) { }
        public void SetImageBitmap(Android.Graphics.Bitmap bm) { }
    }

    public interface IListAdapter
    {
        int Count { get; }
        /// <summary>The row's item (the element's own object here, with no Java wrapper).</summary>
        object GetItem(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    /// <summary>
    /// A list draws nothing here: the rows on screen, its children, are the <see cref="RowsOnScreen"/> rows from its first
    /// visible position, laid out again (and reported to Scroll) after the adapter, its rows or the position change.
    /// </summary>
    public class AbsListView : ViewGroup
    {
        public const int RowsOnScreen = 10;

        public class ScrollEventArgs : EventArgs
        {
            public int FirstVisibleItem { get; set; }
            public int VisibleItemCount { get; set; }
            public int TotalItemCount { get; set; }
        }

        public AbsListView(Context context) : base(context) { }
        public event EventHandler<ScrollEventArgs> Scroll;
        public Android.Graphics.Color CacheColorHint { get; set; }
        public void SetSelector(int resID) { }

        IListAdapter adapter;
        public IListAdapter Adapter
        {
            get => adapter;
            set { adapter = value; RequestLayout(); }
        }

        public int FirstVisiblePosition { get; private set; }

        public void SetSelection(int position)
        {
            FirstVisiblePosition = position;
            RequestLayout();
        }

        public int GetPositionForView(View view)
        {
            int index = IndexOfChild(view);
            return index < 0 ? -1 : FirstVisiblePosition + index;
        }

        bool layoutRequested;
        public void RequestLayout()
        {
            if (layoutRequested) return;
            layoutRequested = true;
            Android.OS.Looper.MainLooper.Post(LayoutChildren);
        }

        void LayoutChildren()
        {
            layoutRequested = false;
            if (Handle == IntPtr.Zero) return;
            int total = adapter?.Count ?? 0;
            FirstVisiblePosition = Math.Max(0, Math.Min(FirstVisiblePosition, total - RowsOnScreen));
            RemoveAllViews();
            for (int position = FirstVisiblePosition; position < Math.Min(total, FirstVisiblePosition + RowsOnScreen); position++)
                AddView(adapter.GetView(position, null, this));
            Scroll?.Invoke(this, new ScrollEventArgs { FirstVisibleItem = FirstVisiblePosition, VisibleItemCount = ChildCount, TotalItemCount = total });
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
    }

    public class ScrollView : ViewGroup
    {
        public ScrollView(Context context) : base(context) { }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes { Null = 0, ClassText = 1 }

    public interface IInputFilter
    {
        Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public interface ISpanned : Java.Lang.ICharSequence { }

    public interface IEditable : ISpanned { }

    public interface ITextWatcher
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    public class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        readonly System.Text.StringBuilder text;
        public SpannableStringBuilder(string text) { this.text = new System.Text.StringBuilder(text); }
        public char CharAt(int index) => text[index];
        public int Length() => text.Length;
        public SpannableStringBuilder Delete(int start, int end) { text.Remove(start, end - start); return this; }
        public override string ToString() => text.ToString();
    }

    public class InputFilterAllCaps : Java.Lang.Object, IInputFilter
    {
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
            => new Java.Lang.String(source.ToString().Substring(start, end - start).ToUpperInvariant());
    }
}
