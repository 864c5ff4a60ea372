/*
 * Runs a scanner firmware update over Bluetooth behind a view. When the view appears, progress is
 * reset and an async run starts that pings the device until it reports bootloader mode, leaving
 * oscilloscope or system activity and requesting bootloader mode along the way. It then maps the
 * bootloader number to one of three firmware images, splits the image into blocks, and sends them
 * as the device asks through FWUpdate replies, updating Progresso and Mensagem. The cancelar flag
 * set by the cancel command is polled only before the upload begins. Ending paths call Fechar,
 * directly or after a message, to restore the status bar and run the stored callback or open the
 * main menu.
 */
using NLog;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class AtualizacaoFirmwarePresenter: BaseXFPresenter<IAtualizacaoFirmwareView>
    {
        static readonly Logger logger = LogManager.GetLogger(typeof(AtualizacaoFirmwarePresenter).FullName);

        /// <summary>
        /// The three firmware families. V1 and V2 are sent in 0x210-byte blocks and V3 in 4096-byte
        /// blocks; IniciarAtualizacao maps bootloader numbers onto them.
        /// </summary>
        enum VersaoFirmware { V1, V2, V3 }

        /// <summary>
        /// OnCancelar sets this and View_Appearing clears it. It is read in the ping loop and in
        /// the bootloader retry loop, but not after the upload starts, when the cancel command is
        /// disabled.
        /// </summary>
        private bool cancelar;
        /// <summary>
        /// Time of the last command or block sent. AtualizaScanner compares it with now to switch
        /// to the "installing" message after 7 seconds without sending.
        /// </summary>
        private DateTime lastSend;
        /// <summary>
        /// Stored by Show(Func) or the non-legacy branch of VerificaRequerAtualizacao and run by
        /// Fechar instead of opening the main menu; it is never cleared, so a later Show() keeps
        /// using it.
        /// </summary>
        private Func<Task> callbackAfterUpdate;

        /// <summary>
        /// Read only in DebugMode, in place of the embedded image. AtualizaScanner disposes it and
        /// sets it to null after its upload attempt, so it serves one attempt.
        /// </summary>
        public Stream FirmwareOverride { get; set; }

        #region Propriedades

        AsyncDelegateCommand _CancelarCommand;
        public AsyncDelegateCommand CancelarCommand
        {
            get { return _CancelarCommand; }
            set { ChangeProperty(ref _CancelarCommand, value); }
        }

        string _Mensagem;
        public string Mensagem
        {
            get { return _Mensagem; }
            set { ChangeProperty(ref _Mensagem, value); }
        }

        int _Progresso;
        public int Progresso
        {
            get { return _Progresso; }
            set { ChangeProperty(ref _Progresso, value); }
        }

        int _ProgressoMax;
        public int ProgressoMax
        {
            get { return _ProgressoMax; }
            set { ChangeProperty(ref _ProgressoMax, value); }
        }

        bool _ProgressoIndeterminado;
        public bool ProgressoIndeterminado
        {
            get { return _ProgressoIndeterminado; }
            set { ChangeProperty(ref _ProgressoIndeterminado, value); }
        }

        bool _HabilitarCancelar;
        /// <summary>
        /// Private and set without ChangeProperty; its setter only refreshes CancelarCommand, so
        /// the cancel button's enabled state follows this value through the command's predicate.
        /// </summary>
        bool HabilitarCancelar
        {
            get { return _HabilitarCancelar; }
            set
            {
                _HabilitarCancelar = value;
                CancelarCommand?.RaiseCanExecuteChanged();
            }
        }

        #endregion


        /// <summary>
        /// Every time the view appears, View_Appearing starts a new update run.
        /// </summary>
        public AtualizacaoFirmwarePresenter(Aplicativo Aplicativo) 
            : base(Aplicativo)
        {
            View.Appearing += View_Appearing;

            CancelarCommand = new AsyncDelegateCommand(OnCancelar, () => HabilitarCancelar);
        }

        private Task OnCancelar()
        {
            cancelar = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The state is reset before IniciarAtualizacao starts because its loop reads cancelar at
        /// once, and the cancel button must be enabled while the device is still being prepared.
        /// </summary>
        private void View_Appearing(object sender, EventArgs e)
        {
            var strings = Aplicativo.GetService<IStringsService>();

            Mensagem = strings.GetString("atualizacaoFirmware_atualizando");
            Progresso = 0;
            ProgressoMax = 100;
            cancelar = false;
            HabilitarCancelar = true;

            // Desativar barra de status para evitar mudanças de tela enquanto faz a atualização
            Aplicativo.MainView.ExibirBarraDeStatus = false;

            // Iniciar atualização
            IniciarAtualizacao();
        }

        public Task Show(Func<Task> CallbackAfterUpdate)
        {
            // The callback is kept in a field rather than passed along, because the run is started
            // later by the Appearing event.
            callbackAfterUpdate = CallbackAfterUpdate;
            return ShowView();
        }

        public Task Show()
        {

            return ShowView();
        }

        /// <summary>
        /// Started from View_Appearing without being awaited. ModoAtualizacao stays on for the
        /// whole run, and the outer finally turns it off on every exit, including exceptions.
        /// </summary>
        private async void IniciarAtualizacao()
        {
            var bt = Aplicativo.GetService<BluetoothService>();
            bt.ModoAtualizacao = true;
            try
            {
                // Verificar se está em modo bootloader
                PingResult ping;

                // Each pass checks for cancel, waits while disconnected, then pings. Oscilloscope
                // mode is stopped, and system mode is interrupted; the follow-up ping must then be
                // Normal. Normal requests bootloader mode and loops to ping again after
                // reconnecting, and Bootloader exits the loop. For example, in system mode:
                // ArquivoInterromper, ping returns Normal, and the same pass goes on into the
                // Normal block.
                while (true)
                {
                    if (cancelar)
                    {
                        // Fechar's task is not awaited here, so the method returns while
                        // navigation proceeds.
                        Fechar();
                        return;
                    }

                    // Polls every 100 ms while disconnected, which also covers the reconnection
                    // after bootloader mode was requested.
                    if (bt.ModoOperacao == ModoOperacao.Desconectado)
                    {
                        await Task.Delay(100);
                        continue;
                    }
                    logger.Info("Verificando modo Bootloader");
                    ping = await bt.Protocolo.PingAsync();
                    // A Bluetooth error on the ping ends the run with the generic error message.
                    if (ping == PingResult.ErroBT)
                    {
                        logger.Warn("Não foi possível verificar o modo bootloader. Ocorreu um erro com o bluetooth");
                        await MostrarMensagemEFechar("atualizacaoFirmware_erroAtualizar");
                        return;
                    }
                    // Se estiver em modo osciloscopio, sair do modo
                    if (ping == PingResult.Osciloscopio)
                    {
                        await bt.Osciloscopio.Stop();
                        ping = await bt.Protocolo.PingAsync();
                        if (ping != PingResult.Normal)
                        {
                            logger.Warn("Erro ao sair do modo osciloscópio");
                            await MostrarMensagemEFechar("atualizacaoFirmware_erroAtualizar");
                            return;
                        }
                    }
                    // Se estiver em modo sistema interromper o sistema
                    if (ping == PingResult.Sistema)
                    {
                        await bt.Protocolo.ArquivoInterromper();
                        ping = await bt.Protocolo.PingAsync();
                        if (ping != PingResult.Normal)
                        {
                            logger.Warn("Erro ao interromper o sistema");
                            await MostrarMensagemEFechar("atualizacaoFirmware_erroAtualizar");
                            return;
                        }
                    }

                    // Se estiver no modo normal, iniciar modo bootloader e reconectar
                    if (ping == PingResult.Normal)
                    {
                        // Outside DebugMode, waits 10 seconds before requesting bootloader mode;
                        // the cancel button is still enabled during this time.
                        if (!Aplicativo.DebugMode)
                        {
                            logger.Info("Esperando 10 segundos antes de iniciar modo bootloader para poder cancelar");
                            await Task.Delay(10000);
                        }
                        logger.Info("Iniciando modo bootloader");
                        try
                        {
                            // Set during the bootloader request; the finally restores it on every
                            // way out of the block, including continue and return.
                            bt.NaoConectar = true;
                            var erro = await IniciaModoBootloader();
                            // True means IniciaModoBootloader already ended the flow with a
                            // message or a close. False means the wait is done, so the loop pings
                            // again.
                            if (erro)
                                return; // Fim da atualização
                            continue;
                        }
                        finally
                        {
                            bt.NaoConectar = false;
                        }
                    }
                    // Se estiver em modo bootloader, continuar a execução
                    if (ping == PingResult.Bootloader)
                    {
                        break;
                    }
                }

                // The bootloader number selects the family: 1 to 3 give V1, 4 gives V2, 5 to 7
                // give V3, and any other value aborts with the generic error.
                var firmwareVersion = new Result<FirmwareVersion>();
                await bt.Protocolo.VersaoScannerAsync(firmwareVersion);

                VersaoFirmware versao;

                switch (firmwareVersion.Value.Bootloader)
                {
                    case 1:
                    case 2:
                    case 3:
                        versao = VersaoFirmware.V1;
                        break;
                    case 4:
                        versao = VersaoFirmware.V2;
                        break;
                    case 5:
                    case 6:
                    case 7:
                        versao = VersaoFirmware.V3;
                        break;
                    default:
                        logger.Warn("Versão do bootloader desconhecida");
                        await MostrarMensagemEFechar("atualizacaoFirmware_erroAtualizar");
                        return;
                }


                try
                {
                    // NaoConectar is set again for the whole upload and restored in finally, even
                    // if AtualizaScanner throws.
                    bt.NaoConectar = true;
                    await AtualizaScanner(versao);
                }
                finally
                {
                    bt.NaoConectar = false;
                }
            }
            finally
            {
                bt.ModoAtualizacao = false;
            }
        }

        /// <summary>
        /// Returns true when the update flow is over (cancelled or an error shown) and false when
        /// bootloader mode was started and the 10-second reconnect wait has elapsed.
        /// </summary>
        private async Task<bool> IniciaModoBootloader()
        {
            var bt = Aplicativo.GetService<BluetoothService>();

            IniciaModoBootloaderResult resultado;
            // While the device answers that the system is busy, it disconnects and retries at
            // once, checking cancelar before each retry.
            while ((resultado = await bt.Protocolo.IniciaModoBootloaderAsync()) == IniciaModoBootloaderResult.ErroSistemaConectado)
            {
                if (cancelar)
                {
                    Fechar();
                    return true;
                }
                logger.Info("Não foi possível iniciar o modo bootloader, o Kernel está ocupado. Fechando a conexão.");
                await bt.Protocolo.DesconectarAsync();
            }
            // Erro ao iniciar o modo bootloader, dispositivo foi desconectado
            if (resultado == IniciaModoBootloaderResult.Desconectou)
            {
                logger.Warn("Não foi possível iniciar o modo Bootloader. O aparelho foi desconectado.");
                await MostrarMensagemEFechar("atualizacaoFirmware_desconectado");
                return true;
            }
            // Erro ao iniciar modo bootloader
            if (resultado == IniciaModoBootloaderResult.ErroBt)
            {
                logger.Warn("Não foi possível iniciar o modo bootloader. Ocorreu um erro com o bluetooth");
                await MostrarMensagemEFechar("atualizacaoFirmware_erroAtualizar");
                return true;
            }

            logger.Info("Modo bootloader iniciado, aguardando 10 segundos para reconectar");
            await Task.Delay(10000);
            return false;
        }

        private async Task AtualizaScanner(VersaoFirmware Versao)
        {
            var bt = Aplicativo.GetService<BluetoothService>();
            var strings = Aplicativo.GetService<IStringsService>();

            // From here on cancel is disabled and cancelar is no longer read, so the upload cannot
            // be interrupted from the view.
            HabilitarCancelar = false;

            BinaryReader br;

            logger.Info("Abrindo arquivo do Firmware");
            // The override stream is used only in DebugMode and only when set; otherwise the
            // embedded image for the family is extracted.
            if (Aplicativo.DebugMode)
            {
                if (FirmwareOverride != null)
                {
                    br = new BinaryReader(FirmwareOverride);
                }
                else
                {
                    var fs = await ExtrairFirmwareAsync(Versao);
                    br = new BinaryReader(fs);
                }
            }
            else
            {
                var fs = await ExtrairFirmwareAsync(Versao);
                br = new BinaryReader(fs);
            }

            // The total length is sent as uppercase hex padded to 8 digits, e.g. 70000 bytes gives
            // "11170" and then "00011170". Longer values are not truncated.
            var fileSize = br.BaseStream.Length.ToString("X");
            if (fileSize.Length < 8)
                fileSize = new string('0', 8 - fileSize.Length) + fileSize;

            int tamBlocos;
            switch (Versao)
            {
                case VersaoFirmware.V1:
                case VersaoFirmware.V2:
                    tamBlocos = 0x210;
                    break;
                case VersaoFirmware.V3:
                    tamBlocos = 4096;
                    break;
                default:
                    logger.Error("Versão de firmware desconhecida");
                    return;
            }

            logger.Info("Iniciando buffers com o firmware");
            var buffers = new List<Byte[]>();
            
            // Rounded up so a partial last block is kept. For 70000 bytes with 4096-byte blocks
            // this gives 18 blocks, the last holding 368 bytes; with 0x210 (528) it gives 133
            // blocks, the last holding 304 bytes.
            int numBlocos = (int)Math.Ceiling((float)br.BaseStream.Length / (float)tamBlocos);
            for (int i = 0; i < numBlocos; i++)
            {
                int tam = tamBlocos;
                // Only the last block is shortened, to the bytes that remain.
                if (br.BaseStream.Position + tam > br.BaseStream.Length)
                    tam = (int)(br.BaseStream.Length - br.BaseStream.Position);

                var buffer = br.ReadBytes(tam);
                buffers.Add(buffer);
            }
            // Progress is counted in bytes, matching EnviaDados, which adds each block's length to
            // Progresso.
            ProgressoMax = (int)br.BaseStream.Length;

            // Closing the reader also closes the stream it wraps; the whole image is already in
            // buffers.
            br.Close();

            object syncUpdate = new object();
            string retorno = null;

            // Keeps only the latest FWUpdate reply under the lock. The loop below reads it and
            // clears it, so a reply that arrives before the previous one is read replaces it.
            BluetoothService.BluetoothCommandDelegate handler = (c, sender, d) => 
            {
                lock (syncUpdate)
                {
                    retorno = d;
                }
            };
            try
            {
                // The handler is registered before the size is sent so that the device's first
                // request is caught.
                bt.AddHandler(ComandosBluetooth.FWUpdate, handler);
                bt.EnviarComando(ComandosBluetooth.FWUpdate, fileSize);
                lastSend = DateProvider.Now;

                bool finalizado = false;
                bool erro = false;
                bool erroCorrompido = false;
                int blocoAtual = 0;
                bool mensagemInstalando = false;
                // Polls about every 10 ms until a final reply arrives or the device disconnects. A
                // disconnect leaves finalizado false, and that is reported as an error.
                while (!finalizado && bt.ModoOperacao != ModoOperacao.Desconectado)
                {
                    // After 7 seconds with nothing sent, the view shows the installing message
                    // with indeterminate progress; it switches back once sending resumes.
                    bool atrasado = (DateProvider.Now - lastSend).TotalSeconds >= 7;
                    if (atrasado && !mensagemInstalando)
                    {
                        mensagemInstalando = true;
                        Mensagem = strings.GetString("atualizacaoFirmware_instalando");
                        ProgressoIndeterminado = true;
                    }
                    else if (!atrasado && mensagemInstalando)
                    {
                        mensagemInstalando = false;
                        Mensagem = strings.GetString("atualizacaoFirmware_atualizando");
                        ProgressoIndeterminado = false;
                    }

                    // A lock statement cannot contain await, so Monitor is used instead. The lock
                    // is held while EnviaDados awaits, so the reply handler waits until the
                    // requested blocks are sent.
                    Monitor.Enter(syncUpdate);
                    try
                    {
                        // WBL and W10BL request 1 or 10 blocks with 100 ms between them, and the
                        // 4K variants use 1 ms. OK ends the upload successfully. Erro_02 and
                        // Erro_04 mean a corrupted file, and Erro_01, Erro_03 and Erro_05 are
                        // generic errors. A null or unknown reply does nothing.
                        switch (retorno)
                        {
                            case "WBL":
                                logger.Debug("Enviando 1 bloco da atualização");
                                blocoAtual = await EnviaDados(bt, buffers, blocoAtual, 1, 100);
                                break;
                            case "W10BL":
                                logger.Debug("Enviando 10 blocos da atualização");
                                blocoAtual = await EnviaDados(bt, buffers, blocoAtual, 10, 100);
                                break;
                            case "WBL4K":
                                logger.Debug("Enviando 1 bloco de 4K da atualização");
                                blocoAtual = await EnviaDados(bt, buffers, blocoAtual, 1, 1);
                                break;
                            case "W10BL4K":
                                logger.Debug("Enviando 10 blocos de 4K da atualização");
                                blocoAtual = await EnviaDados(bt, buffers, blocoAtual, 10, 1);
                                break;
                            case "OK":
                                finalizado = true;
                                break;
                            case "Erro_02": // Arquivo corrompido
                            case "Erro_04": // Arquivo corrompido
                                erroCorrompido = true;
                                erro = true;
                                finalizado = true;
                                break;
                            case "Erro_01":
                            case "Erro_03":
                            case "Erro_05":
                                erro = true;
                                finalizado = true;
                                break;
                        }
                        // Cleared so that each reply is acted on only once.
                        retorno = null;
                    }
                    finally
                    {
                        Monitor.Exit(syncUpdate);
                    }
                    // por algum motivo o await dentro do lock gera uma deadlock
                    await Task.Delay(10);
                }

                // Erro ao atualizar
                if (!finalizado || erro)
                {
                    // Reached after a disconnect or an error reply. Only the corrupted-file codes
                    // get their own message.
                    await MostrarMensagemEFechar(erroCorrompido ? "atualizacaoFirmware_erroCorrompido" : "atualizacaoFirmware_erroAtualizar");
                    return;
                }

                // Desconectar para reiniciar o scanner
                bt.Desconectar();

                // The success dialog and Fechar run after the disconnect; the following 10-second
                // delay keeps the method from completing while the scanner restarts.
                await MostrarMensagemEFechar("atualizacaoFirmware_sucesso");

                // esperar o scanner atualizar e reconectar
                await Task.Delay(10000);
            }
            finally
            {
                // Runs on every exit: it unregisters the handler and disposes and clears the
                // override, so the next attempt falls back to the embedded image.
                bt.RemoveHandler(ComandosBluetooth.FWUpdate, handler);
                FirmwareOverride?.Dispose();
                FirmwareOverride = null;
            }
        }

        /// <summary>
        /// Opens the embedded resource for the family on a worker thread, copies it into a
        /// MemoryStream rewound to position 0, and disposes the resource stream. The caller can
        /// then read Length and Position while splitting the image.
        /// </summary>
        private async Task<Stream> ExtrairFirmwareAsync(VersaoFirmware Versao)
        {
            var resources = Aplicativo.GetService<ResourcesService>();
            var settings = Aplicativo.GetService<SettingsService>();
            var serial = settings.SerialScanner;

            Stream ret = null;
            await Task.Run(() => {
                switch (Versao)
                {
                    case VersaoFirmware.V1:
                        logger.Info("Usando arquivo Firmware_V1.fir");
                        ret = resources.GetResourceStream("Data\\Firmware_V1.fir");
                        break;
                    case VersaoFirmware.V2:
                        logger.Info("Usando arquivo Firmware_V2.fir");
                        ret = resources.GetResourceStream("Data\\Firmware_V2.fir");
                        break;
                    case VersaoFirmware.V3:
                        logger.Info("Usando arquivo Firmware_V3.fir");
                        ret = resources.GetResourceStream("Data\\Firmware_V3.fir");
                        break;
                }
                var ms = new MemoryStream();
                ret.CopyTo(ms);
                ms.Seek(0, SeekOrigin.Begin);
                ret.Dispose();
                ret = ms;
            });
            return ret;
        }

        /// <summary>
        /// Sends numBlocos blocks starting at blocoAtual. For each block it adds the length to
        /// Progresso, stamps lastSend and waits Delay ms, then returns the index of the next unsent
        /// block. For example, blocoAtual 20 with 10 blocks returns 30.
        /// </summary>
        private async Task<int> EnviaDados(BluetoothService bt, List<byte[]> buffers, int blocoAtual, int numBlocos, int Delay)
        {
            for (int i = 0; i < numBlocos; i++)
            {
                Progresso += buffers[blocoAtual].Length;
                bt.EnviarComandoUpdate(buffers[blocoAtual++]);
                lastSend = DateProvider.Now;
                await Task.Delay(Delay);
            }
            return blocoAtual;
        }

        /// <summary>
        /// Waits for the user to dismiss the OK dialog before closing.
        /// </summary>
        private async Task MostrarMensagemEFechar(String Identificador)
        {
            var strings = Aplicativo.GetService<IStringsService>();
            await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString(Identificador));
            await Fechar();
        }

        /// <summary>
        /// The status bar, hidden when the view appeared, is shown again before navigating away.
        /// </summary>
        private async Task Fechar()
        {
            // Reativar barra de status
            Aplicativo.MainView.ExibirBarraDeStatus = true;
            if (callbackAfterUpdate != null)
                await callbackAfterUpdate();
            else
                await Aplicativo.GetPresenter<MenuPrincipalPresenter>().Show();
        }

        /// <summary>
        /// Returns whether an update is required, whatever the user answers. In DebugMode it always
        /// returns false. When the user answers Sim, it shows the view and awaits Show.
        /// </summary>
        public async Task<bool> VerificaRequerAtualizacao(Func<Task> CallbackAfterUpdate = null)
        {
            if (Aplicativo.DebugMode)
                return false;

            bool ret;
            // On non-legacy hardware the device state can override RequerAtualizacao; legacy
            // hardware relies on that flag alone and does not store the callback.
            if (!FirmwareVersion.HardwareLegado)
            {
                callbackAfterUpdate = CallbackAfterUpdate;
                var bt = Aplicativo.GetService<BluetoothService>();

                ret = bt.RequerAtualizacao;
                // A disconnected device returns false, even when RequerAtualizacao is set.
                if (bt.ModoOperacao == ModoOperacao.Desconectado)
                    return false;
                // Waits in 100 ms steps while the mode is still being determined. Bootloader mode
                // then forces an update, and so does Normal mode with a version other than
                // VersaoRequerida.
                while (bt.ModoOperacao == ModoOperacao.Verificando)
                {
                    await Task.Delay(100);
                }
                if (bt.ModoOperacao == ModoOperacao.Bootloader)
                    ret = true;
                else if (bt.ModoOperacao == ModoOperacao.Normal)
                {
                    if (bt.VersaoFirmware != FirmwareVersion.VersaoRequerida)
                        ret = true;
                }


                if (ret)
                {
                    var strings = Aplicativo.GetService<IStringsService>();

                    var resultado = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("atualizacaoFirmware_atualizacaoNecessaria"));
                    if (resultado == RespostaDialogoConfirmacao.Sim)
                        await Show();
                }
                return ret;
            }
            else
            {
                var bt = Aplicativo.GetService<BluetoothService>();

                // On legacy hardware the decision rests on RequerAtualizacao alone, and a
                // connected device is not required.
                ret = bt.RequerAtualizacao;
                if (ret)
                {
                    var strings = Aplicativo.GetService<IStringsService>();

                    var resultado = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("atualizacaoFirmware_atualizacaoNecessaria"));
                    if (resultado == RespostaDialogoConfirmacao.Sim)
                        await Show();
                }
                return ret;
            }
        }
    }
}
