/*
 * Drives the engine compression-test screen of a Bluetooth oscilloscope. It listens for the
 * device's notifications, turns their '~'-separated hex fields and binary sample pages into
 * channel data, and passes copies of that data to OsciloscopioUtil. The verdict that comes back
 * either asks the device to change a scale or run an auto-set, reports a clamp error, resets the
 * display, or finishes by computing per-cylinder results. A status notification with a non-zero
 * size must arrive before its pages, because it stores the expected byte count and argument string
 * that the last page needs. Commands and result processing share one async guard, so only one runs
 * at a time.
 */
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Services;
using Java.Nio;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Raven.ScannerDiesel.Core.Services.BluetoothService;

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio
{
    /// <summary>
    /// Works as the view model for IOscTesteCompressaoView: every public property raises change
    /// notification through ChangeProperty, so assigning it refreshes the bound screen.
    /// </summary>
    public class OscTesteCompressaoPresenter : BaseXFPresenter<IOscTesteCompressaoView>
    {
        /// <summary>
        /// The single key passed to AsyncLock and AsyncRelease by every command and by
        /// ProcessaTesteCompressao. An action that finds it taken returns at once and does nothing.
        /// </summary>
        private const string guardKey = "guard";
        /// <summary>
        /// Size of one screen of one channel in the binary page block: 800 samples × 2 bytes = 1600
        /// bytes.
        /// </summary>
        private const int BytesPorCanal = 800 * sizeof(short); //800 valores * 2 bytes por valor

        #region Propriedades

        private BluetoothService btService;

        /// <summary>
        /// Bound to the view's buttons and created in the constructor; each wraps one of the On*
        /// handlers below.
        /// </summary>
        public AsyncDelegateCommand SairCommand { get => _SairCommand; set => ChangeProperty(ref _SairCommand, value); }

        public AsyncDelegateCommand ReiniciarCommand { get => _ReiniciarCommand; set => ChangeProperty(ref _ReiniciarCommand, value); }

        public AsyncDelegateCommand EditarTesteCommand { get => _EditarTesteCommand; set => ChangeProperty(ref _EditarTesteCommand, value); }

        public AsyncDelegateCommand RecalcularCilindrosCommand { get => _RecalcularCilindrosCommand; set => ChangeProperty(ref _RecalcularCilindrosCommand, value); }

        public AsyncDelegateCommand AjudaCommand { get => _AjudaCommand; set => ChangeProperty(ref _AjudaCommand, value); }

        /// <summary>
        /// Per-cylinder chart data that ProcessoFinalizado produces. It is set to null on restart
        /// and while a capture is still processing.
        /// </summary>
        public int[] GraficoValoresCanal { get => _GraficoValoresCanal; set => ChangeProperty(ref _GraficoValoresCanal, value); }
        public int[] GraficoValoresAux { get => _GraficoValoresAux; set => ChangeProperty(ref _GraficoValoresAux, value); }

        public int Canal1EscalaTensao { get => _Canal1EscalaTensao; set => ChangeProperty(ref _Canal1EscalaTensao, value); }
        /// <summary>
        /// Per-cylinder results. It is null after a restart, an empty array while processing, and
        /// filled once ProcessoFinalizado runs.
        /// </summary>
        public float[] ValoresCilindro { get => _ValoresCilindro; set => ChangeProperty(ref _ValoresCilindro, value); }
        public string DadosRotacoes { get => _DadosRotacoes; set => ChangeProperty(ref _DadosRotacoes, value); }
        public string DadosTensaoBateria { get => _DadosTensaoBateria; set => ChangeProperty(ref _DadosTensaoBateria, value); }
        public string DadosCorrenteStarter { get => _DadosCorrenteStarter; set => ChangeProperty(ref _DadosCorrenteStarter, value); }
        public string DadosInformacoes { get => _DadosInformacoes; set => ChangeProperty(ref _DadosInformacoes, value); }
        /// <summary>
        /// Colour code for the guidance text: 1 goes with the normal guidance messages and 3 with
        /// the inverted-clamp message.
        /// </summary>
        public int DadosInformacoesCor { get => _DadosInformacoesCor; set => ChangeProperty(ref _DadosInformacoesCor, value); }
        public string DadosCilindro { get => _DadosCilindro; set => ChangeProperty(ref _DadosCilindro, value); }
        public string DadosModo { get => _DadosModo; set => ChangeProperty(ref _DadosModo, value); }
        /// <summary>
        /// Copied from SettingsService; mode 1 shows the "Tensão" label and blanks the
        /// starter-current text, and any other value is treated as current mode.
        /// </summary>
        public int TesteCompressaoModo { get => _TesteCompressaoModo; set => ChangeProperty(ref _TesteCompressaoModo, value); }
        public int EscalaCorrente { get => _EscalaCorrente; set => ChangeProperty(ref _EscalaCorrente, value); }
        public bool ExibirReiniciar { get => _ExibirReiniciar; set => ChangeProperty(ref _ExibirReiniciar, value); }
        public bool EditarTeste { get => _EditarTeste; set => ChangeProperty(ref _EditarTeste, value); }
        /// <summary>
        /// Cylinder indices from the calculation; stored just before auto-set 4 and later passed to
        /// ProcessaCilindros.
        /// </summary>
        public int[] IndicesCilindro { get => _IndicesCilindro; set => ChangeProperty(ref _IndicesCilindro, value); }

        public DadosOsciloscopio DadosOsciloscopio { get => _DadosOsciloscopio; set => ChangeProperty(ref _DadosOsciloscopio, value); }
        public DadosCanal DadosCanal1 { get => _DadosCanal1; set => ChangeProperty(ref _DadosCanal1, value); }
        public DadosCanal DadosCanal2 { get => _DadosCanal2; set => ChangeProperty(ref _DadosCanal2, value); }
        public DadosCanal DadosCanal3 { get => _DadosCanal3; set => ChangeProperty(ref _DadosCanal3, value); }
        public DadosTempo DadosTempo { get => _DadosTempo; set => ChangeProperty(ref _DadosTempo, value); }

        #endregion

        #region Atributos Osciloscopio

        /// <summary>
        /// Packed per-channel volts/div codes: bits 0–3 for channel 1, 4–7 for channel 2, 8–11 for
        /// channel 3. A nibble of 0 means the channel is off.
        /// </summary>
        private short escalaTensao;
        /// <summary>
        /// Write cursor for live samples from OscBinC, in the range 0–799. It wraps back to 0 in
        /// CarregaValores and is reset when a full page block is loaded.
        /// </summary>
        private int posicaoRun;

        /// <summary>
        /// Indices into atenuacoes. They are not assigned in this class, so each stays 0 and
        /// selects a factor of 1.
        /// </summary>
        private int atenuacaoCanal1;
        private int atenuacaoCanal2;
        private int atenuacaoCanal3;

        #endregion

        #region Atributos de Controle

        /// <summary>
        /// Stops handlers from being registered twice when the view appears again, and stops them
        /// being removed twice.
        /// </summary>
        private bool handlersSet;

        #endregion

        #region Atributos Teste de Compressao

        /// <summary>
        /// The status argument string and byte count from the last status notification that
        /// announced a binary transfer. OscBinU compares the queued length against ultimoTamanho
        /// and then replays ultimoArgumentos.
        /// </summary>
        private string ultimoArgumentos;
        private int ultimoTamanho;
        private int ultimoTelas;
        private int ultimoQuantidadeCanais;
        private bool telaAjudaAtiva;

        /// <summary>
        /// Receives a completed page transfer. Announced sizes above this length are ignored in
        /// OscUrcHandler.
        /// </summary>
        private byte[] dadosPaginas = new byte[72000];

        private int[] atenuacoes = new int[] { 1, 10, 10000 };

        /// <summary>
        /// Collects the 200-byte payloads of OscBinP/OscBinU packets until the announced total is
        /// reached.
        /// </summary>
        private ByteQueue buffer = new ByteQueue();

        /// <summary>
        /// Raw captures and cylinder indices that OsciloscopioUtil fills by reference. They stay
        /// across frames only while OsciloscopioUtil.ProcessaDC is true, and OnRecalcularCilindros
        /// needs both arrays to be non-null.
        /// </summary>
        private Valor[] valoresCanal1Bruto = null;
        private Valor[] valoresCanal2Bruto = null;
        private System.Collections.Generic.List<int> indicesCilindroBruto = null;
        /// <summary>
        /// Screen-start index that ProcessaCilindros updates by reference and reads again on the
        /// next call.
        /// </summary>
        private int indice0Tela = 0;

        #endregion

        #region Atributos MVP

        private AsyncDelegateCommand _SairCommand;
        private AsyncDelegateCommand _ReiniciarCommand;
        private AsyncDelegateCommand _EditarTesteCommand;

        private int[] _GraficoValoresCanal;
        private int[] _GraficoValoresAux;

        private int _Canal1EscalaTensao;
        private float[] _ValoresCilindro;
        private string _DadosRotacoes;
        private string _DadosTensaoBateria;
        private string _DadosCorrenteStarter;
        private string _DadosInformacoes;
        private int _DadosInformacoesCor;
        private string _DadosCilindro;
        private string _DadosModo;
        private int _TesteCompressaoModo;
        private int _EscalaCorrente;
        private bool _ExibirReiniciar;
        private bool _EditarTeste;
        private int[] _IndicesCilindro;
        private AsyncDelegateCommand _RecalcularCilindrosCommand;
        private AsyncDelegateCommand _AjudaCommand;

        private DadosOsciloscopio _DadosOsciloscopio;
        private DadosCanal _DadosCanal1;
        private DadosCanal _DadosCanal2;
        private DadosCanal _DadosCanal3;
        private DadosTempo _DadosTempo;

        #endregion

        #region Construtor

        public OscTesteCompressaoPresenter(Aplicativo Aplicativo)
            : base(Aplicativo)
        {
            DadosOsciloscopio = new DadosOsciloscopio();
            DadosCanal1 = new DadosCanal();
            DadosCanal2 = new DadosCanal();
            DadosCanal3 = new DadosCanal();
            DadosTempo = new DadosTempo();

            posicaoRun = 0;

            // Channel sample arrays are not allocated here; OnReiniciar gives them 800 slots
            // before data is expected.
            btService = Aplicativo.GetService<BluetoothService>();


            // Bluetooth handlers are attached on each appearance rather than here, and
            // View_Appearing registers them only once.
            View.Appearing += View_Appearing;
            RecalcularCilindrosCommand = new AsyncDelegateCommand(OnRecalcularCilindros);
            EditarTesteCommand = new AsyncDelegateCommand(OnEditarTeste);
            ReiniciarCommand = new AsyncDelegateCommand(OnReiniciar);
            SairCommand = new AsyncDelegateCommand(OnSair);
            AjudaCommand = new AsyncDelegateCommand(OnAjuda);
        }

        #endregion

        #region Metodos

        /// <summary>
        /// A set AjudaTesteCompressaoAtiva flag means the screen is coming back from the help page.
        /// In that case the test is not restarted and the current results stay. The flag is cleared
        /// in both cases.
        /// </summary>
        public Task Show()
        {
            if (!Aplicativo.GetService<SettingsService>().AjudaTesteCompressaoAtiva)
            {
                // The returned task is not awaited. If the guard is already held, the restart is
                // skipped.
                OnReiniciar();
            }
            Aplicativo.GetService<SettingsService>().AjudaTesteCompressaoAtiva = false;

            return ShowView();
        }
        #endregion
        #region Eventos
        /// <summary>
        /// Registers every notification this screen handles. OscUrcHandler receives the status and
        /// binary commands, URCHandler watches for disconnection, and OscCanalPosURCHandler updates
        /// channel positions.
        /// </summary>
        private void View_Appearing(object sender, EventArgs e)
        {
            logger.Debug("View_OnShow");

            if (!handlersSet)
            {
                var btService = Aplicativo.GetService<BluetoothService>();
                btService.AddHandler(ComandosBluetooth.OscConUrc, OscUrcHandler);
                btService.AddHandler(ComandosBluetooth.OscBinP, OscUrcHandler);
                btService.AddHandler(ComandosBluetooth.OscBinU, OscUrcHandler);
                btService.AddHandler(ComandosBluetooth.OscBinS, OscUrcHandler);
                btService.AddHandler(ComandosBluetooth.OscBinC, OscUrcHandler);
                btService.AddHandler(ComandosBluetooth.OscBinCError, OscUrcHandler);
                btService.AddHandler(ComandosBluetooth.URC, URCHandler);
                btService.AddHandler(ComandosBluetooth.OscCanalPosUrc, OscCanalPosURCHandler);

                handlersSet = true;
            }
        }

        /// <summary>
        /// Opens help page 0 while in edit mode and page 1 otherwise. It then sets the flag that
        /// tells Show not to restart the test on return.
        /// </summary>
        private Task OnAjuda()
        {
            if (EditarTeste)
            {
                Aplicativo.GetPresenter<OscAjudaTesteCompressaoPresenter>().Show(0);
            }
            else
            {
                Aplicativo.GetPresenter<OscAjudaTesteCompressaoPresenter>().Show(1);
            }
            Aplicativo.GetService<SettingsService>().AjudaTesteCompressaoAtiva = true;
            return Task.CompletedTask;
        }
        /// <summary>
        /// Reruns only the cylinder step on the raw data already stored, with no new capture and
        /// without taking the guard. It does nothing until a processed frame has left both raw
        /// arrays.
        /// </summary>
        private async Task OnRecalcularCilindros()
        {
            if (valoresCanal1Bruto == null || valoresCanal2Bruto == null)
            {
                return;
            }
            await ProcessoFinalizado();
        }
        /// <summary>
        /// Switches edit mode under the guard; a press that arrives while another action holds it
        /// is dropped.
        /// </summary>
        private async Task OnEditarTeste()
        {

            if (!AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                EditarTeste = !EditarTeste;
            }
            finally
            {
                AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Puts the screen back to its initial state: it clears results and raw data, gives each
        /// channel a fresh 800-slot array, and refills the labels with placeholders and current
        /// settings. It then sends auto-set mode 3 to the device and redraws.
        /// </summary>
        private async Task OnReiniciar()
        {

            if (!AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                var StringsService = Aplicativo.GetService<IStringsService>();
                ExibirReiniciar = false;
                EditarTeste = false;
                valoresCanal1Bruto = null;
                valoresCanal2Bruto = null;
                GraficoValoresCanal = null;
                GraficoValoresAux = null;
                ValoresCilindro = null;
                DadosCanal1.Valores = new Valor[400 * 2];
                DadosCanal2.Valores = new Valor[400 * 2];
                DadosCanal3.Valores = new Valor[400 * 2];
                DadosInformacoes = StringsService.GetString("oscGuiaTesteCompInf_1");
                DadosInformacoesCor = 1;
                DadosRotacoes = StringsService.GetString("oscGuiaTesteCompRotacoes", "---");
                DadosTensaoBateria = StringsService.GetString("oscGuiaTesteCompTensaoBateria", "---");
                DadosCorrenteStarter = StringsService.GetString("oscGuiaTesteCompCorrenteStarter", "---");
                DadosCilindro = StringsService.GetString("oscGuiaTesteCompCilindros", Aplicativo.GetService<SettingsService>().TesteCompressaoQtdCilindro);
                // Mode 1 is shown as "Tensão" and every other mode as "Corrente"; the same rule
                // appears in the processing paths.
                DadosModo = StringsService.GetString("oscGuiaTesteCompModo", Aplicativo.GetService<SettingsService>().TesteCompressaoModo == 1 ? "Tensão" : "Corrente");
                TesteCompressaoModo = Aplicativo.GetService<SettingsService>().TesteCompressaoModo;

                await btService.Osciloscopio.AutoSet(3);

                View.AtualizarGrafico();
                
            }
            finally
            {
                AsyncRelease(guardKey);
            }

        }

        private async Task OnSair()
        {

            if (!AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                // If acquisition is running it is toggled off first, then Stop is sent. Fechar
                // runs only if neither call throws, and the guard is released in either case.
                if (DadosOsciloscopio.RunStop)
                {
                    await btService.Osciloscopio.RunStop();
                }
                await btService.Osciloscopio.Stop();

                Fechar();
            }
            finally
            {
                AsyncRelease(guardKey);
            }

        }

        /// <summary>
        /// Reacts only to the "BtDesconectou" argument. On the UI thread it removes the handlers
        /// first so no more packets are handled while the dialog is open, waits for the user to
        /// confirm, and then closes. The second RemoveHandlers inside Fechar does nothing because
        /// handlersSet is already false.
        /// </summary>
        private void URCHandler(ComandosBluetooth Comando, string ComandoStr, string Argumentos, ByteBuffer Dados)
        {

            if (Argumentos == "BtDesconectou")
            {
                Aplicativo.RunOnUIThread(async () =>
                {
                    RemoveHandlers();

                    var StringsService = Aplicativo.GetService<IStringsService>();
                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(StringsService.GetString("oscMensagemErroDesconectado"));
                    Fechar();
                }
                );
            }

        }

        /// <summary>
        /// The arguments begin with three 2-digit hex signed bytes, one per channel. Each becomes a
        /// position of ((40 − v) / 10) × 512 with integer division. For example, v = 0x14 (20)
        /// gives 2 × 512 = 1024, and v = 35 gives 5 / 10 = 0, so 0.
        /// </summary>
        private void OscCanalPosURCHandler(ComandosBluetooth Comando, string ComandoStr, string Argumentos, ByteBuffer Dados)
        {
            sbyte a, b, c;

            a = Convert.ToSByte(Argumentos.Substring(0, 2), 16);
            b = Convert.ToSByte(Argumentos.Substring(2, 2), 16);
            c = Convert.ToSByte(Argumentos.Substring(4, 2), 16);

            DadosCanal1.Posicao = ((40 - a) / 10) * 512;
            DadosCanal2.Posicao = ((40 - b) / 10) * 512;
            DadosCanal3.Posicao = ((40 - c) / 10) * 512;
        }

        /// <summary>
        /// Routes every oscilloscope notification. OscBinS empties the page queue to start a
        /// transfer, OscBinP adds a page, and OscBinU adds a page and fires processing once the
        /// stored size is reached. OscBinC carries one live sample per channel, and any other
        /// command is a status string.
        /// </summary>
        private void OscUrcHandler(ComandosBluetooth Comando, string ComandoStr, string Argumentos, ByteBuffer Dados)
        {

            switch (Comando)
            {
                case ComandosBluetooth.OscBinP:
                    // Each page packet contributes the 200 bytes that follow its 9-byte header;
                    // the packet buffer is freed once they are copied.
                    buffer.Enqueue(Dados.Buffer, 9, 200);
                    Dados.Free();
                    break;
                case ComandosBluetooth.OscBinU:
                    buffer.Enqueue(Dados.Buffer, 9, 200);
                    // Processing waits for an exact byte-count match with the size the last status
                    // announced. The completed block is handed on as an OscConfig with that
                    // status's fields.
                    if (buffer.Length == ultimoTamanho)
                    {
                        buffer.Dequeue(dadosPaginas, 0, ultimoTamanho);
                        ProcessaComando(ComandosBluetooth.OscConfig, ultimoArgumentos.Split('~'), dadosPaginas);
                    }
                    Dados.Free();
                    break;
                case ComandosBluetooth.OscBinS:
                    buffer.Clear();
                    break;
                case ComandosBluetooth.OscBinC:

                    // Three little-endian 16-bit samples at bytes 9–14, one per channel.
                    short[] valores = new short[3]
                    {
                        (short)((Dados.Buffer[10] << 8) | (Dados.Buffer[9])),
                        (short)((Dados.Buffer[12] << 8) | (Dados.Buffer[11])),
                        (short)((Dados.Buffer[14] << 8) | (Dados.Buffer[13])),
                    };

                    // A channel counts as active when its volts/div nibble in escalaTensao is
                    // non-zero.
                    bool[] ativos = new bool[3]
                    {
                        (escalaTensao & 0b0000_0000_0000_1111) != 0,
                        (escalaTensao & 0b0000_0000_1111_0000) != 0,
                        (escalaTensao & 0b0000_1111_0000_0000) != 0
                    };

                    // The current cursor slot receives the sample, and CarregaValores blanks ahead
                    // from the already advanced cursor.
                    var idBuffer = posicaoRun;
                    posicaoRun++;

                    if (ativos[0])
                    {
                        CarregaValores(DadosCanal1, idBuffer, valores[0]);
                    }

                    if (ativos[1])
                    {
                        CarregaValores(DadosCanal2, idBuffer, valores[1]);
                    }

                    View.AtualizarGrafico();

                    break;
                case ComandosBluetooth.OscBinCError:
                    // Runs on the UI thread because the notification arrives from the Bluetooth
                    // side; the dialog task is not awaited.
                    Aplicativo.RunOnUIThread(() =>
                        {
                            var StringsService = Aplicativo.GetService<IStringsService>();
                            Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(StringsService.GetString("oscMensagemBinCError"));
                        });
                    break;
                default:

                    // Status fields are hex strings separated by '~'. Field 10 is the size of the
                    // binary block that follows, and 0 means the status stands alone and is
                    // applied at once.
                    var resp = Argumentos.Split('~');
                    var tamanhoResposta = Convert.ToInt32(resp[10], 16);

                    if (tamanhoResposta == 0)
                    {
                        ProcessaComando(Comando, resp, null);
                    }
                    else if (tamanhoResposta > 0 && tamanhoResposta <= dadosPaginas.Length)
                    {
                        ultimoTelas = Convert.ToInt32(resp[9], 16);

                        escalaTensao = Convert.ToInt16(resp[5], 16);

                        // Counts the non-zero nibbles. For example, escalaTensao 0x0021 turns on
                        // channels 1 and 2, which gives 2.
                        ultimoQuantidadeCanais = (((escalaTensao & 0b0000_0000_0000_1111) == 0) ? 0 : 1) +
                                                 (((escalaTensao & 0b0000_0000_1111_0000) == 0) ? 0 : 1) +
                                                 (((escalaTensao & 0b0000_1111_0000_0000) == 0) ? 0 : 1);

                        ultimoTamanho = tamanhoResposta;
                        ultimoArgumentos = Argumentos;
                    }
                    break;
            }

        }

        /// <summary>
        /// Stores the new sample as both hi and low at the slot it came in on. It then marks up to
        /// 100 slots from the advanced cursor with int.MinValue, which leaves a blank gap ahead of
        /// the trace. Example: a sample at slot 5 with the cursor at 6 clears slots 6–105. A sample
        /// at slot 799 clears nothing and wraps the cursor to 0.
        /// </summary>
        private void CarregaValores(DadosCanal dadosCanal, int posRunAnterior, short novoValor)
        {
            dadosCanal.Valores[posRunAnterior].hi = dadosCanal.Valores[posRunAnterior].low = novoValor;

            for (int i = posicaoRun, j = 0; j < 100 && i < 800; j++, i++)
            {
                dadosCanal.Valores[i].hi = dadosCanal.Valores[i].low = int.MinValue;
            }

            if (posicaoRun > 799)
            {
                posicaoRun = 0;
            }
        }

        /// <summary>
        /// Decodes a status line. Field 0 is the operation status, field 1 holds the
        /// run/single/auto-set bits, field 2 is time/div, field 3 is the time position, field 4
        /// holds per-channel options and field 5 the packed volts/div codes. Field 9 is the screen
        /// count. It applies these to the bound models, and when sample data is attached it loads
        /// the channels and starts the compression analysis.
        /// </summary>
        private void ProcessaComando(ComandosBluetooth Comando, string[] s, byte[] Dados)
        {
            byte opStatus = Convert.ToByte(s[0], 16);
            byte stats = Convert.ToByte(s[1], 16);

            bool runstp = (stats & 0b0000_0001) == 0b0000_0001;
            bool sngst = (stats & 0b0000_0010) == 0b0000_0010;
            bool stepst = (stats & 0b0000_0100) == 0b0000_0100;
            byte tdiv = Convert.ToByte(s[2], 16);
            int timPosp = Convert.ToInt32(s[3], 16);
            int chncfg = Convert.ToInt16(s[4], 16);

            // Channel 1 options sit in bits 1–3 and channel 2 options in bits 5–7. Channel 3 has
            // only coupling and auto-range, in bits 10–11.
            bool pkdetch1 = (chncfg & 0b_0000_0010) == 0b_0000_0010;
            bool coupch1 = (chncfg & 0b_0000_0100) == 0b_0000_0100;
            bool autorngch1 = (chncfg & 0b_0000_1000) == 0b_0000_1000;
            bool pkdetch2 = (chncfg & 0b_0010_0000) == 0b_0010_0000;
            bool coupch2 = (chncfg & 0b_0100_0000) == 0b_0100_0000;
            bool autorngch2 = (chncfg & 0b_1000_0000) == 0b_1000_0000;
            bool coupch3 = (chncfg & 0b_0100_0000_0000) == 0b_0100_0000_0000;
            bool autorngch3 = (chncfg & 0b_1000_0000_0000) == 0b_1000_0000_0000;

            escalaTensao = Convert.ToInt16(s[5], 16);

            int vdivch1 = escalaTensao & 0b_0000_0000_0000_1111;
            int vdivch2 = (escalaTensao & 0b_0000_0000_1111_0000) >> 4;
            int vdivch3 = (escalaTensao & 0b_0000_1111_0000_0000) >> 8;

            // TotalTelas has to be set before AtualizaDadosCanais, which reads it to size and
            // locate each channel's block.
            int totalPgs = DadosOsciloscopio.TotalTelas = Convert.ToInt32(s[9], 16);


            bool ch1ativo = vdivch1 != 0;
            bool ch2ativo = vdivch2 != 0;
            bool ch3ativo = vdivch3 != 0;

            DadosOsciloscopio.CanalAtivo = ch1ativo || ch2ativo || ch3ativo;

            if (Dados != null)
            {
                // A full page block replaces the live trace, so the OscBinC cursor starts again
                // from slot 0.
                posicaoRun = 0;
                AtualizaDadosCanais(Dados, new bool[] { ch1ativo, ch2ativo, ch3ativo });
            }

            DadosOsciloscopio.SingleAtivo = sngst;
            DadosOsciloscopio.RunStop = runstp;
            DadosOsciloscopio.AutoSetEmExecucao = stepst;

            DadosTempo.Escala = tdiv;
            DadosTempo.Posicao = timPosp;

            DadosCanal1.OnOff = ch1ativo;
            DadosCanal1.AutoRange = autorngch1;
            DadosCanal1.MudaAcoplamento = coupch1;
            DadosCanal1.EscalaTensao = vdivch1;
            DadosCanal1.Atenuacao = atenuacoes[atenuacaoCanal1];
            DadosCanal1.MudaDetectaPico = pkdetch1;

            DadosCanal2.OnOff = ch2ativo;
            DadosCanal2.AutoRange = autorngch2;
            DadosCanal2.MudaAcoplamento = coupch2;
            DadosCanal2.EscalaTensao = vdivch2;
            DadosCanal2.Atenuacao = atenuacoes[atenuacaoCanal2];
            DadosCanal2.MudaDetectaPico = pkdetch2;

            DadosCanal3.OnOff = ch3ativo;
            DadosCanal3.AutoRange = autorngch3;
            DadosCanal3.MudaAcoplamento = coupch3;
            DadosCanal3.EscalaTensao = vdivch3;
            DadosCanal3.Atenuacao = atenuacoes[atenuacaoCanal3];

            if (Dados != null)
            {
                // Passes clones of the channel arrays, so later live samples written into
                // DadosCanal do not change the arrays this analysis receives. The call is async
                // void and is not awaited.
                ProcessaTesteCompressao(
                            (Valor[])DadosCanal1.Valores.Clone(),
                            (Valor[])DadosCanal2.Valores.Clone(),
                            (Valor[])DadosCanal3.Valores.Clone(),
                            DadosCanal1.EscalaTensao,
                            DadosCanal2.EscalaTensao,
                            DadosCanal3.EscalaTensao
                            );
            }

        }
        /// <summary>
        /// Runs one analysis step under the guard; a frame that arrives while the guard is held is
        /// skipped. The calculation returns, through ref parameters, the cylinder indices, the
        /// minimum battery voltage and the maximum starter current. The enum result decides the
        /// next device command or screen update. Any exception is logged and the guard is still
        /// released.
        /// </summary>
        private async void ProcessaTesteCompressao(Valor[] valoresCanal1, Valor[] valoresCanal2, Valor[] valoresCanal3, int escalaTensaoCH1, int escalaTensaoCH2, int escalaTensaoCH3)
        {

            if (!AsyncLock(guardKey))
            {
                return;
            }

            try
            {
            float tensaoMin = 0, correnteMax = 0;
            int[] indiceCilindro = null;

            // If ProcessaDC is off, the raw data collected earlier is discarded, so every frame is
            // analysed without anything carried over.
            if (!OsciloscopioUtil.ProcessaDC)
            {
                valoresCanal1Bruto = null;
                valoresCanal2Bruto = null;
                indicesCilindroBruto = null;
                indice0Tela = 0;
            }

            var resultado = OsciloscopioUtil.CalculaValoresTesteCompressao(Aplicativo, valoresCanal1, valoresCanal2, valoresCanal3, escalaTensaoCH1, escalaTensaoCH2, escalaTensaoCH3, ref indiceCilindro, ref tensaoMin, ref correnteMax, ref valoresCanal1Bruto, ref valoresCanal2Bruto, ref indicesCilindroBruto);

            var btService = Aplicativo.GetService<BluetoothService>();
            var StringsService = Aplicativo.GetService<IStringsService>();

            switch (resultado)
            {
                // The scale requests move one step from the scale the last status reported, and
                // the device's next status and data trigger another analysis.
                case TesteCompressaoEnum.SubirEscalaCh1:
                    await btService.Osciloscopio.CanalMudaEscala(1, DadosCanal1.EscalaTensao + 1);
                    break;
                case TesteCompressaoEnum.DescerEscalaCh1:
                    await btService.Osciloscopio.CanalMudaEscala(1, DadosCanal1.EscalaTensao - 1);
                    break;
                case TesteCompressaoEnum.SubirEscalaCh2:
                    await btService.Osciloscopio.CanalMudaEscala(2, DadosCanal2.EscalaTensao + 1);
                    break;
                case TesteCompressaoEnum.DescerEscalaCh2:
                    await btService.Osciloscopio.CanalMudaEscala(2, DadosCanal2.EscalaTensao - 1);
                    break;
                case TesteCompressaoEnum.SubirEscalaTempo:
                    await btService.Osciloscopio.TempoMudaEscala(DadosTempo.Escala + 1);
                    break;
                case TesteCompressaoEnum.DescerEscalaTempo:
                    await btService.Osciloscopio.TempoMudaEscala(DadosTempo.Escala - 1);
                    break;
                case TesteCompressaoEnum.ExecutarAutoSet3:
                    await btService.Osciloscopio.AutoSet(3);
                    break;
                // The inverted-clamp message is shown in colour 3. If acquisition is running it is
                // stopped and the restart button is shown.
                case TesteCompressaoEnum.ErroPincaInvertida:
                    DadosInformacoes = StringsService.GetString("oscGuiaTesteCompInf_2");
                    DadosInformacoesCor = 3;
                    if (DadosOsciloscopio.RunStop)
                    {
                        await btService.Osciloscopio.RunStop();
                        ExibirReiniciar = true;
                    }
                    break;
                case TesteCompressaoEnum.ExecutarAutoSet4:
                    // Keeps the detected cylinder indices for ProcessoFinalizado before asking the
                    // device for auto-set mode 4.
                    IndicesCilindro = indiceCilindro;
                    await btService.Osciloscopio.AutoSet(4);
                    break;
                case TesteCompressaoEnum.Processando:
                    // An empty array, not null, marks that analysis is under way.
                    ValoresCilindro = new float[0];
                    GraficoValoresCanal = null;
                    GraficoValoresAux = null;
                    Canal1EscalaTensao = DadosCanal1.EscalaTensao;
                    DadosInformacoes = StringsService.GetString("oscGuiaTesteCompInf_1");
                    DadosInformacoesCor = 1;
                    DadosRotacoes = StringsService.GetString("oscGuiaTesteCompRotacoes", "---");
                    DadosTensaoBateria = StringsService.GetString("oscGuiaTesteCompTensaoBateria", "---");
                    // In mode 1 the starter-current text is left blank; other modes show the
                    // placeholder.
                    DadosCorrenteStarter = Aplicativo.GetService<SettingsService>().TesteCompressaoModo == 1 ? "": StringsService.GetString("oscGuiaTesteCompCorrenteStarter", "---");
                    DadosCilindro = StringsService.GetString("oscGuiaTesteCompCilindros", Aplicativo.GetService<SettingsService>().TesteCompressaoQtdCilindro);
                    DadosModo = StringsService.GetString("oscGuiaTesteCompModo", Aplicativo.GetService<SettingsService>().TesteCompressaoModo == 1 ? "Tensão" : "Corrente");
                    TesteCompressaoModo = Aplicativo.GetService<SettingsService>().TesteCompressaoModo;
                    EscalaCorrente = Aplicativo.GetService<SettingsService>().TesteCompressaoEscalaCorrente;
                    IndicesCilindro =  null;
                    break;
                case TesteCompressaoEnum.Finalizado:
                    TesteCompressaoModo = Aplicativo.GetService<SettingsService>().TesteCompressaoModo;
                    // Fills the voltage and current labels from the values the calculation
                    // returned, then finishes with the cylinder computation.
                    DadosTensaoBateria = StringsService.GetString("oscGuiaTesteCompTensaoBateria", tensaoMin);
                    DadosCorrenteStarter = Aplicativo.GetService<SettingsService>().TesteCompressaoModo == 1 ? "" : StringsService.GetString("oscGuiaTesteCompCorrenteStarter", correnteMax);

                    await ProcessoFinalizado();
                    break;
            }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ProcessaTesteCompressao");
            }
            finally
            {
                AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Calls OsciloscopioUtil.ProcessaCilindros on clones of the stored raw arrays, together
        /// with the indices from the last auto-set 4 and the configured cylinder count. The outputs
        /// fill the charts, the per-cylinder values and the RPM label. It requires both raw arrays
        /// to be non-null. Finally, if acquisition is still running it is stopped and the restart
        /// button is shown.
        /// </summary>
        private async Task ProcessoFinalizado()
        {
            int[] graficoValoresCanal = null;
            int[] graficoValoresAux = null;

            string rpmRetorno = null;
            int rpmRetornoInt = 0;
            float[] valoresCilindro = null;

            OsciloscopioUtil.ProcessaCilindros(
    (Valor[])valoresCanal1Bruto.Clone(),
    (Valor[])valoresCanal2Bruto.Clone(),
    indicesCilindroBruto,
    IndicesCilindro,
    Aplicativo.GetService<SettingsService>().TesteCompressaoQtdCilindro,
    ref indice0Tela,
    ref rpmRetorno,
    ref rpmRetornoInt,
    ref valoresCilindro,
    ref graficoValoresCanal,
    ref graficoValoresAux);

            var btService = Aplicativo.GetService<BluetoothService>();
            var StringsService = Aplicativo.GetService<IStringsService>();

            ValoresCilindro = valoresCilindro;
            GraficoValoresCanal = graficoValoresCanal;
            GraficoValoresAux = graficoValoresAux;
            Canal1EscalaTensao = DadosCanal1.EscalaTensao;
            DadosInformacoes = StringsService.GetString("oscGuiaTesteCompInf_3");
            DadosInformacoesCor = 1;
            DadosRotacoes = StringsService.GetString("oscGuiaTesteCompRotacoes", rpmRetornoInt);
            DadosCilindro = StringsService.GetString("oscGuiaTesteCompCilindros", Aplicativo.GetService<SettingsService>().TesteCompressaoQtdCilindro);
            DadosModo = StringsService.GetString("oscGuiaTesteCompModo", Aplicativo.GetService<SettingsService>().TesteCompressaoModo == 1 ? "Tensão" : "Corrente");
            TesteCompressaoModo = Aplicativo.GetService<SettingsService>().TesteCompressaoModo;
            EscalaCorrente = Aplicativo.GetService<SettingsService>().TesteCompressaoEscalaCorrente;

            if (DadosOsciloscopio.RunStop)
            {
                await btService.Osciloscopio.RunStop();
                ExibirReiniciar = true;
            }
        }

        /// <summary>
        /// Unhooks the Bluetooth handlers, takes the service out of oscilloscope mode and goes back
        /// to the main menu.
        /// </summary>
        private void Fechar()
        {
            RemoveHandlers();

            var btService = Aplicativo.GetService<BluetoothService>();
            btService.ModoOsciloscopio = false;

            Aplicativo.GetPresenter<MenuPrincipalPresenter>().Show();
        }

        /// <summary>
        /// Mirrors View_Appearing, removing exactly the handlers registered there. The flag makes a
        /// repeated call do nothing.
        /// </summary>
        private void RemoveHandlers()
        {
            if (handlersSet)
            {
                var btService = Aplicativo.GetService<BluetoothService>();
                btService.RemoveHandler(ComandosBluetooth.OscConUrc, OscUrcHandler);
                btService.RemoveHandler(ComandosBluetooth.OscBinP, OscUrcHandler);
                btService.RemoveHandler(ComandosBluetooth.OscBinU, OscUrcHandler);
                btService.RemoveHandler(ComandosBluetooth.OscBinS, OscUrcHandler);
                btService.RemoveHandler(ComandosBluetooth.OscBinC, OscUrcHandler);
                btService.RemoveHandler(ComandosBluetooth.OscBinCError, OscUrcHandler);
                btService.RemoveHandler(ComandosBluetooth.URC, URCHandler);
                btService.RemoveHandler(ComandosBluetooth.OscCanalPosUrc, OscCanalPosURCHandler);
                handlersSet = false;
            }
        }

        private void AtualizaDadosCanais()
        {
            var AtivosCanais = new bool[2] {
                                    (escalaTensao & 0b0000_0000_0000_1111) != 0,
                                    (escalaTensao & 0b0000_0000_1111_0000) != 0,
                                };

            var qtdCanaisAtivos = AtivosCanais.Count(c => c);

            AtualizaDadosCanais(dadosPaginas, AtivosCanais);
        }

        /// <summary>
        /// Channel blocks are laid out one after another, and only active channels have one.
        /// canalProcessado therefore counts only the active channels already read: if channel 1 is
        /// off, channel 2 reads the first block.
        /// </summary>
        private void AtualizaDadosCanais(byte[] Dados, bool[] CanaisAtivos)
        {
            MemoryStream ms = new MemoryStream(Dados);
            BinaryReader reader = new BinaryReader(ms);

            int canalProcessado = 0;
            int telas = DadosOsciloscopio.TotalTelas;

            if (CanaisAtivos[0])
            {
                AtualizaCanal(telas, DadosCanal1, canalProcessado, ms, reader);
                canalProcessado++;
            }

            if (CanaisAtivos[1])
            {
                AtualizaCanal(telas, DadosCanal2, canalProcessado, ms, reader);
                canalProcessado++;
            }

            if (CanaisAtivos[2])
            {
                AtualizaCanal(telas, DadosCanal3, canalProcessado, ms, reader);
                canalProcessado++;
            }
        }

        /// <summary>
        /// Reads telas × 800 little-endian shorts for one channel, starting at canalProcessado ×
        /// 1600 × telas bytes. Example: with telas = 3, the second active block spans bytes
        /// 4800–9600. If that end is past the stream, or telas is negative, the channel is left
        /// unchanged. The sample array is reallocated only when its length no longer matches telas
        /// × 800.
        /// </summary>
        private void AtualizaCanal(int telas, DadosCanal dadosCanal, int canalProcessado, MemoryStream ms, BinaryReader reader)
        {
            long fimCanal = (long)(canalProcessado + 1) * BytesPorCanal * telas;
            if (telas < 0 || fimCanal > ms.Length)
            {
                return;
            }

            if (telas * 800 != dadosCanal.Valores.Length)
            {
                dadosCanal.Valores = new Valor[telas * 800];
                for (int i = 0; i < telas * 800; i++)
                {
                    dadosCanal.Valores[i] = new Valor();
                }
            }

            ms.Seek(canalProcessado * BytesPorCanal * telas, SeekOrigin.Begin);
            for (int i = 0; i < dadosCanal.Valores.Length; i++)
            {
                var data = reader.ReadInt16();
                dadosCanal.Valores[i].hi = dadosCanal.Valores[i].low = data;
            }
        }

        #endregion

        /// <summary>
        /// Log entries are written under the OsciloscopioPresenter type's name.
        /// </summary>
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger(typeof(OsciloscopioPresenter).FullName);
    }
}
