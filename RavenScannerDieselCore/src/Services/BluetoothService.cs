/*
 * Links the scanner's text and binary Bluetooth protocol to the rest of the app. The constructor
 * builds maps between ComandosBluetooth values and their wire names from each value's
 * ComandoBTAttribute. Outgoing commands go through the EnviarComando overloads to the transport
 * that subclasses supply. Every reply comes back through OnComandoRecebido, which turns the name
 * back into a ComandosBluetooth, refreshes the time the ping loop watches, decodes connect and
 * URCLt arguments, and calls the handlers registered for that command. When a subclass reports a
 * connection change, RaiseConnectionChaged probes the scanner with VerificaScanner, then starts a
 * ping loop that keeps the link alive or drops it.
 */
using NLog;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Java.Nio;

namespace Raven.ScannerDiesel.Core.Services
{
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    public abstract class BluetoothService : IService
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(BluetoothService).FullName);

        public delegate void BluetoothBinaryCommandDelegate(ComandosBluetooth Comando, string ComandoStr, string Argumentos, ByteBuffer Dados);
        public delegate void BluetoothCommandDelegate(ComandosBluetooth Comando, string ComandoStr, string Argumentos);

        private readonly Aplicativo aplicativo;
        /// <summary>
        /// Filled once in the constructor from the ComandoBTAttribute of each ComandosBluetooth
        /// value; the string map also holds every alternative name, so several wire names can lead
        /// to one command.
        /// </summary>
        private readonly Dictionary<ComandosBluetooth, string> comandosEnumToString = new Dictionary<ComandosBluetooth, string>();
        private readonly Dictionary<string, ComandosBluetooth> comandosStringToEnum = new Dictionary<string, ComandosBluetooth>();
        private readonly Dictionary<ComandosBluetooth, bool> tratarComandoDesconhecido = new Dictionary<ComandosBluetooth, bool>();
        /// <summary>
        /// Keyed by command; each list holds BluetoothCommandDelegate and
        /// BluetoothBinaryCommandDelegate entries mixed, told apart by type when a command is
        /// dispatched.
        /// </summary>
        private readonly Dictionary<ComandosBluetooth, List<Delegate>> handlers = new Dictionary<ComandosBluetooth, List<Delegate>>();

        /// <summary>
        /// Static, so every BluetoothService instance shares this one lock for its handler lists.
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// Filled from the decrypted connect reply and XORed into later URCLt arguments while
        /// useCurrentValue is true.
        /// </summary>
        private int currentValue;
        private bool useCurrentValue;

        public bool ModoAtualizacao { get; set; }
        public bool ModoOsciloscopio { get; set; }
        public bool SistemaConectado { get; set; }
        public int CRCSistemaAtual { get; set; }

        private static byte[] values = new byte[128];

        /// <summary>
        /// Hands out the shared array itself rather than a copy, so anything written into it
        /// changes the key material that OnComandoRecebido copies from its first 32 bytes.
        /// </summary>
        public static byte[] Values => values;

        public ModoOperacao ModoOperacao
        {
            get { return modoOperacao; }
            // Raises RaiseModoOperacaoChanged only on a real change, so setting the same mode
            // twice sends no event.
            private set
            {
                if (modoOperacao != value)
                {
                    logger.Debug("Modo de Operação: {0}", value);
                    modoOperacao = value;
                    Aplicativo.Instance.GetService<BluetoothEventsService>().RaiseModoOperacaoChanged(this);
                }
            }
        }

        public bool ModoNormalOuBootloader => modoOperacao == ModoOperacao.Normal || modoOperacao == ModoOperacao.Bootloader;
        public ProtocoloScanner Protocolo { get; }
        public ProtocoloOsciloscopio Osciloscopio { get; }

        public bool RequerAtualizacao { get; private set; }
        public FirmwareVersion VersaoFirmware { get; private set; }
        public string Serial { get; private set; }

        protected BluetoothService(Aplicativo Aplicativo)
        {
            aplicativo = Aplicativo;
            Protocolo = new ProtocoloScanner(Aplicativo, this);
            // Binary oscilloscope frames that ProtocoloOsciloscopio assembles are fed into
            // OnComandoRecebido, so they reach handlers by the same path as text replies.
            Osciloscopio = new ProtocoloOsciloscopio(this, (comando, args, dados) => OnComandoRecebido(comando, args, dados));

            var tipoComandos = typeof(ComandosBluetooth);

            foreach (ComandosBluetooth comando in Enum.GetValues(tipoComandos))
            {
                MemberInfo[] memberInfos = tipoComandos.GetMember(comando.ToString());
                // Each enum value must carry ComandoBTAttribute, or the [0] index throws; a name
                // or alternative that repeats another also throws from Dictionary.Add, so the
                // constructor fails on either case.
                ComandoBTAttribute atributo = (ComandoBTAttribute)memberInfos[0].GetCustomAttributes(typeof(ComandoBTAttribute), false)[0];

                comandosEnumToString.Add(comando, atributo.Nome);
                comandosStringToEnum.Add(atributo.Nome, comando);
                tratarComandoDesconhecido.Add(comando, atributo.TrataComandoInexistente);

                if (atributo.Alternativas != null)
                {
                    foreach (string alternativa in atributo.Alternativas)
                        comandosStringToEnum.Add(alternativa, comando);
                }
            }

            // An unsolicited URC counts as a disconnect only when its argument is "Desconectou";
            // OnDesconectar checks this.
            AddHandler(ComandosBluetooth.Desconectar, OnDesconectar);
            AddHandler(ComandosBluetooth.URC, OnDesconectar);

            AddHandler(ComandosBluetooth.RTCAtual, OnRtcAtual);
        }

        private void OnDesconectar(ComandosBluetooth Comando, string ComandoStr, string Argumentos)
        {
            if (Comando == ComandosBluetooth.Desconectar || Argumentos == "Desconectou")
            {
                SistemaConectado = false;
            }
        }

        public abstract void Start(string BtAddress);
        public abstract Task StopAsync();
        public abstract void Desconectar();
        public abstract bool Running { get; }

        protected abstract void EnviarComando(string Comando);
        protected abstract void EnviarComando(string Comando, string Dados);
        protected abstract void EnviarComando(string Comando, byte[] Dados);

        public abstract Task<bool> CheckEnabled();
        public abstract Task<ListarScannersResult> ListarScannersAsync(Result<IList<IScanner>> Scanners);
        public abstract void CancelarListarScanners();
        public abstract Task<ParearScannerResult> ParearAsync(IScanner Scanner);
        public abstract bool NaoConectar { get; set; }
        public abstract bool BluetoothConectado { get; }

        /// <summary>
        /// async void: the caller does not wait. On connect the mode stays Verificando while
        /// VerificaScanner runs, and the ping loop starts only after that check ends, so its pings
        /// do not overlap the check's own exchanges.
        /// </summary>
        protected async void RaiseConnectionChaged()
        {
            if (BluetoothConectado)
            {
                ModoOperacao = ModoOperacao.Verificando;
                await VerificaScanner();

                // Cancelling the old token before making a new one stops any loop from a previous
                // connection, so one PingLoop polls per connection; in debug mode none is started.
                CancellationTokenSource cts = pingCts;
                cts?.Cancel();
                cts = pingCts = new CancellationTokenSource();
                if (!aplicativo.DebugMode)
                    PingLoop(cts);
            }
            else
            {
                RequerAtualizacao = false;
                VersaoFirmware = null;
                Serial = null;
                SistemaConectado = false;


                // Cancelling ends the running PingLoop at its next pass; the state cleared above
                // makes a later reconnect probe the scanner again from scratch.
                CancellationTokenSource cts = pingCts;
                cts?.Cancel();
                pingCts = null;

                ModoOperacao = ModoOperacao.Desconectado;
            }

            aplicativo.GetService<BluetoothEventsService>().RaiseConnectonChanged(this);
        }

        private CancellationTokenSource pingCts;
        private DateTime lastCommReceived;
        private ModoOperacao modoOperacao;

        /// <summary>
        /// Polls every 100 ms until the given token is cancelled. Any recognized command that
        /// reaches OnComandoRecebido moves lastCommReceived forward, which is what keeps this loop
        /// from pinging or disconnecting. Firmware update and oscilloscope modes are left alone.
        /// </summary>
        private async void PingLoop(CancellationTokenSource cts)
        {
            lastCommReceived = DateProvider.Now;

            while (!cts.IsCancellationRequested)
            {
                await Task.Delay(100);

                if (!ModoAtualizacao && !ModoOsciloscopio)
                {
                    //Enviar um PING caso passe 2 segundos sem receber nenhuma mensagem
                    if (DateProvider.Now > lastCommReceived.AddSeconds(2))
                    {
                        PingResult res = await Protocolo.PingAsync();

                        if (res == PingResult.Normal || res == PingResult.Bootloader || res == PingResult.Sistema || res == PingResult.Osciloscopio)
                        {
                            logger.Debug("Ping OK");
                        }
                        else
                        {
                            logger.Debug("Ping Timeout");
                        }
                    }

                    //Desconectar se passar 10 segundos sem receber nenhuma mensagem
                    if (DateProvider.Now > lastCommReceived.AddSeconds(10))
                    {
                        // Until the token is cancelled, every 100 ms pass after the 10-second mark
                        // calls Desconectar again.
                        logger.Debug("Ping Timeout, desconectando");
                        Desconectar();
                    }
                }
            }
        }

        public void EnviarComandoUpdate(byte[] Dados)
        {
            logger.Debug("Enviando dados da atualizacão do firmware");
            EnviarComando("BL", Dados);
        }

        private ComandosBluetooth ultimoComando;

        /// <summary>
        /// The command's wire name is used as a format string, so FormatArgs fill its {0}-style
        /// holes before sending.
        /// </summary>
        public void EnviarComandoFormat(ComandosBluetooth Comando, params object[] FormatArgs)
        {
            if (logger.IsDebugEnabled)
                logger.Debug("Enviando comando '{0}'", string.Format(comandosEnumToString[Comando], FormatArgs));
            // Only commands whose attribute sets TrataComandoInexistente are remembered, so that
            // an unrecognized reply can be turned into an error for them by
            // OnComandoInvalidoRecebido.
            if (tratarComandoDesconhecido[Comando])
                ultimoComando = Comando;
            EnviarComando(string.Format(comandosEnumToString[Comando], FormatArgs));
        }

        public void EnviarComandoParametroFormat(ComandosBluetooth Comando, string Parametro, params object[] FormatArgs)
        {
            if (logger.IsDebugEnabled)
                logger.Debug("Enviando comando '{0}={1}'", string.Format(comandosEnumToString[Comando], FormatArgs), Parametro);
            if (tratarComandoDesconhecido[Comando])
                ultimoComando = Comando;
            EnviarComando(string.Format(comandosEnumToString[Comando], FormatArgs), Parametro);
        }

        public void EnviarComando(ComandosBluetooth Comando)
        {
            if (logger.IsDebugEnabled)
                logger.Debug("Enviando comando '{0}'", comandosEnumToString[Comando]);
            if (tratarComandoDesconhecido[Comando])
                ultimoComando = Comando;
            EnviarComando(comandosEnumToString[Comando]);
        }

        public void EnviarComando(ComandosBluetooth Comando, string Parametro)
        {
            if (logger.IsDebugEnabled)
                logger.Debug("Enviando comando '{0}={1}'", comandosEnumToString[Comando], Parametro);
            if (tratarComandoDesconhecido[Comando])
                ultimoComando = Comando;
            EnviarComando(comandosEnumToString[Comando], Parametro);
        }

        /// <summary>
        /// Settles the scanner's mode through a series of pings, then in normal mode reads version,
        /// serial and licence data. A mode left as Timeout or any value other than Normal,
        /// Bootloader or debug Sistema matches no branch below: ModoOperacao stays Verificando, yet
        /// RaiseInformacoesScannerChanged is still raised.
        /// </summary>
        private async Task VerificaScanner()
        {
            logger.Trace("Iniciando VerificaScanner");

            logger.Debug("Verificando se está no modo bootloader");
            PingResult modo = await Protocolo.PingAsync();

            if (modo == PingResult.Timeout || modo == PingResult.Osciloscopio)
            {
                //Tenta Parar o osciloscopio, caso esteja no modo osciloscopio, e o ping der timeout
                var settings = aplicativo.GetService<SettingsService>();
                if (settings.App == TipoApp.Scanner3)
                {
                    // Only the Scanner3 app tries to stop the oscilloscope. Only when Stop does
                    // not return Ok is the scanner pinged again; after an Ok stop, modo keeps its
                    // earlier value.
                    OscStopResult r = await Osciloscopio.Stop();
                    if (r != OscStopResult.Ok)
                        modo = await Protocolo.PingAsync();
                }
            }

            //Tenta abortar o download de arquivo caso a placa esteja no modo sistema
            if (!aplicativo.DebugMode && modo == PingResult.Sistema)
            {
                // Outside debug mode a scanner in system mode is made to abort its file transfer,
                // then pinged again to learn the mode it falls back to.
                await Protocolo.ArquivoInterromper();
                modo = await Protocolo.PingAsync();
            }

            // && binds before ||, so this reads: Normal in any mode, or Sistema in debug mode
            // only.
            if (modo == PingResult.Sistema && aplicativo.DebugMode || modo == PingResult.Normal)
            {
                logger.Debug("Scanner está no modo normal");

                logger.Debug("Verificando versão do firmware");
                var versao = new Result<FirmwareVersion>();
                if (await Protocolo.VersaoScannerAsync(versao) == VersaoScannerResult.Ok)
                {
                    VersaoFirmware = versao.Value;
                    if (aplicativo.DebugMode)
                    {
                        RequerAtualizacao = false;
                        FirmwareVersion.HardwareLegado = false;
                        Dados.ModoLegado = false;
                    }
                    else
                    {
                        // Worked case: a reply parsed to bootloader 4 gives HardwareLegado true,
                        // and Dados.ModoLegado follows it.
                        FirmwareVersion.HardwareLegado = versao.Value.Bootloader < 5;
                        Dados.ModoLegado = FirmwareVersion.HardwareLegado;
                        logger.Debug("Hardware Legado: {0}", FirmwareVersion.HardwareLegado);

                        // FirmwareVersion equality compares only major, minor and revision, so a
                        // scanner reporting 3.2.0 with another hardware, board or bootloader field
                        // still needs no update.
                        RequerAtualizacao = versao.Value != FirmwareVersion.VersaoRequerida;
                    }
                }

                logger.Debug("Verificando serial do scanner");
                var serial = new Result<string>();
                var tensao = new Result<string>();
                if (await Protocolo.ScannerIDAsync(serial, tensao) == ScannerIDResult.Ok)
                {
                    Serial = serial.Value;
                }



                var settings = aplicativo.GetService<SettingsService>();
                // Outside debug mode Otto reads the released blocks; other apps read the licence
                // status only when no update is required. Debug mode always reads the licence
                // status.
                if (!aplicativo.DebugMode)
                {
                    if (settings.App == TipoApp.Otto)
                    {
                        logger.Debug("Verificando blocos liberados");
                        await VerificarBlocosLiberadosAsync();
                    }
                    else
                    {
                        logger.Debug("Verificando Status da Liberação");
                        if (!RequerAtualizacao)
                        {
                            await VerificarStatusLiberacaoAsync();
                        }
                        else
                        {
                            logger.Debug("Versão não suportada para verificação de liberação");
                        }
                    }
                }
                else
                {
                    await VerificarStatusLiberacaoAsync();
                }



                // Reached only in normal mode, so a scanner in bootloader mode does not update
                // UltimoUso.
                settings.UltimoUso = DateProvider.Now;

                ModoOperacao = ModoOperacao.Normal;
            }
            else if (modo == PingResult.Bootloader)
            {
                logger.Debug("Scanner está no modo bootloader");
                RequerAtualizacao = true;
                ModoOperacao = ModoOperacao.Bootloader;
            }

            aplicativo.GetService<BluetoothEventsService>()
                      .RaiseInformacoesScannerChanged(this);

            logger.Trace("VerificaScanner finalizado");
        }

        /// <summary>
        /// The settings change only when the reply is Ok; any other result is returned and the
        /// previous BlocosLiberados stay.
        /// </summary>
        public async Task<VerificarBlocosLiberadosResult> VerificarBlocosLiberadosAsync()
        {
            var blocos = new Result<IList<Bloco>>();
            VerificarBlocosLiberadosResult r;
            if ((r = await Protocolo.VerificarBlocosLiberadosAsync(blocos)) == VerificarBlocosLiberadosResult.Ok)
            {
                var settings = aplicativo.GetService<SettingsService>();

                // ToDictionary throws if two blocks share a Numero.
                var bloqueios = blocos.Value.ToDictionary(bloco => bloco.Numero, bloco => bloco.Liberado);

                settings.BlocosLiberados = bloqueios;
                settings.VerificacaoDeBlocos = DateProvider.Now;
            }

            return r;
        }

        /// <summary>
        /// Queries the four systems one after another. Each reply that is Ok goes into the map
        /// under the Sistema it reports, so two replies naming the same system would make Add
        /// throw.
        /// </summary>
        public async Task VerificarStatusLiberacaoAsync()
        {
            var otto = new Result<DadosLiberacao>();
            var ottoRes = await Protocolo.LicencaDataCheck((int)SistemaLiberacao.Otto, otto);

            var dieselLeve = new Result<DadosLiberacao>();
            var dieselLeveRes = await Protocolo.LicencaDataCheck((int)SistemaLiberacao.DieselLeve, dieselLeve);

            var dieselPesado = new Result<DadosLiberacao>();
            var dieselPesadoRes = await Protocolo.LicencaDataCheck((int)SistemaLiberacao.DieselPesado, dieselPesado);

            var osciloscopio = new Result<DadosLiberacao>();
            var osciloscopioRes = await Protocolo.LicencaDataCheck((int)SistemaLiberacao.Osciloscopio, osciloscopio);

            var datas = new Dictionary<SistemaLiberacao, DadosLiberacao>();

            if (ottoRes == LicencaDataCheckResult.Ok)
                datas.Add(otto.Value.Sistema, otto.Value);

            if (dieselLeveRes == LicencaDataCheckResult.Ok)
                datas.Add(dieselLeve.Value.Sistema, dieselLeve.Value);

            if (dieselPesadoRes == LicencaDataCheckResult.Ok)
                datas.Add(dieselPesado.Value.Sistema, dieselPesado.Value);

            var settings = aplicativo.GetService<SettingsService>();

            // The oscilloscope result is not put in SistemasLiberados; it only feeds
            // OsciloscopioLiberado below, which simulator mode leaves as it was.
            settings.SistemasLiberados = datas;

            if (!aplicativo.ModoSimulador)
            {
                settings.OsciloscopioLiberado = osciloscopioRes == LicencaDataCheckResult.Ok && osciloscopio.Value.DataBloqueio.Day == 10;
            }
        }

        /// <summary>
        /// Answers for the remembered command with "Erro_I": OnComandoRecebido then matches it and
        /// clears ultimoComando, so a pending command gets this fabricated error once.
        /// </summary>
        protected void OnComandoInvalidoRecebido(string Comando)
        {
            if (ultimoComando != ComandosBluetooth.Invalido)
                OnComandoRecebido(comandosEnumToString[ultimoComando], "Erro_I", null);
        }

        /// <summary>
        /// An unknown name goes to OnComandoInvalidoRecebido and does not refresh lastCommReceived,
        /// so the ping loop does not count it as traffic.
        /// </summary>
        protected void OnComandoRecebido(string Comando, string Args, ByteBuffer Dados)
        {
            if (!comandosStringToEnum.ContainsKey(Comando))
            {
                OnComandoInvalidoRecebido(Comando);
                return;
            }

            var comando = comandosStringToEnum[Comando];

            lastCommReceived = DateProvider.Now;

            // A real reply to the remembered command means there is no longer a pending command to
            // fail.
            if (ultimoComando == comando)
                ultimoComando = ComandosBluetooth.Invalido;

            if (comando != ComandosBluetooth.OscBinC && comando != ComandosBluetooth.OscBinP && comando != ComandosBluetooth.OscBinU && comando != ComandosBluetooth.URCLt)
                logger.Debug("Comando recebido: '{0}' argumentos: '{1}'", Comando, Args);

            // A connect reply with three '_' fields carries a 32-hex-digit block at its end; it is
            // removed from Args together with the one character before it, so handlers see only
            // the leading part.
            if ((comando == ComandosBluetooth.Conectar || comando == ComandosBluetooth.PromiscuoConectar) && !Args.StartsWith("Erro_"))
            {
                var CmdArgs = Args.Split('_');
                if (CmdArgs.Length == 3)
                {
                    var cnServl = Args.Substring(Args.Length - 32);
                    Args = Args.Substring(0, Args.Length - 33);

                    // Every even index starts a two-digit hex pair, so 32 characters give the 16
                    // bytes of one cipher block.
                    var cypherData = Enumerable.Range(0, cnServl.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(cnServl.Substring(x, 2), 16)).ToArray();
                    // Take().ToArray() copies, so the bytes written below change only this key,
                    // never the shared Values.
                    var aesValues = Values.Take(32).ToArray();

                    // Serial, set by VerificaScanner from the ScannerID reply, is parsed as a
                    // decimal integer; its middle and low bytes go into key bytes 10 and 26.
                    var number = int.Parse(Serial);

                    // Key bytes 3 to 6 hold CRCSistemaAtual, high byte first.
                    aesValues[3] = (byte)(CRCSistemaAtual >> 24 & 0xFF);
                    aesValues[4] = (byte)(CRCSistemaAtual >> 16 & 0xFF);
                    aesValues[5] = (byte)(CRCSistemaAtual >> 8 & 0xFF);
                    aesValues[6] = (byte)(CRCSistemaAtual & 0xFF);

                    aesValues[10] = (byte)((number & 0x00FF00) >> 8);
                    aesValues[26] = (byte)(number & 0x0000FF);

                    var decryptedData = new byte[16];

                    using (var aes = new AesManaged())
                    {
                        aes.Mode = CipherMode.CBC;
                        aes.BlockSize = 128;
                        aes.KeySize = 256;
                        aes.Key = aesValues;
                        aes.Padding = PaddingMode.None;

                        using (var transform = aes.CreateDecryptor())
                        {
                            var i = transform.TransformBlock(cypherData, 0, 16, decryptedData, 0);
                        }

                        // currentValue changes only when the first and last decrypted bytes match
                        // the expected values; it is then built from bytes 3, 5, 7 and 9, high
                        // byte first.
                        if (decryptedData[0] == 51 && decryptedData[15] == 137)
                            currentValue = decryptedData[3] << 24 | decryptedData[5] << 16 | decryptedData[7] << 8 | decryptedData[9];
                    }

                    useCurrentValue = true;
                }
                else
                    useCurrentValue = false;
            }
            else if (comando == ComandosBluetooth.URCLt && useCurrentValue)
            {
                // ^ binds looser than &, so this is the first 4 hex digits XOR the low 16 bits of
                // currentValue. Example: "0012" with currentValue 0x00010003 gives a = 0x0011.
                var a = Convert.ToInt32(Args.Substring(0, 4), 16) ^ currentValue & 0xFFFF;
                // Continuing the example: a + currentValue = 0x00010014, so next digits "0000000A"
                // give b = 0x0001001E. Characters past the first 12 are dropped when Args is
                // rebuilt.
                var b = Convert.ToInt32(Args.Substring(4, 8), 16) ^ (int)(a + currentValue & 0xFFFFFFFF);

                Args = a.ToHexString(4) + b.ToHexString(8);
            }

            // Handlers run while the lock is held; Monitor locks are reentrant, so a handler that
            // adds or removes handlers on the same thread does not block.
            lock (lockObj)
            {
                if (handlers.TryGetValue(comando, out var handList))
                {
                    // The loop reads by index and rereads Count, so a handler added during
                    // dispatch is called in the same pass. An exception from one handler is logged
                    // and the rest still run.
                    for (int i = 0; i < handList.Count; i++)
                    {
                        try
                        {
                            var handler = handList[i];
                            if (handler is BluetoothBinaryCommandDelegate h1)
                                h1.Invoke(comando, Comando, Args, Dados);
                            else
                                ((BluetoothCommandDelegate)handler).Invoke(comando, Comando, Args);
                        }
                        catch (Exception ex)
                        {
                            logger.Warn(ex, "Ocorreu um erro ao executar os handlers");
                        }
                    }
                }
            }
        }

        private void AddHandlerInternal(ComandosBluetooth Comando, Delegate Handler)
        {
            lock (lockObj)
            {
                if (!handlers.TryGetValue(Comando, out var lstHandler))
                {
                    lstHandler = new List<Delegate>();
                    handlers.Add(Comando, lstHandler);
                }

                lstHandler.Add(Handler);
            }
        }

        public void AddHandler(ComandosBluetooth Comando, BluetoothBinaryCommandDelegate Handler)
        {
            AddHandlerInternal(Comando, Handler);
        }

        public void AddHandler(ComandosBluetooth Comando, BluetoothCommandDelegate Handler)
        {
            AddHandlerInternal(Comando, Handler);
        }

        /// <summary>
        /// Delegates compare by target and method, so a new delegate made from the same method on
        /// the same object removes the one added earlier; a missing command or delegate only logs a
        /// warning.
        /// </summary>
        private void RemoveHandlerInternal(ComandosBluetooth Comando, Delegate Handler)
        {
            lock (lockObj)
            {
                if (handlers.TryGetValue(Comando, out var lstHandler))
                {
                    if (logger.IsWarnEnabled && !lstHandler.Contains(Handler))
                        logger.Warn("Handler não encontrado para o comando {0}", Comando);

                    lstHandler.Remove(Handler);
                    return;
                }

                logger.Warn("Handler não encontrado para o comando {0}", Comando);
            }
        }

        public void RemoveHandler(ComandosBluetooth Comando, BluetoothBinaryCommandDelegate Handler)
        {
            RemoveHandlerInternal(Comando, Handler);
        }

        public void RemoveHandler(ComandosBluetooth Comando, BluetoothCommandDelegate Handler)
        {
            RemoveHandlerInternal(Comando, Handler);
        }

        /// <summary>
        /// async void, so dispatch does not wait for this reply: the time is sent after the handler
        /// loop returns, and SincroniaSugerida is set only when the scanner answers with that
        /// result.
        /// </summary>
        private async void OnRtcAtual(ComandosBluetooth Comando, string ComandoStr, string Argumentos)
        {
            if (Argumentos == "Request")
            {

                var res = await Protocolo.RTCAtual(DateProvider.Now);
                if (res == RTCAtualResult.SincroniaSugerida)
                {
                    aplicativo.SincroniaSugerida = true;
                }
            }
        }
    }
}
