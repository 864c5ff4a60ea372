/*
 * Puts device-level actions behind IDispositivoService on Android: shutting the app down, giving
 * its cache folder, opening a URI, and sharing or opening a PDF file. Every member reaches the
 * platform through the MainActivity held by the AplicativoAndroid singleton. Sharing builds its
 * intent in CreateIntent, which exposes the file through a FileProvider content URI and grants
 * read access to the apps that can handle it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using AndroidX.Core.Content;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Services;

namespace Scanner3.Droid.Services
{
    [ServiceMapping(typeof(IDispositivoService))]
    public class DispositivoAndroid : IDispositivoService
    {
        /// <summary>
        /// Raised at the start of Desligar, before any activity is finished.
        /// </summary>
        public event System.EventHandler BeforeExit;

        public void Desligar()
        {
            // Subscribers run while the activities still exist; after the kill signal nothing else
            // in the process runs.
            this.BeforeExit.RaiseEvent(this);
            var app = (AplicativoAndroid)Aplicativo.Instance;
            app.MainView.Finish();
            app.MainActivity.FinishAffinity();
            // Sends SIGKILL to this process, so the process ends at once instead of only closing
            // its activities.
            Android.OS.Process.SendSignal(Android.OS.Process.MyPid(), Android.OS.Signal.Kill);
        }

        public string CachePath
        {
            get
            {
                var app = (AplicativoAndroid)Aplicativo.Instance;
                Context context = app.MainActivity;
                // Read from the application context, not the activity, so the path is the app-wide
                // cache directory.
                return context.ApplicationContext.CacheDir.Path;
            }
        }

        /// <summary>
        /// Comando is parsed as a URI and opened with ACTION_VIEW. Android picks the app that
        /// handles its scheme, and StartActivity throws if no app can.
        /// </summary>
        public void Executar(string Comando)
        {
            Intent Intencao = new Intent(Intent.ActionView);
            Intencao.SetData(Uri.Parse(Comando));
            var app = (AplicativoAndroid)Aplicativo.Instance;
            app.MainActivity.StartActivity(Intencao);
        }

        /// <summary>
        /// With TentarAbrir, the file is first offered to viewer apps. If starting that chooser
        /// throws, it falls back to the send chooser. Without TentarAbrir, a failure is swallowed
        /// and nothing is shown.
        /// </summary>
        public void CompartilharArquivo(string Arquivo, string Titulo, bool TentarAbrir = false)
        {
            MainActivity context = ((AplicativoAndroid)Aplicativo.Instance).MainActivity;
            Intent Compartilhar = CreateIntent(Arquivo, TentarAbrir ? Intent.ActionView : Intent.ActionSend, context);

            try
            {
                context.StartActivity(Intent.CreateChooser(Compartilhar, Titulo));
            }
            catch
            {
                if (TentarAbrir)
                {
                    Compartilhar = CreateIntent(Arquivo, Intent.ActionSend, context);
                    context.StartActivity(Intent.CreateChooser(Compartilhar, Titulo));
                }
            }
        }

        /// <summary>
        /// The type is always application/pdf. The authority string must match a FileProvider
        /// declared in the app manifest, or GetUriForFile throws.
        /// </summary>
        private static Intent CreateIntent(string Arquivo, string Action, MainActivity context)
        {
            Intent Compartilhar = new Intent(Action);
            Compartilhar.SetType("application/pdf");
            Java.IO.File fl = new Java.IO.File(Arquivo);
            var app = (AplicativoAndroid)Aplicativo.Instance;
            Android.Net.Uri uri = FileProvider.GetUriForFile(app.MainActivity.ApplicationContext, "raven.scannerdiesel.fileprovider", fl);
            // A view intent carries the URI as its data, and a send intent carries it in
            // EXTRA_STREAM, which is where each action expects it.
            if (Action == Intent.ActionView)
            {
                Compartilhar.SetData(uri);
            }
            else
            {
                Compartilhar.PutExtra(Intent.ExtraStream, uri);
            }
            Compartilhar.SetFlags(ActivityFlags.GrantReadUriPermission);
            // Each app that matches with MatchDefaultOnly gets an explicit read grant on the URI,
            // on top of the intent's own grant flag.
            var lista = context.PackageManager.QueryIntentActivities(Compartilhar, PackageInfoFlags.MatchDefaultOnly);
            foreach (ResolveInfo resolveInfo in lista)
            {
                context.GrantUriPermission(resolveInfo.ActivityInfo.PackageName, uri, ActivityFlags.GrantReadUriPermission);
            }

            return Compartilhar;
        }
    }
}
