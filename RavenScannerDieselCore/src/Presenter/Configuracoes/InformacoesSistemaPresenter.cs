/*
 * Backs a system-information screen: app version, scanner firmware version, serial number, and
 * either the valid licences (Liberacoes) or the released blocks (Blocos), all as bindable
 * properties. Show stores where the back command should return, subscribes to scanner-information
 * changes, refreshes the data and displays the view. Each change event re-runs the same refresh on
 * the UI thread. The refresh fills the simple fields at once, then starts an unawaited async
 * routine that pings the device, takes it out of the Osciloscopio or Sistema state if needed, and
 * fills a list only when the device answers Normal. OnVoltar unsubscribes and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF.Configuracoes;

namespace Raven.ScannerDiesel.Core.Presenter.Configuracoes {
    public class InformacoesSistemaPresenter : BaseXFPresenter<IInformacoesSistemaView> {
        private static readonly Logger logger = LogManager.GetLogger(typeof(InformacoesSistemaPresenter).FullName);

        AsyncDelegateCommand _VoltarCommand;
        public AsyncDelegateCommand VoltarCommand {
            get => _VoltarCommand;
            set => ChangeProperty(ref _VoltarCommand, value);
        }

        AsyncDelegateCommand _InstalarAtualizacaoCommand;
        public AsyncDelegateCommand InstalarAtualizacaoCommand {
            get => _InstalarAtualizacaoCommand;
            set => ChangeProperty(ref _InstalarAtualizacaoCommand, value);
        }

        private string _Versao;
        public string Versao {
            get => _Versao;
            set => ChangeProperty(ref _Versao, value);
        }

        private string _VersaoFirmware;
        public string VersaoFirmware {
            get => _VersaoFirmware;
            set => ChangeProperty(ref _VersaoFirmware, value);
        }

        private string _AtualizacaoSistemas;
        public string AtualizacaoSistemas {
            get => _AtualizacaoSistemas;
            set => ChangeProperty(ref _AtualizacaoSistemas, value);
        }

        private bool _ExibirAtualizacaoSistemas;
        public bool ExibirAtualizacaoSistemas {
            get => _ExibirAtualizacaoSistemas;
            set => ChangeProperty(ref _ExibirAtualizacaoSistemas, value);
        }

        private string _Serial;
        public string Serial {
            get => _Serial;
            set => ChangeProperty(ref _Serial, value);
        }

        private bool _ExibirMensagemAtualizacao;
        public bool ExibirMensagemAtualizacao {
            get => _ExibirMensagemAtualizacao;
            set => ChangeProperty(ref _ExibirMensagemAtualizacao, value);
        }

        private bool _ExibirInformacoes;
        public bool ExibirInformacoes {
            get => _ExibirInformacoes;
            set => ChangeProperty(ref _ExibirInformacoes, value);
        }

        private ObservableCollection<DadosLiberacao> _Liberacoes;
        public ObservableCollection<DadosLiberacao> Liberacoes {
            get => _Liberacoes;
            set => ChangeProperty(ref _Liberacoes, value);
        }

        private bool _ExibirLiberacoes;
        public bool ExibirLiberacoes {
            get => _ExibirLiberacoes;
            set => ChangeProperty(ref _ExibirLiberacoes, value);
        }

        private ObservableCollection<Bloco> _Blocos;
        public ObservableCollection<Bloco> Blocos {
            get => _Blocos;
            set => ChangeProperty(ref _Blocos, value);
        }

        private bool _ExibirBlocos;
        public bool ExibirBlocos {
            get => _ExibirBlocos;
            set => ChangeProperty(ref _ExibirBlocos, value);
        }

        /// <summary>
        /// Both collections are created once here and later only cleared and refilled, so views
        /// bound to them keep the same instance.
        /// </summary>
        public InformacoesSistemaPresenter(Aplicativo Aplicativo) : base(Aplicativo) {
            Liberacoes = new ObservableCollection<DadosLiberacao>();
            Blocos = new ObservableCollection<Bloco>();
            VoltarCommand = new AsyncDelegateCommand(OnVoltar);
            InstalarAtualizacaoCommand = new AsyncDelegateCommand(OnInstalarAtualizacao);
        }

        private Task OnInstalarAtualizacao() {
            // When the firmware update screen finishes, its callback calls Show() with the default
            // argument, so after an update the back command returns to the settings menu, not the
            // main menu.
            return Aplicativo.GetPresenter<AtualizacaoFirmwarePresenter>().Show(() => Show());
        }

        /// <summary>
        /// Set on every Show call and read only by OnVoltar to choose the back target.
        /// </summary>
        private bool voltarParaMenu = false;

        public Task Show(bool VoltarParaMenu = false) {
            voltarParaMenu = VoltarParaMenu;
            // Each Show call keeps a single handler subscribed, and OnVoltar removes it.
            Aplicativo.GetService<BluetoothEventsService>().InformacoesScannerChanged -= BluetoothEvents_InformacoesScannerChanged;
            Aplicativo.GetService<BluetoothEventsService>().InformacoesScannerChanged += BluetoothEvents_InformacoesScannerChanged;

            AtualizaInformacoes();
            return ShowView();
        }

        private void BluetoothEvents_InformacoesScannerChanged(object sender, EventArgs e) {
            // Runs the refresh on the UI thread because it sets bound properties and clears and
            // fills ObservableCollections.
            Aplicativo.RunOnUIThread(AtualizaInformacoes);
        }

        private void AtualizaInformacoes() {
            var btService = Aplicativo.GetService<BluetoothService>();
            // The app version is the assembly version of the concrete Aplicativo type, not of the
            // firmware.
            Versao = Aplicativo.GetType().Assembly.GetName().Version.ToString();
            // Outside this branch only ExibirMensagemAtualizacao is reset. The other fields keep
            // their values from the last refresh, and ExibirInformacoes at the end controls
            // whether they are visible.
            if (btService.ModoNormalOuBootloader) {
                // A missing firmware version shows as an empty string instead of null.
                VersaoFirmware = btService.VersaoFirmware?.ToString(Aplicativo.GetService<IStringsService>()) ?? "";
                AtualizacaoSistemas = FirmwareVersion.AtualizacaoSistemas;
                ExibirAtualizacaoSistemas = !FirmwareVersion.HardwareLegado;
                Serial = btService.Serial;
                // Shown when the device is in Bootloader, reports no version, or reports a version
                // other than VersaoRequerida. For example, Normal mode with a version equal to
                // VersaoRequerida gives false, while Bootloader mode gives true whatever the
                // version.
                ExibirMensagemAtualizacao = (btService.ModoOperacao == ModoOperacao.Bootloader || btService.VersaoFirmware == null || btService.VersaoFirmware != FirmwareVersion.VersaoRequerida);
                var settings = Aplicativo.GetService<SettingsService>();
                // Scanner3 lists licences; every other app type lists blocks. The chosen list is
                // hidden and emptied first, so old entries are not shown while the device is being
                // queried.
                if(settings.App == TipoApp.Scanner3) {
                    ExibirLiberacoes = false;
                    Liberacoes.Clear();
                    // Not awaited, so AtualizaInformacoes returns before the device replies. The
                    // list becomes visible later, when the async routine sets its flag.
                    AtualizaStatusLiberacaoAsync();
                } else {
                    ExibirBlocos = false;
                    Blocos.Clear();
                    AtualizarBlocosLiberadosAsync();
                    
                }   
            } else {
                ExibirMensagemAtualizacao = false;
            }
            ExibirInformacoes = (btService.ModoOperacao == ModoOperacao.Normal || btService.ModoOperacao == ModoOperacao.Bootloader);
        }

        /// <summary>
        /// Pings the device and recovers it step by step. An Osciloscopio answer stops the
        /// oscilloscope, and a Sistema answer interrupts the file operation; each recovery pings
        /// again. Because the two checks run in sequence, a device that answers Sistema after the
        /// oscilloscope stops is also handled. Any final answer other than Normal leaves
        /// ExibirBlocos false.
        /// </summary>
        private async void AtualizarBlocosLiberadosAsync() {
            var btService = Aplicativo.GetService<BluetoothService>();
            PingResult pingResult = await btService.Protocolo.PingAsync();
            if (pingResult == PingResult.Osciloscopio) {
                logger.Warn("Aparelho estava em modo osciloscópio");
                await btService.Osciloscopio.Stop();
                pingResult = await btService.Protocolo.PingAsync();
            }

            if (pingResult == PingResult.Sistema) {
                logger.Warn("Aparelho estava em modo Sistema");
                await btService.Protocolo.ArquivoInterromper();
                pingResult = await btService.Protocolo.PingAsync();
            }

            if (pingResult == PingResult.Normal) {

                // The Result object serves as an output holder that VerificarBlocosLiberadosAsync
                // fills.
                Result<IList<Bloco>> blocos = new Result<IList<Bloco>>();
                var result = await btService.Protocolo.VerificarBlocosLiberadosAsync(blocos);
                // Cleared again right before filling, so the list holds only this reply. On any
                // result other than Ok the list stays empty.
                Blocos.Clear();
                if (result == VerificarBlocosLiberadosResult.Ok) {
                    foreach (var bloco in blocos.Value) {
                        Blocos.Add(bloco);
                    }
                }

                // The block list is shown even when it is empty or the query failed, unlike the
                // licence list, which needs at least one entry.
                ExibirBlocos = true;
            }
        }


        /// <summary>
        /// Uses the same ping and recovery sequence as AtualizarBlocosLiberadosAsync, then reads
        /// the licences from settings.
        /// </summary>
        private async void AtualizaStatusLiberacaoAsync() {
            var btService = Aplicativo.GetService<BluetoothService>();
            PingResult pingResult = await btService.Protocolo.PingAsync();
            if (pingResult == PingResult.Osciloscopio) {
                logger.Warn("Aparelho estava em modo osciloscópio");
                await btService.Osciloscopio.Stop();
                pingResult = await btService.Protocolo.PingAsync();
            }

            if (pingResult == PingResult.Sistema) {
                logger.Warn("Aparelho estava em modo Sistema");
                await btService.Protocolo.ArquivoInterromper();
                pingResult = await btService.Protocolo.PingAsync();
            }

            if (pingResult == PingResult.Normal) {
                // The query result is not used directly. The routine then reads
                // SettingsService.SistemasLiberados, which this call is expected to have updated.
                await btService.VerificarStatusLiberacaoAsync();

                var liberacoes = Aplicativo.GetService<SettingsService>().SistemasLiberados;
                Liberacoes.Clear();
                // Skips the Osciloscopio entry and any entry whose Valido is false. For example,
                // entries Osciloscopio (valid), A (valid) and B (invalid) leave only A in the
                // list.
                foreach (var item in liberacoes.Where(l => l.Key != SistemaLiberacao.Osciloscopio && l.Value.Valido).Select(l => l.Value)) {
                    Liberacoes.Add(item);
                }
                ExibirLiberacoes = Liberacoes.Count > 0;
            }
        }

        /// <summary>
        /// Removing the handler stops change events from refreshing a screen that is no longer
        /// shown. The target depends on the flag stored by the most recent Show call.
        /// </summary>
        private Task OnVoltar() {
            Aplicativo.GetService<BluetoothEventsService>().InformacoesScannerChanged -= BluetoothEvents_InformacoesScannerChanged;
            if (voltarParaMenu) {
                return Aplicativo.GetPresenter<MenuPrincipalPresenter>().Show();
            } else {
                return Aplicativo.GetPresenter<MenuConfiguracoesPresenter>().Show();
            }
        }
    }
}
