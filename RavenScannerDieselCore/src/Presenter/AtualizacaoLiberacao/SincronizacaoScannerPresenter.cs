/*
 * Runs the scanner synchronization screen. When the user confirms, it checks whether a firmware
 * update is required, runs an RTCSinc session against the cloud, and then downloads release codes
 * that are written to the scanner over Bluetooth. The handler for Bluetooth mode changes is
 * attached in Show and detached in Fechar. It keeps podeSincronizar current, which gates the
 * confirm command. Each run creates a CancellationTokenSource that Fechar cancels, and msgErro
 * carries the server's failure text from the release step back to the command handler.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Presenter.AtualizacaoLiberacao
{
	public class SincronizacaoScannerPresenter : BaseXFPresenter<ISincronizacaoScannerView>
	{
		private AsyncDelegateCommand _VoltarCommand;
		private AsyncDelegateCommand _EfetuarSincronizacaoCommand;
		/// <summary>
		/// Set only after the firmware check passes, cleared when a run fails, and reset by Show.
		/// </summary>
		private bool _EfetuandoSincronizacao;

		public AsyncDelegateCommand VoltarCommand
		{
			get { return _VoltarCommand; }
			set { this.ChangeProperty(ref _VoltarCommand, value); }
		}

		public AsyncDelegateCommand EfetuarSincronizacaoCommand
		{
			get { return _EfetuarSincronizacaoCommand; }
			set { this.ChangeProperty(ref _EfetuarSincronizacaoCommand, value); }
		}

		public bool EfetuandoSincronizacao
		{
			get { return _EfetuandoSincronizacao; }
			set { this.ChangeProperty(ref _EfetuandoSincronizacao, value); }
		}

		public SincronizacaoScannerPresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			this.VoltarCommand = new AsyncDelegateCommand(OnVoltar);
            // The command can run only while podeSincronizar is true; VerificaPodeSincronizar
            // refreshes that value and raises CanExecuteChanged.
            this.EfetuarSincronizacaoCommand = new AsyncDelegateCommand(OnEfetuarSincronizacao, () => podeSincronizar);
        }

		private async Task OnEfetuarSincronizacao()
        {
            // Each run gets a fresh source; Fechar cancels it, so ExecutarSinc's retry loop exits
            // at its next check.
            cancellationToken = new CancellationTokenSource();
            bool requerAtualizacao = await Aplicativo.GetPresenter<AtualizacaoFirmwarePresenter>().VerificaRequerAtualizacao();
            // When an update is required the run ends here and EfetuandoSincronizacao is left
            // untouched.
            if (requerAtualizacao)
                return;

            EfetuandoSincronizacao = true;
            var strings = Aplicativo.GetService<IStringsService>();

            // The result reflects only the release step; how the sync step ended is not reported.
            var result = await this.EfetuarSincronizacaoLiberacaoAsync();

            if (result)
            {
                await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("sincronizacao_ok"));
                await this.Fechar(IrParaInformacoes: true);
                return;
            }

            // msgErro is non-null only when the web release call itself returned false; after an
            // exception or a scanner-side failure the generic text is shown.
            await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(msgErro ?? strings.GetString("sincronizacao_erro"));
            EfetuandoSincronizacao = false;
        }

		private Task OnVoltar()
		{
			return Fechar();
        }

		public Task Show()
		{
			this.EfetuandoSincronizacao = false;
			// Each Show adds one handler, and Fechar removes one, so the two must stay paired.
			Aplicativo.GetService<BluetoothEventsService>().ModoOperacaoChanged += BluetoothEvents_ModoOperacaoChanged;
            VerificaPodeSincronizar();
			return this.ShowView();
		}

        private void BluetoothEvents_ModoOperacaoChanged(object sender, EventArgs e)
        {
            VerificaPodeSincronizar();
        }

        private void VerificaPodeSincronizar()
        {
            // Synchronizing is allowed only while the scanner is in normal or bootloader mode.
            podeSincronizar = Aplicativo.GetService<BluetoothService>().ModoNormalOuBootloader;
            EfetuarSincronizacaoCommand.RaiseCanExecuteChanged();
        }

        private Task Fechar(bool IrParaInformacoes = false)
		{
            Aplicativo.GetService<BluetoothEventsService>().ModoOperacaoChanged -= BluetoothEvents_ModoOperacaoChanged;
            // Cancelling stops a pending ExecutarSinc loop; nulling it makes the next run start
            // without an inherited source.
            cancellationToken?.Cancel();
            cancellationToken = null;
            if (IrParaInformacoes)
                return Aplicativo.GetPresenter<Configuracoes.InformacoesSistemaPresenter>().Show(VoltarParaMenu: true);

            return Aplicativo.GetPresenter<MenuAtualizacaoLiberacaoPresenter>().Show();

		}

        private bool podeSincronizar;
        private CancellationTokenSource cancellationToken;
        private string msgErro;
        private static readonly Logger logger = LogManager.GetLogger(typeof(SincronizacaoScannerPresenter).FullName);

        /// <summary>
        /// Fetches release codes and a token from the web API, stores settings, quiets the scanner,
        /// and writes the joined codes as a license; returns true only if both the web call and the
        /// scanner write succeed.
        /// </summary>
        private async Task<bool> ExecutarLiberacao()
        {
            var cts = cancellationToken;            

            var bt = Aplicativo.GetService<BluetoothService>();
            var api = Aplicativo.GetService<WebApiService>();

            // Cleared first so a message from an earlier run is not shown again.
            msgErro = null;

            try
            {
                Result<List<CodigoLiberacao>> codigos = new Result<List<CodigoLiberacao>>();
                Result<string> token = new Result<string>();
                Result<bool> chaveJaExiste = new Result<bool>();
                Result<string> msg = new Result<string>();
                Result<string> fca = new Result<string>();
                // The Result objects act as output holders that the API fills.
                bool ok = await api.LiberacaoAsync(codigos, token, chaveJaExiste, msg, fca);
                if (ok)
                {

                    var settings = Aplicativo.GetService<SettingsService>();
                    settings.TokenAcesso = token.ToString();
                    // Auto-auth is permitted only when the feature text contains "autoauth";
                    // otherwise any earlier UsarAutoAuth choice is switched off.
                    settings.PermitirAutoAuth = fca.Value.Contains("autoauth");
                    if (!settings.PermitirAutoAuth)
                        settings.UsarAutoAuth = false;

                    //Interrompe as atividades do sistema
                    switch (await bt.Protocolo.PingAsync())
                    {
                        // The scanner must be idle before the license write: a running system
                        // activity is interrupted and a running oscilloscope is stopped, while
                        // other ping results need nothing.
                        case PingResult.Sistema:
                            await bt.Protocolo.ArquivoInterromper();
                            break;

                        //Para o osciloscopio
                        case PingResult.Osciloscopio:
                            await bt.Osciloscopio.Stop();
                            break;
                    }


                    // Envia o código ao scanner.
                    String codigo = codigos.Value.Aggregate("", (string c, CodigoLiberacao n) => c + n.CodigoFormatado);
                    // Codes are joined in list order, so formatted codes "A1" and "B2" become
                    // "A1B2". Only the four listed errors clear ok; any other result counts as
                    // success.
                    switch (await bt.Protocolo.LicencaUpdate(codigo))
                    {
                        case LicencaUpdateResult.ErroBT:
                        case LicencaUpdateResult.ErroSistemaConectado:
                        case LicencaUpdateResult.ErroSincronizacao:
                        case LicencaUpdateResult.ErroSenhaInvalida:
                            ok = false;
                            break;
                    }
                    // Se a chave for adicionada com sucesso, sincroniza com o app.
                    if (ok)
                    {
                        // Refreshes the app's view of the scanner's license state and marks the
                        // downloaded code as consumed.
                        await bt.VerificarStatusLiberacaoAsync();

                        Aplicativo.GetService<SettingsService>().CodigoDisponivel = false;
                    }

                    return ok;
                }
                else
                    msgErro = msg.Value;

                return false;
            }
            catch (Exception ex)
            {
                // The exception is logged and reported as a plain failure, leaving msgErro null.
                logger.Warn(ex, "Ocorreu um erro ao verificar a liberação");
                return false;
            }

        }

        private async Task ExecutarSinc()
        {
            // A run started from another screen (the client portal's temporary release) has no
            // token of its own: it gets one that is never cancelled.
            var cts = cancellationToken ?? new CancellationTokenSource();

            var bt = Aplicativo.GetService<BluetoothService>();
            var api = Aplicativo.GetService<WebApiService>();

            Result<uint> sessao = new Result<uint>();

            // Retries until a terminal case returns or Fechar cancels the run.
            while (!cts.IsCancellationRequested)
            {
                // sessao is filled by the scanner and then passed to the cloud call.
                switch (await bt.Protocolo.RTCSincStart(sessao))
                {
                    case RTCSincStartResult.Ok:
                        try
                        {
                            //Chama os serviços da nuvem
                            var resultBRAROTIA = await api.SyncAsync((uint)sessao);

                            // Envia o resultado obtido da nuvem ao scanner.
                            await bt.Protocolo.RTCSincUpdate(resultBRAROTIA);
                        }
                        catch (Exception ex)
                        {
                            logger.Warn(ex, "Ocorreu um erro ao sincronizar o scanner");
                            // Errors from the cloud call or the update are logged only; the caller
                            // still proceeds to the release step.
                            return;
                        }
                        return;

                    case RTCSincStartResult.ErroBT:
                        return;

                    // The scanner reports another connected system: the link is dropped and the
                    // session start is retried.
                    case RTCSincStartResult.ErroSistemaConectado:
                        await bt.Protocolo.DesconectarAsync();
                        break;

                    //erro sessão aberta rotina de retry
                    case RTCSincStartResult.ErroSessaoAberta:
                     
                        // An open session is retried every 10 seconds; the delay itself ignores
                        // cancellation, so a close takes effect only after it ends.
                        await Task.Delay(10000);

                        break;

                }
            }
        }

        /// <summary>
        /// Public so other screens can run the same sequence: the sync always runs first, and the
        /// release step runs regardless of how the sync ended.
        /// </summary>
        public async Task<bool> EfetuarSincronizacaoLiberacaoAsync()
        {
            await ExecutarSinc();
            var result = await ExecutarLiberacao();

            return result;
        }
    }
}
