// Stand-in for the Android.Views types the app calls (views are not rendered here).
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4 }
    public enum LayoutDirection { Ltr = 0, Rtl = 1 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
    public enum KeyEventActions { Down = 0, Up = 1 }
    public enum Keycode { Del = 67, DpadLeft = 21, DpadRight = 22, Unknown = 0 }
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

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(long downTime, long eventTime, KeyEventActions action, Keycode code, int repeat, MetaKeyStates metaState, int deviceId, int scancode, KeyEventFlags flags)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        public char DisplayLabel { get; set; }
    }

    /// <summary>Key map of the virtual keyboard: each character is a key whose label is the character.</summary>
    public class KeyCharacterMap : Java.Lang.Object
    {
        public const int VirtualKeyboard = -1;
        public static KeyCharacterMap Load(int deviceId) => new KeyCharacterMap();

        public KeyEvent[] GetEvents(char[] chars)
        {
            var events = new List<KeyEvent>();
            foreach (var c in chars)
                events.Add(new KeyEvent(0, 0, KeyEventActions.Down, (Keycode)c, 0, MetaKeyStates.None, VirtualKeyboard, 0, 0) { DisplayLabel = c });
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

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public event EventHandler<TouchEventArgs> Touch;
        public int MeasuredWidth { get; protected set; }
        public int MeasuredHeight { get; protected set; }
        public ViewStates Visibility { get; set; }
        public bool IsFocused { get; private set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public TextAlignment TextAlignment { get; set; }

        protected virtual void OnDraw(Android.Graphics.Canvas canvas) { }
        public void Invalidate() { }
        public void SetBackgroundResource(int resid) { }
        public bool RequestFocus() { IsFocused = true; return true; }
        public void ClearFocus() { IsFocused = false; }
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
