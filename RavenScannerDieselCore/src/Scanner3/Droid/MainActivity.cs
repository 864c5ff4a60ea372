/*
 * Starts the Xamarin.Forms app as the Android launcher activity and passes activity results on.
 * OnCreate must run base.OnCreate and Forms.Init before LoadApplication. The XFApp gets a function
 * that wraps a given view and this activity in an AplicativoAndroid. OnActivityResult hands every
 * result to ActivityResult subscribers after the base handling.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Raven.ScannerDiesel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Scanner3.Droid
{
    [Activity(Label = "Raven Scanner Diesel", Theme = "@style/MainTheme", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        public delegate void ActivityResultDelegate(int RequestCode, Result ResultCode, Intent Data);

        /// <summary>
        /// Raised with every result of an activity started with StartActivityForResult.
        /// </summary>
        public event ActivityResultDelegate ActivityResult;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Forms.Init(this, savedInstanceState);
            LoadApplication(new XFApp(view => new AplicativoAndroid(view, this)));
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            ActivityResult?.Invoke(requestCode, resultCode, data);
        }
    }
}
