// Stand-in for the Android.Widget types the app calls (widgets are not rendered here).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Imitates Android widgets without rendering: each text change goes through Replace, which
    /// calls every watcher's before, on and after callbacks; an edit text handles its own keys and
    /// touches; and a list lays out up to ten rows on the main looper.
    /// </summary>
    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>A toast is written to the console.</summary>
    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Console.WriteLine($"[toast] {text}");
    }

    /// <summary>A text view tells its text watchers of every change of its text.</summary>
    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        string text = "";
        public string Text
        {
            get => text;
            // Android's setText runs the text through the view's input filters, but here setting
            // Text skips them, so only keys typed into an EditText meet the filters.
            set => Replace(0, text.Length, value ?? "");
        }

        public InputTypes InputType { get; set; }
        public bool ShowSoftInputOnFocus { get; set; }
        IInputFilter[] filters = new IInputFilter[0];
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        public IInputFilter[] GetFilters() => filters;
        public void SetFilters(IInputFilter[] filters) { this.filters = filters; }
        /// <summary>
        /// Ignored here, whereas Android stores the type so that InputType reads it back.
        /// </summary>
        public void SetRawInputType(InputTypes type) { }
        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);

        /// <summary>Puts inserted in place of the text from start to end.</summary>
        protected virtual void Replace(int start, int end, string inserted)
        {
            var before = new Java.Lang.String(text);
            foreach (var watcher in watchers.ToList())
                watcher.BeforeTextChanged(before, start, end - start, inserted.Length);
            text = text.Substring(0, start) + inserted + text.Substring(end);
            var after = new SpannableStringBuilder(text);
            foreach (var watcher in watchers.ToList())
                watcher.OnTextChanged(after, start, end - start, inserted.Length);
            foreach (var watcher in watchers.ToList())
                watcher.AfterTextChanged(after);
        }
    }

    /// <summary>
    /// An edit text takes focus when touched; a key sent to it while focused types at the cursor (through its input
    /// filters), Del removes the character before the cursor, DpadLeft and DpadRight move the cursor. A change of the text
    /// leaves the cursor after what it put in.
    /// </summary>
    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public int SelectionStart { get; private set; }
        /// <summary>
        /// An index beyond the text is clamped here, while Android's EditText throws
        /// IndexOutOfBoundsException for it.
        /// </summary>
        public void SetSelection(int index) { SelectionStart = Math.Max(0, Math.Min(index, Text.Length)); }

        protected override void Replace(int start, int end, string inserted)
        {
            // Every change, including setting Text, leaves the cursor after the inserted text,
            // while Android puts the cursor at the start when Text is set.
            SelectionStart = start + inserted.Length;
            base.Replace(start, end, inserted);
        }

        public override bool OnTouchEvent(MotionEvent e) => e.ActionMasked == MotionEventActions.Down && RequestFocus();

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            int cursor = SelectionStart;
            switch (keyCode)
            {
                case Keycode.Del:
                    if (cursor > 0) Replace(cursor - 1, cursor, "");
                    return true;
                case Keycode.DpadLeft:
                    SetSelection(cursor - 1);
                    return true;
                case Keycode.DpadRight:
                    SetSelection(cursor + 1);
                    return true;
            }
            if (e.UnicodeChar == 0) return false;
            Java.Lang.ICharSequence typed = new SpannableStringBuilder(((char)e.UnicodeChar).ToString());
            foreach (var filter in GetFilters())
                typed = filter.FilterFormatted(typed, 0, typed.Length(), new SpannableStringBuilder(Text), cursor, cursor) ?? typed;
            if (typed.Length() > 0) Replace(cursor, cursor, typed.ToString());
            return true;
        }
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
