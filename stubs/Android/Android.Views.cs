// Stand-in for the Android.Views types the app calls (views are not rendered here).
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    /// <summary>
    /// Imitates Android views without drawing or measuring: one static field shared by all views
    /// holds focus, and a touch goes to the listeners before OnTouchEvent.
    /// </summary>
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4 }
    public enum LayoutDirection { Ltr = 0, Rtl = 1 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
    public enum KeyEventActions { Down = 0, Up = 1 }
    public enum Keycode { Unknown = 0, Num0 = 7, DpadLeft = 21, DpadRight = 22, A = 29, Del = 67 }
    [Flags] public enum MetaKeyStates { None = 0 }
    [Flags] public enum KeyEventFlags { SoftKeyboard = 2, KeepTouchMode = 4 }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        public ContextThemeWrapper(Context context, int themeResId) { BaseContext = context; }
        public Context BaseContext { get; }
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions ActionMasked { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float GetX() => X;
        public float GetY() => Y;
    }

    /// <summary>A key: the digit and letter keys carry their character (a letter's label is upper case, its character lower case).</summary>
    public class KeyEvent : Java.Lang.Object
    {
        /// <summary>
        /// Only the action and key code are kept, while Android's KeyEvent also keeps the times,
        /// repeat count, meta state, device, scan code and flags.
        /// </summary>
        public KeyEvent(long downTime, long eventTime, KeyEventActions action, Keycode code, int repeat, MetaKeyStates metaState, int deviceId, int scancode, KeyEventFlags flags)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }

        public char DisplayLabel =>
            KeyCode >= Keycode.Num0 && KeyCode <= Keycode.Num0 + 9 ? (char)('0' + (KeyCode - Keycode.Num0))
            : KeyCode >= Keycode.A && KeyCode <= Keycode.A + 25 ? (char)('A' + (KeyCode - Keycode.A))
            : '\0';

        public int UnicodeChar => char.ToLowerInvariant(DisplayLabel);
    }

    /// <summary>Key map of the virtual keyboard: a digit or letter is its key (either case); other characters have none.</summary>
    public class KeyCharacterMap : Java.Lang.Object
    {
        public const int VirtualKeyboard = -1;
        public static KeyCharacterMap Load(int deviceId) => new KeyCharacterMap();

        /// <summary>
        /// Android returns a down and an up event for each character, and null if any character
        /// cannot be typed; here only down events come back and such characters are skipped.
        /// </summary>
        public KeyEvent[] GetEvents(char[] chars)
        {
            var events = new List<KeyEvent>();
            foreach (var c in chars)
            {
                var upper = char.ToUpperInvariant(c);
                var code = upper >= '0' && upper <= '9' ? Keycode.Num0 + (upper - '0') : upper >= 'A' && upper <= 'Z' ? Keycode.A + (upper - 'A') : Keycode.Unknown;
                if (code != Keycode.Unknown)
                    events.Add(new KeyEvent(0, 0, KeyEventActions.Down, code, 0, MetaKeyStates.None, VirtualKeyboard, 0, 0));
            }
            return events.ToArray();
        }
    }

    public class View : Java.Lang.Object
    {
        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public int MeasuredWidth { get; protected set; }
        public int MeasuredHeight { get; protected set; }
        public ViewStates Visibility { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public TextAlignment TextAlignment { get; set; }

        protected virtual void OnDraw(Android.Graphics.Canvas canvas) { }
        public void Invalidate() { }
        public void SetBackgroundResource(int resid) { }

        /// <summary>The one view of the window that has focus (keys go to it); a disposed view gives it up.</summary>
        internal static View Focused { get; private set; }
        public bool IsFocused => Focused == this;

        /// <summary>
        /// Focus is always granted here, while Android returns false and keeps focus where it was
        /// for a view that cannot take focus.
        /// </summary>
        public bool RequestFocus()
        {
            if (Focused == this) return true;
            var old = Focused;
            Focused = this;
            old?.FocusChange?.Invoke(old, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public void ClearFocus()
        {
            if (Focused != this) return;
            Focused = null;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) ClearFocus();
            base.Dispose(disposing);
        }

        /// <summary>A touch goes to the view's touch listeners, then, unless they handled it, to the view itself.</summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            var args = new TouchEventArgs(false, e);
            Touch?.Invoke(this, args);
            return args.Handled || OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => children[index];
        public int IndexOfChild(View child) => children.IndexOf(child);
        public void AddView(View child) => children.Add(child);
        public void RemoveAllViews() => children.Clear();
    }
}
