/*
 * Sends synthetic key-down events to the app's MainActivity as if they came from the soft
 * keyboard, for delete, left, right, or a key found from text. Both the activity and the
 * virtual-keyboard character map are captured once in the constructor and used by every method.
 */
using Android.App;
using Android.Views;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Services;
using System.Linq;

namespace Scanner3.Droid.Services
{
    [ServiceMapping(typeof(IKeyboardService))]
    public class KeyboardService : IKeyboardService
    {
        private KeyCharacterMap charMap;
        private Activity activity;

        public KeyboardService()
        {
            // The virtual keyboard map turns characters into key events without needing any
            // physical keyboard.
            charMap = KeyCharacterMap.Load(KeyCharacterMap.VirtualKeyboard);
            var app = (AplicativoAndroid)Aplicativo.Instance;
            activity = app.MainActivity;
        }

        public void SendDel()
        {
            var now = Java.Lang.JavaSystem.CurrentTimeMillis();
            // Only a down event is dispatched, with no matching up event. The down time and the
            // event time are the same moment.
            activity.DispatchKeyEvent(new KeyEvent(now, now, KeyEventActions.Down, Keycode.Del, 0, MetaKeyStates.None, 0, 0, KeyEventFlags.SoftKeyboard | KeyEventFlags.KeepTouchMode));
        }

        public void SendLeft()
        {
            var now = Java.Lang.JavaSystem.CurrentTimeMillis();
            activity.DispatchKeyEvent(new KeyEvent(now, now, KeyEventActions.Down, Keycode.DpadLeft, 0, MetaKeyStates.None, 0, 0, KeyEventFlags.SoftKeyboard | KeyEventFlags.KeepTouchMode));
        }

        public void SendRight()
        {
            var now = Java.Lang.JavaSystem.CurrentTimeMillis();
            activity.DispatchKeyEvent(new KeyEvent(now, now, KeyEventActions.Down, Keycode.DpadRight, 0, MetaKeyStates.None, 0, 0, KeyEventFlags.SoftKeyboard | KeyEventFlags.KeepTouchMode));
        }

        public void SendText(string Text)
        {
            // GetEvents gives the key event sequence for the whole string. It can return null for
            // characters the map cannot type, and then the next line throws.
            var events = charMap.GetEvents(Text.ToCharArray()); 
            // Events with a zero DisplayLabel are skipped, and only the first remaining key code
            // is used. First throws if none remain, and any further characters in Text are
            // ignored.
            var key = events.Where(e => e.DisplayLabel != 0).First().KeyCode;
            var now = Java.Lang.JavaSystem.CurrentTimeMillis();
            activity.DispatchKeyEvent(new KeyEvent(now, now, KeyEventActions.Down, key, 0, MetaKeyStates.None, 0, 0, KeyEventFlags.SoftKeyboard | KeyEventFlags.KeepTouchMode));
        }
    }
}
