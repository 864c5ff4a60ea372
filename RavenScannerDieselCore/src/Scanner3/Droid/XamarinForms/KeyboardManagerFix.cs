/*
 * Declares an empty internal class that has no members or behavior.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using NLog;
using Android.Graphics;

namespace Scanner3.Droid.XamarinForms
{
    class KeyboardManagerFix
    {
    }
}
