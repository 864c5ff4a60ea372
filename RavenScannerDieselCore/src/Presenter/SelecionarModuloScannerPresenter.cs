/*
 * Searches for scanner modules over Bluetooth, lists them sorted by serial, pairs the one the user
 * picks and saves its serial and address. Each time the view appears, the list is cleared and
 * ListarScannersAsync starts a search loop that calls itself again while continuarBusca is true.
 * PararBuscaAsync clears that flag, cancels the listing and waits on procurandoScanners until the
 * current pass ends, so the search is stopped before pairing or closing. FecharAsync then chooses
 * the next screen from the saved serial and from primeiroAcesso, which is recorded when the view
 * appears, and restarts the Bluetooth service with the saved address.
 */
using System;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.Presenter.Configuracoes;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class SelecionarModuloScannerPresenter : BaseXFPresenter<ISelecionarModuloScannerView>
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger(typeof(SelecionarModuloScannerPresenter).FullName);

        private ObservableCollection<IScanner> _Scanners;
        public ObservableCollection<IScanner> Scanners
        {
            get { return _Scanners; }
            set { ChangeProperty(ref _Scanners, value); }
        }

        private IScanner _ScannerSelecionado;
        public IScanner ScannerSelecionado
        {
            get { return _ScannerSelecionado; }
            set
            {
                ChangeProperty(ref _ScannerSelecionado, value);
                // Called without a null check, so this setter depends on the constructor creating
                // ContinuarCommand first.
                ContinuarCommand.RaiseCanExecuteChanged();
            }
        }

        private AsyncDelegateCommand _ContinuarCommand;
        public AsyncDelegateCommand ContinuarCommand
        {
            get { return _ContinuarCommand; }
            set { ChangeProperty(ref _ContinuarCommand, value); }
        }

        private AsyncDelegateCommand _CancelarCommand;

        public AsyncDelegateCommand CancelarCommand
        {
            get { return _CancelarCommand; }
            set { ChangeProperty(ref _CancelarCommand, value); }
        }

        /// <summary>
        /// True when no scanner serial was saved at the moment the view appeared; it is kept
        /// because pairing overwrites the saved serial before FecharAsync reads it.
        /// </summary>
        private bool primeiroAcesso;
        /// <summary>
        /// Keeps the search loop going; cleared to end it after the current pass.
        /// </summary>
        private bool continuarBusca;
        /// <summary>
        /// True while a listing pass is in progress; PararBuscaAsync polls it.
        /// </summary>
        private bool procurandoScanners;

        public SelecionarModuloScannerPresenter(Aplicativo Aplicativo)
            : base(Aplicativo)
        {
            View.Appearing += View_Appearing;

            ContinuarCommand = new AsyncDelegateCommand(OnContinuar, () => { return ScannerSelecionado != null; });
            CancelarCommand = new AsyncDelegateCommand(OnCancelar);

            Scanners = new ObservableCollection<IScanner>();
        }

        public Task Show()
        {
            Aplicativo.MainView.ExibirBarraDeStatus = false;
            return ShowView();
        }

        void View_Appearing(object sender, EventArgs e)
        {
            primeiroAcesso = Aplicativo.GetService<SettingsService>().SerialScanner == 0;
            Scanners.Clear();
            ScannerSelecionado = null;
            continuarBusca = true;
            // Fire-and-forget: the method is async void, so Appearing returns at once while the
            // search loop runs.
            ListarScannersAsync();
        }

        private async Task OnContinuar()
        {
            var scanner = ScannerSelecionado;
            var strings = Aplicativo.GetService<IStringsService>();
            await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("selecionarModuloScanner_msgParear"));
            var aguarde = Aplicativo.GetPresenter<DialogoAguardePresenter>();
            await aguarde.Show();
            // The search is stopped before pairing, so no listing pass runs alongside the pairing
            // attempt.
            await PararBuscaAsync();
            var service = Aplicativo.GetService<BluetoothService>();
            var resultado = await service.ParearAsync(scanner);
            await aguarde.Close();
            await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString(resultado == ParearScannerResult.Ok ? "selecionarModuloScanner_msgOk" : "selecionarModuloScanner_msgErro"));
            if (resultado == ParearScannerResult.Ok)
            {
                var settings = Aplicativo.GetService<SettingsService>();
                settings.SerialScanner = scanner.Serial;
                settings.BluetoothAddress = scanner.Address;
                await FecharAsync();
            }
            else
            {
                // Restarts the listing after a failed pairing. continuarBusca is still false from
                // PararBuscaAsync, so this starts a single pass.
                ListarScannersAsync();
            }
        }

        private Task OnCancelar()
        {
            return FecharAsync();
        }

        private async void ListarScannersAsync()
        {
            Aplicativo.ResetTrace();
            Aplicativo.Trace();

            logger.Trace("ListarScannersAsync");
            procurandoScanners = true;
            var bt = Aplicativo.GetService<BluetoothService>();
            // The Bluetooth service is stopped before each listing pass.
            await bt.StopAsync();
            var retScanners = new Result<IList<IScanner>>();
            var ret = await bt.ListarScannersAsync(retScanners);
            Aplicativo.Trace();
            if (ret == ListarScannersResult.Ok)
            {
                var scanner3 = Aplicativo.GetService<SettingsService>().App == TipoApp.Scanner3;
                Aplicativo.Trace();
                foreach (var scanner in retScanners.Value)
                {
                    // Outside debug mode, serial 10000 is the cut-off: the Scanner3 app lists only
                    // serials of 10000 and above, and the other app only serials below 10000.
                    if (!Aplicativo.DebugMode)
                    {
                        if (scanner3)
                        {
                            if (scanner?.Serial < 10000) continue; // Para Scanner3, pular serials antigos.
                        }
                        if (!scanner3)
                        {
                            if (scanner?.Serial >= 10000) continue; // Para Scanner2, pular serials novos.
                        }
                    }
                    Aplicativo.Trace($"{scanner?.Serial},{scanner?.Address}");
                    // Duplicates are detected by Bluetooth address, ignoring case, so repeated
                    // passes do not add the same module twice.
                    if (!Scanners.Where(s => s.Address.ToLower() == scanner.Address.ToLower()).Any())
                    {
                        Aplicativo.Trace();
                        logger.Debug("Thread: {0}", System.Threading.Thread.CurrentThread.ManagedThreadId);
                        // The insert index is the number of listed scanners with a lower serial,
                        // which keeps the list in ascending order; for example, with serials 5, 12
                        // and 20 listed, a new 15 gets index 2 and lands between 12 and 20.
                        var idx = Scanners.Where(s => s.Serial < scanner.Serial).Count();
                        Scanners.Insert(idx, scanner);
                        if (ScannerSelecionado == null)
                        {
                            // Only the first insert selects automatically, and it selects the
                            // lowest serial listed at that moment; later inserts leave the user's
                            // choice as it is.
                            ScannerSelecionado = Scanners[0];
                        }
                    }
                }
            }
            else if (ret == ListarScannersResult.LocalizacaoDesativada)
            {
                Aplicativo.Trace();
                var strings = Aplicativo.GetService<IStringsService>();
                var resposta = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>()
                    .ShowYesNo(strings.GetString("selecionarModuloScanner_erroLocalizacao")) == RespostaDialogoConfirmacao.Sim;
                Aplicativo.Trace();
                // With location turned off, the search always ends and the screen closes;
                // answering yes also opens the system location settings.
                continuarBusca = false;
                FecharAsync();
                if (resposta)
                {
                    var aplicativoAndroid = (Scanner3.Droid.AplicativoAndroid)Aplicativo.Instance;
                    aplicativoAndroid.MainActivity.StartActivity(new Android.Content.Intent("android.settings.LOCATION_SOURCE_SETTINGS"));
                }
            }
            else
            {
                Aplicativo.Trace();
                var strings = Aplicativo.GetService<IStringsService>();
                var resposta = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>()
                    .ShowYesNo(strings.GetString("selecionarModuloScanner_erroPermissao"));
                // For other failures, only a no ends the search; a yes leaves continuarBusca set,
                // so the next pass retries.
                if (resposta == RespostaDialogoConfirmacao.Nao)
                {
                    Aplicativo.Trace();
                    continuarBusca = false;
                    FecharAsync();
                }
            }
            Aplicativo.Trace();
            // Must be cleared before the loop decision so a waiting PararBuscaAsync can return.
            procurandoScanners = false;
            Aplicativo.ResetTrace();
            if (continuarBusca)
            {
                // Each pass starts the next one here, one after another, until something clears
                // continuarBusca.
                ListarScannersAsync();
            }
        }

        private async Task FecharAsync()
        {
            logger.Trace("FecharAsync");
            var aguarde = Aplicativo.GetPresenter<DialogoAguardePresenter>();
            await aguarde.Show();
            await PararBuscaAsync();
            await aguarde.Close();
            var settings = Aplicativo.GetService<SettingsService>();
            // A serial of zero means no scanner is configured, so the user goes back to first
            // access; otherwise the target is the main menu if this was the first setup, or the
            // scanner module screen if not.
            if (settings.SerialScanner == 0)
            {
                Aplicativo.GetPresenter<PrimeiroAcessoPresenter>().Show();
            }
            else
            {
                if (primeiroAcesso)
                {
                    Aplicativo.GetPresenter<MenuPrincipalPresenter>().Show();
                }
                else
                {
                    Aplicativo.GetPresenter<ModuloScannerPresenter>().Show();
                }
                Aplicativo.MainView.ExibirBarraDeStatus = true;
                var bt = Aplicativo.GetService<BluetoothService>();
                // Restarts the Bluetooth connection to the saved scanner, which
                // ListarScannersAsync stopped.
                bt.Start(settings.BluetoothAddress);
            }
        }

        private async Task PararBuscaAsync()
        {
            logger.Trace("PararBuscaAsync");
            var bt = Aplicativo.GetService<BluetoothService>();
            continuarBusca = false;
            bt.CancelarListarScanners();
            // Polls every 100 ms until the current listing pass clears the flag; if no pass is
            // running, it returns at once.
            while (procurandoScanners)
            {
                await Task.Delay(100);
            }
        }
    }
}
