// Stand-in for the Android.App types the app calls: the application object and the activity lifecycle.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : ContextWrapper
    {
        /// <summary>The running application, set when the host creates it.</summary>
        public static Context Context { get; private set; }

        public Application()
        {
            Context = this;
            NewProcess();
            Android.OS.Process.NewProcess();
            // The app's files folder is .NET's personal folder, as on the device.
            System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", FilesDir.Path);
        }
        public Application(IntPtr javaReference, JniHandleOwnership transfer) : this() { }

        public virtual void OnCreate() { }
    }

    /// <summary>
    /// An activity run by the host: the lifecycle methods are called by the host in Android's order,
    /// UI work is posted to the main looper.
    /// </summary>
    public class Activity : Android.Views.ContextThemeWrapper
    {
        public bool IsFinishing { get; private set; }
        public event EventHandler Finished;

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Finished?.Invoke(this, EventArgs.Empty);
        }

        public void FinishAffinity() => Finish();

        public void RunOnUiThread(Action action)
        {
            var looper = Looper.MainLooper;
            if (looper == null || looper.IsCurrentThread)
                action();
            else
                looper.Post(action);
        }

        /// <summary>No other activity exists here: the request is logged and answered Canceled.</summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            StartActivity(intent);
            RunOnUiThread(() => OnActivityResult(requestCode, Result.Canceled, null));
        }

        /// <summary>The view of the window that has focus.</summary>
        public Android.Views.View CurrentFocus => Android.Views.View.Focused;

        /// <summary>A key-down goes to the view that has focus.</summary>
        public virtual bool DispatchKeyEvent(Android.Views.KeyEvent e) =>
            e.Action == Android.Views.KeyEventActions.Down && CurrentFocus?.OnKeyDown(e.KeyCode, e) == true;

        public virtual void OnBackPressed() { }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        // Called by the host, which plays the system.
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformStart() => OnStart();
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
        public void PerformStop() => OnStop();
        public void PerformDestroy() => OnDestroy();
    }
}
