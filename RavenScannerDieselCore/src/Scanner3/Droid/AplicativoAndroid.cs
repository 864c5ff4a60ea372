/*
 * Android subclass of the core application. It points the debug key at external storage, sends
 * UI-thread work and shutdown through the main activity, and records unhandled Android exceptions
 * through NotificarErro. Before the database is opened, InitializeAsync makes sure the expansion
 * files are present, reloads the strings and installs the bundled database file when needed;
 * returning false stops initialization.
 */
using Android.Content.Res;
using Android.Runtime;
using DevExpress.Xpo.DB;
using NLog;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Dados;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Scanner3.Droid
{
    public class AplicativoAndroid : Aplicativo
    {
        public const string DebugDataPath = "/sdcard/Android/data/raven.scannerdiesel/debugresources";
        protected override string DebugKeyPath => "/sdcard/Android/data/raven.scannerdiesel/debug.key";
        public MainActivity MainActivity { get; private set; }
        private static readonly Logger logger = LogManager.GetLogger(typeof(AplicativoAndroid).FullName);

        /// <summary>
        /// The base constructor runs first and already reads DebugKeyPath, which works because that
        /// property returns a constant and does not depend on MainActivity.
        /// </summary>
        public AplicativoAndroid(IMainView View, MainActivity mainActivity) : base(View)
        {
            MainActivity = mainActivity;
            // Unhandled Android exceptions are logged here and also recorded, together with the
            // current trace, in the user database.
            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
        }

        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
            logger.Error(e.Exception, "Ocorreu um erro inesperado");
            NotificarErro(e.Exception);
        }

        public override void Desligar()
        {
            MainActivity.Finish();
        }

        public override void RunOnUIThread(Action action)
        {
            MainActivity.RunOnUiThread(action);
        }

        protected override async Task<bool> InitializeAsync()
        {
            if (ExpansionFileHandler.CheckExpansionFiles() == false)
            {
                // A failed or canceled download shuts the device service down, and returning false
                // tells the base class to stop initializing.
                bool downloadSuccessful = await GetPresenter<ExpansionFileDownloaderPresenter>().ShowForDownload();
                if (downloadSuccessful == false)
                {
                    logger.Debug("Não foi possível baixar arquivos de expansão ou o usuário cancelou o processo.");
                    GetService<IDispositivoService>().Desligar();
                    return false;
                }
            }
            ((StringsService)GetService<IStringsService>()).Reload();

            // LongRunning asks for a dedicated thread, so the file checks and the extraction stay
            // off the UI thread. Awaiting it means initialization continues only after the check
            // ends.
            await Task.Factory.StartNew(VerificaBancoDeDados, TaskCreationOptions.LongRunning);

            return true;
        }

        private void VerificaBancoDeDados()
        {
            var settings = GetService<SettingsService>();
            logger.Debug("Verificando versão do banco de dados");
            var versao = Assembly.GetExecutingAssembly().GetName().Version;
            if (logger.IsDebugEnabled)
                logger.Debug("Versão requerida: {0}, Versão instalada: {1}", versao, settings.VersaoBancoDeDados);

            bool reinstalarRecursos = false;
            var resourceService = GetService<ResourcesService>();

            // The target directory must exist before the database file can be extracted into it.
            var pasta = Path.GetDirectoryName(AndroidDatabase.GlobalDataPath);
            if (!Directory.Exists(pasta))
                Directory.CreateDirectory(pasta);

            if (File.Exists(AndroidDatabase.GlobalDataPath))
            {
                var fileInfo = new FileInfo(AndroidDatabase.GlobalDataPath);
                var length = resourceService.GetResourceSize(@"data\dados.db3");
                if (fileInfo.Length != length)
                    reinstalarRecursos = true;
            }
            else
                reinstalarRecursos = true;


            if (reinstalarRecursos || versao != settings.VersaoBancoDeDados)
            {
                try
                {
                    logger.Debug("Instalando banco de dados novo");
                    resourceService.ExtractResource(@"data\dados.db3", AndroidDatabase.GlobalDataPath);
                    // The version is saved only after a successful extraction, so a failure is
                    // just logged and the check runs again on the next start.
                    settings.VersaoBancoDeDados = versao;
                }
                catch (Exception e)
                {
                    logger.Error(e, "Ocorreu um erro");
                }
            }

            logger.Debug("Finalizado verificação do banco de dados");
        }

        protected override Database InitializeDatabase()
        {
            return new AndroidDatabase();
        }
    }
}
