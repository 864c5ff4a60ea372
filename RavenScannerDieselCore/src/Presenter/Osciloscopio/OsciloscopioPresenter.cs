using System;
using Java.Nio;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;
using Raven.ScannerDiesel.Dados.Osciloscopio;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;

using File = System.IO.File;
using Referencia = Raven.ScannerDiesel.Core.Model.Osciloscopio.Referencia;
using System.Collections.ObjectModel;

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio {
    /// <summary>
    /// Holds the whole oscilloscope screen state as bindable properties written through the base
    /// ChangeProperty helper; the only call made on the view here is AtualizarGrafico, used after
    /// each state change that affects the chart.
    /// </summary>
    public class OsciloscopioPresenter : BaseXFPresenter<IOsciloscopioView> {
        
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger(typeof(OsciloscopioPresenter).FullName);
        /// <summary>
        /// Key shared by every guarded command through AsyncLock and AsyncRelease: a command that
        /// cannot take it returns at once, so a second tap while another guarded command awaits the
        /// device or a dialog is dropped rather than queued. Each guarded method releases it in
        /// finally, so early returns and exceptions still free it.
        /// </summary>
        private const string guardKey = "guard";

        public bool BotaoCanalMover
        {
            get => _botaoCanalMover;
            set => ChangeProperty(ref _botaoCanalMover, value, nameof(BotaoCanalMover));
        }

        /// <summary>
        /// The command properties from here to OnHistoricoCommand are only containers; the
        /// constructor binds each one to its handler, so a new button needs both a property here
        /// and a binding there.
        /// </summary>
        public AsyncDelegateCommand SairCommand { get => _SairCommand; set => ChangeProperty(ref _SairCommand, value); }

        public AsyncDelegateCommand RunStopCommand { get => _RunStopCommand; set => ChangeProperty(ref _RunStopCommand, value); }

        public AsyncDelegateCommand SingleCommand { get => _SingleCommand; set => ChangeProperty(ref _SingleCommand, value); }

        public AsyncDelegateCommand AutoSetCommand { get => _AutoSetCommand; set => ChangeProperty(ref _AutoSetCommand, value); }

        public AsyncDelegateCommand FecharMenuCommand { get => _FecharMenuCommand; set => ChangeProperty(ref _FecharMenuCommand, value); }

        public AsyncDelegateCommand OnCanal1Command { get => _OnCanal1Command; set => ChangeProperty(ref _OnCanal1Command, value); }

        public AsyncDelegateCommand OnCanal1MudaEscalaCommand { get => _OnCanal1MudaEscalaCommand; set => ChangeProperty(ref _OnCanal1MudaEscalaCommand, value); }

        public AsyncDelegateCommand OnCanal1PresetCommand { get => _OnCanal1PresetCommand; set => ChangeProperty(ref _OnCanal1PresetCommand, value); }

        public AsyncDelegateCommand OnCanal2Command { get => _OnCanal2Command; set => ChangeProperty(ref _OnCanal2Command, value); }

        public AsyncDelegateCommand OnCanal2MudaEscalaCommand { get => _OnCanal2MudaEscalaCommand; set => ChangeProperty(ref _OnCanal2MudaEscalaCommand, value); }

        public AsyncDelegateCommand OnCanal2PresetCommand { get => _OnCanal2PresetCommand; set => ChangeProperty(ref _OnCanal2PresetCommand, value); }

        public AsyncDelegateCommand OnCanal3Command { get => _OnCanal3Command; set => ChangeProperty(ref _OnCanal3Command, value); }

        public AsyncDelegateCommand OnCanal3MudaEscalaCommand { get => _OnCanal3MudaEscalaCommand; set => ChangeProperty(ref _OnCanal3MudaEscalaCommand, value); }

        public AsyncDelegateCommand OnCanal3PresetCommand { get => _OnCanal3PresetCommand; set => ChangeProperty(ref _OnCanal3PresetCommand, value); }

        public AsyncDelegateCommand CanalMoverCommand { get => _CanalMoverCommand; set => ChangeProperty(ref _CanalMoverCommand, value); }

        public AsyncDelegateCommand CanalInverterOnOffCommand { get => _CanalInverterOnOffCommand; set => ChangeProperty(ref _CanalInverterOnOffCommand, value); }

        public AsyncDelegateCommand CanalMudaAcoplamentoCommand { get => _CanalMudaAcoplamentoCommand; set => ChangeProperty(ref _CanalMudaAcoplamentoCommand, value); }

        public AsyncDelegateCommand CanalMedidasCommand { get => _CanalMedidasCommand; set => ChangeProperty(ref _CanalMedidasCommand, value); }

        public AsyncDelegateCommand CanalAtenuacaoCommand { get => _CanalAtenuacaoCommand; set => ChangeProperty(ref _CanalAtenuacaoCommand, value); }

        public AsyncDelegateCommand CanalMudaDetectaPicoCommand { get => _CanalMudaDetectaPicoCommand; set => ChangeProperty(ref _CanalMudaDetectaPicoCommand, value); }

        public AsyncDelegateCommand CanalMudaFiltroPicoCommand { get => _CanalMudaFiltroPicoCommand; set => ChangeProperty(ref _CanalMudaFiltroPicoCommand, value); }

        public AsyncDelegateCommand OnCursorCommand { get => _OnCursorCommand; set => ChangeProperty(ref _OnCursorCommand, value); }

        public AsyncDelegateCommand OnAtualizarDadosCursorCommand { get => _OnAtualizarDadosCursorCommand; set => ChangeProperty(ref _OnAtualizarDadosCursorCommand, value); }

        public AsyncDelegateCommand OnTriggerCommand { get => _OnTriggerCommand; set => ChangeProperty(ref _OnTriggerCommand, value); }

        public AsyncDelegateCommand OnTriggerAlvoCommand { get => _OnTriggerAlvoCommand; set => ChangeProperty(ref _OnTriggerAlvoCommand, value); }

        public AsyncDelegateCommand OnTriggerForceCommand { get => _OnTriggerForceCommand; set => ChangeProperty(ref _OnTriggerForceCommand, value); }

        public AsyncDelegateCommand OnTriggerMoverCommand { get => _OnTriggerMoverCommand; set => ChangeProperty(ref _OnTriggerMoverCommand, value); }

        public AsyncDelegateCommand OnTriggerMudaTipoCommand { get => _OnTriggerMudaTipoCommand; set => ChangeProperty(ref _OnTriggerMudaTipoCommand, value); }

        public AsyncDelegateCommand OnTriggerMudaModoCommand { get => _OnTriggerMudaModoCommand; set => ChangeProperty(ref _OnTriggerMudaModoCommand, value); }

        public AsyncDelegateCommand OnTriggerMudaQuandoPulsoCommand { get => _OnTriggerMudaQuandoPulsoCommand; set => ChangeProperty(ref _OnTriggerMudaQuandoPulsoCommand, value); }

        public AsyncDelegateCommand OnTriggerMudaInclinacaoCommand { get => _OnTriggerMudaInclinacaoCommand; set => ChangeProperty(ref _OnTriggerMudaInclinacaoCommand, value); }

        public AsyncDelegateCommand OnTriggerAtualizaPosicaoCommand { get => _OnTriggerAtualizaPosicaoCommand; set => ChangeProperty(ref _OnTriggerAtualizaPosicaoCommand, value); }

        public AsyncDelegateCommand OnTriggerAjustePosicaoMoverCommand { get => _OnTriggerAjustePosicaoMoverCommand; set => ChangeProperty(ref _OnTriggerAjustePosicaoMoverCommand, value); }

        public AsyncDelegateCommand OnTriggerLengthSobeCommand { get => _OnTriggerLengthSobeCommand; set => ChangeProperty(ref _OnTriggerLengthSobeCommand, value); }

        public AsyncDelegateCommand OnTriggerLengthDesceCommand { get => _OnTriggerLengthDesceCommand; set => ChangeProperty(ref _OnTriggerLengthDesceCommand, value); }

        public AsyncDelegateCommand OnTriggerOrigemCommand { get => _OnTriggerOrigemCommand; set => ChangeProperty(ref _OnTriggerOrigemCommand, value); }

        public AsyncDelegateCommand OnTriggerExibirLinhasCommand { get => _OnTriggerExibirLinhasCommand; set => ChangeProperty(ref _OnTriggerExibirLinhasCommand, value); }

        public AsyncDelegateCommand OnTriggerNivel50Command { get => _OnTriggerNivel50Command; set => ChangeProperty(ref _OnTriggerNivel50Command, value); }

        public AsyncDelegateCommand OnTempoCommand { get => _OnTempoCommand; set => ChangeProperty(ref _OnTempoCommand, value); }

        public AsyncDelegateCommand OnTempoMoverCommand { get => _OnTempoMoverCommand; set => ChangeProperty(ref _OnTempoMoverCommand, value); }

        public AsyncDelegateCommand OnTempoZerarCommand { get => _OnTempoZerarCommand; set => ChangeProperty(ref _OnTempoZerarCommand, value); }

        public AsyncDelegateCommand OnTempoAjustePosicaoMoverCommand { get => _OnTempoAjustePosicaoMoverCommand; set => ChangeProperty(ref _OnTempoAjustePosicaoMoverCommand, value); }

        public AsyncDelegateCommand OnConfiguracoesCommand { get => _OnConfiguracoesCommand; set => ChangeProperty(ref _OnConfiguracoesCommand, value); }

        public AsyncDelegateCommand OnIncrementarTelasCommand { get => _OnIncrementarTelasCommand; set => ChangeProperty(ref _OnIncrementarTelasCommand, value); }

        public AsyncDelegateCommand OnDecrementarTelasCommand { get => _OnDecrementarTelasCommand; set => ChangeProperty(ref _OnDecrementarTelasCommand, value); }

        public AsyncDelegateCommand OnTemaGraficoCommand { get => _OnTemaGraficoCommand; set => ChangeProperty(ref _OnTemaGraficoCommand, value); }

        public AsyncDelegateCommand OnGridOpacidadeCommand { get => _OnGridOpacidadeCommand; set => ChangeProperty(ref _OnGridOpacidadeCommand, value); }

        public AsyncDelegateCommand OnEspessuraLinhaCanalCommand { get => _OnEspessuraLinhaCanalCommand; set => ChangeProperty(ref _OnEspessuraLinhaCanalCommand, value); }

        public AsyncDelegateCommand OnAutoCalibracaoCommand { get => _OnAutoCalibracaoCommand; set => ChangeProperty(ref _OnAutoCalibracaoCommand, value); }

        public AsyncDelegateCommand OnReferenciaCommand { get => _OnReferenciaCommand; set => ChangeProperty(ref _OnReferenciaCommand, value); }

        public AsyncDelegateCommand OnReferenciaAbrirCommand { get => _OnReferenciaAbrirCommand; set => ChangeProperty(ref _OnReferenciaAbrirCommand, value); }

        public AsyncDelegateCommand OnReferenciaSalvarCommand { get => _OnReferenciaSalvarCommand; set => ChangeProperty(ref _OnReferenciaSalvarCommand, value); }

        public AsyncDelegateCommand OnReferenciaRemoverCommand { get => _OnReferenciaRemoverCommand; set => ChangeProperty(ref _OnReferenciaRemoverCommand, value); }

        public AsyncDelegateCommand OnReferencia1MoverCommand { get => _OnReferencia1MoverCommand; set => ChangeProperty(ref _OnReferencia1MoverCommand, value); }

        public AsyncDelegateCommand OnReferencia2MoverCommand { get => _OnReferencia2MoverCommand; set => ChangeProperty(ref _OnReferencia2MoverCommand, value); }

        public AsyncDelegateCommand OnReferencia3MoverCommand { get => _OnReferencia3MoverCommand; set => ChangeProperty(ref _OnReferencia3MoverCommand, value); }

        public AsyncDelegateCommand OnReferenciaAutorCommand { get => _OnReferenciaAutorCommand; set => ChangeProperty(ref _OnReferenciaAutorCommand, value); }

        public AsyncDelegateCommand OnReguaCommand { get => _OnReguaCommand; set => ChangeProperty(ref _OnReguaCommand, value); }

        public AsyncDelegateCommand OnReguaVerticalPrincipalCommand { get => _OnReguaVerticalPrincipalCommand; set => ChangeProperty(ref _OnReguaVerticalPrincipalCommand, value); }

        public AsyncDelegateCommand OnReguaVerticalIntermediariaCommand { get => _OnReguaVerticalIntermediariaCommand; set => ChangeProperty(ref _OnReguaVerticalIntermediariaCommand, value); }

        public AsyncDelegateCommand OnReguaLimparCommand { get => _OnReguaLimparCommand; set => ChangeProperty(ref _OnReguaLimparCommand, value); }

        /// <summary>
        /// Vertical ruler marks. Tipo "P" marks are the five main angle marks and "I" marks are
        /// intermediate ones placed between them. The CanExecute of both vertical ruler commands is
        /// computed from this collection, so changes here reach the buttons only after
        /// RaiseCanExecuteChanged.
        /// </summary>
        public ObservableCollection<Model.Osciloscopio.DadosRegua> ReguaItemsVertical { get => _ReguaItemsVertical; set => ChangeProperty(ref _ReguaItemsVertical, value); }

        /// <summary>
        /// Horizontal ruler marks, filled by the horizontal ruler methods and emptied together with
        /// the vertical ones by OnReguaLimpar.
        /// </summary>
        public ObservableCollection<Model.Osciloscopio.DadosRegua> ReguaItemsHorizontal { get => _ReguaItemsHorizontal; set => ChangeProperty(ref _ReguaItemsHorizontal, value); }

        public AsyncDelegateCommand OnPerfilOnlineCommand { get => _OnPerfilOnlineCommand; set => ChangeProperty(ref _OnPerfilOnlineCommand, value); }

        public AsyncDelegateCommand OnHistoricoCommand { get => _OnHistoricoCommand; set => ChangeProperty(ref _OnHistoricoCommand, value); }

        /// <summary>
        /// Screen-wide state: Tela, RunStop, SingleAtivo, TotalTelas, history counters and display
        /// settings. ProcessaComando overwrites the device-reported parts on every header.
        /// </summary>
        public DadosOsciloscopio DadosOsciloscopio { get => _DadosOsciloscopio; set => ChangeProperty(ref _DadosOsciloscopio, value); }

        public DadosGrafico DadosGrafico { get => _DadosGrafico; set => ChangeProperty(ref _DadosGrafico, value); }

        /// <summary>
        /// DadosCanal1..3 are created once in the constructor and are not reassigned anywhere here,
        /// because _dadosCanais, DadosCanais and the history restore all hold or index these same
        /// instances.
        /// </summary>
        public DadosCanal DadosCanal1 { get => _DadosCanal1; set => ChangeProperty(ref _DadosCanal1, value); }

        public DadosCanal DadosCanal2 { get => _DadosCanal2; set => ChangeProperty(ref _DadosCanal2, value); }

        public DadosCanal DadosCanal3 { get => _DadosCanal3; set => ChangeProperty(ref _DadosCanal3, value); }

        /// <summary>
        /// The reference slots are DadosReferencia instances typed as DadosCanal, so
        /// AtualizaDadosCursor can pick them as a cursor source the same way it picks live
        /// channels.
        /// </summary>
        public DadosCanal DadosCanalRef1 { get => _DadosCanalRef1; set => ChangeProperty(ref _DadosCanalRef1, value); }

        public DadosCanal DadosCanalRef2 { get => _DadosCanalRef2; set => ChangeProperty(ref _DadosCanalRef2, value); }

        public DadosCanal DadosCanalRef3 { get => _DadosCanalRef3; set => ChangeProperty(ref _DadosCanalRef3, value); }

        public Referencia Referencia { get => _Referencia; set => ChangeProperty(ref _Referencia, value); }

        /// <summary>
        /// Holds the same three objects as DadosCanalRef1..3, typed as DadosReferencia so
        /// AtualizaReferencia can write EscalaTempo into them; indexes 0..2 map to Ref1..Ref3.
        /// </summary>
        public DadosReferencia[] DadosReferencias { get => _DadosReferencias; set => ChangeProperty(ref _DadosReferencias, value); }

        public DadosCanal DadosReferencia { get => _DadosReferencia; set => ChangeProperty(ref _DadosReferencia, value); }

        /// <summary>
        /// The channel whose panel is open, or null when none is open. MudarTela nulls it on every
        /// screen change, and the move, invert, measures and attenuation commands act on it.
        /// </summary>
        public DadosCanal DadosCanalSelecionado { get => _DadosCanalSelecionado; set => ChangeProperty(ref _DadosCanalSelecionado, value); }

        public DadosTempo DadosTempo { get => _DadosTempo; set => ChangeProperty(ref _DadosTempo, value); }

        public DadosTrigger DadosTrigger { get => _DadosTrigger; set => ChangeProperty(ref _DadosTrigger, value); }

        public DadosCursor DadosCursor { get => _DadosCursor; set => ChangeProperty(ref _DadosCursor, value); }

        /// <summary>
        /// Flat list of measures for all channels. Each entry carries its 1-based channel number,
        /// which AtualizarMedidas uses to index DadosCanais.
        /// </summary>
        public List<OsciloscopioMedidasCanal> MedidasSelecionadasCanal { get => _MedidasSelecionadasCanal; set => ChangeProperty(ref _MedidasSelecionadasCanal, value); }

        /// <summary>
        /// Which bottom button is active. Each panel command compares against it, so a second tap
        /// on the same button closes the panel through FecharMenu.
        /// </summary>
        public BotaoOsciloscopioAtivo BotaoAtivo { get => _BotaoAtivo; set => ChangeProperty(ref _BotaoAtivo, value); }

        /// <summary>
        /// Exposes _dadosCanais, the array of DadosCanal1..3 in channel order.
        /// </summary>
        public DadosCanal[] DadosCanais { get => _DadosCanais; set => ChangeProperty(ref _DadosCanais, value); }

        /// <summary>
        /// 1-based number of the channel whose panel or dialog is open. It starts at 0, and code
        /// that subtracts 1 to index _dadosCanais relies on it having been set first.
        /// </summary>
        public int CanalSelecionado { get => _CanalSelecionado; set => ChangeProperty(ref _CanalSelecionado, value); }

        /// <summary>
        /// A single presenter-level flag, flipped on each coupling command whatever channel is
        /// selected. The per-channel coupling state lives in DadosCanal.MudaAcoplamento and comes
        /// from the device.
        /// </summary>
        public bool MudaAcoplamento { get => _MudaAcoplamento; set => ChangeProperty(ref _MudaAcoplamento, value); }

        /// <summary>
        /// Button states for peak detect and peak filter. Each of the two commands clears the
        /// other's flag, and OnCanal1 and OnCanal2 reload both from the channel when its panel
        /// opens.
        /// </summary>
        public bool BotaoCanalMudaDetectaPico { get => _BotaoCanalMudaDetectaPico; set => ChangeProperty(ref _BotaoCanalMudaDetectaPico, value); }

        public bool BotaoCanalMudaFiltroPico { get => _BotaoCanalMudaFiltroPico; set => ChangeProperty(ref _BotaoCanalMudaFiltroPico, value); }

        public bool ExibirAmplitude { get => _ExibirAmplitude; set => ChangeProperty(ref _ExibirAmplitude, value); }

        public bool ExibirTempo { get => _ExibirTempo; set => ChangeProperty(ref _ExibirTempo, value); }

        /// <summary>
        /// Formatted cursor readouts, rebuilt by AtualizaDadosCursor from the numeric values it
        /// stores in DadosCursor.
        /// </summary>
        public string CursorFrequenciaDelta { get => _CursorFrequenciaDelta; set => ChangeProperty(ref _CursorFrequenciaDelta, value); }

        public string CursorTempoDelta { get => _CursorTempoDelta; set => ChangeProperty(ref _CursorTempoDelta, value); }

        public string CursorTensaoDeltaTipoTempo { get => _CursorTensaoDeltaTipoTempo; set => ChangeProperty(ref _CursorTensaoDeltaTipoTempo, value); }

        public string CursorTensaoDeltaAmplitude { get => _CursorTensaoDeltaAmplitude; set => ChangeProperty(ref _CursorTensaoDeltaAmplitude, value); }

        /// <summary>
        /// Amplitude cursor voltages as text, set only while amplitude cursors are shown.
        /// </summary>
        public string Cursor1TensaoAmplitude { get => _Cursor1TensaoAmplitude; set => ChangeProperty(ref _Cursor1TensaoAmplitude, value); }

        public string Cursor2TensaoAmplitude { get => _Cursor2TensaoAmplitude; set => ChangeProperty(ref _Cursor2TensaoAmplitude, value); }

        public string Cursor1Tempo { get => _Cursor1Tempo; set => ChangeProperty(ref _Cursor1Tempo, value); }

        public string Cursor2Tempo { get => _Cursor2Tempo; set => ChangeProperty(ref _Cursor2Tempo, value); }

        public string Cursor1TensaoTipoTempo { get => _Cursor1TensaoTipoTempo; set => ChangeProperty(ref _Cursor1TensaoTipoTempo, value); }

        public string Cursor2TensaoTipoTempo { get => _Cursor2TensaoTipoTempo; set => ChangeProperty(ref _Cursor2TensaoTipoTempo, value); }

        /// <summary>
        /// Per-reference visibility and labels set by ExibirReferencia. The Tempo and Tensao
        /// strings are built from each reference's stored scales, not from live channel data.
        /// </summary>
        public bool ExibirRef1 { get => _ExibirRef1; set => ChangeProperty(ref _ExibirRef1, value); }

        public string Ref1Tempo { get => _Ref1Tempo; set => ChangeProperty(ref _Ref1Tempo, value); }

        public string Ref1Tensao { get => _Ref1Tensao; set => ChangeProperty(ref _Ref1Tensao, value); }

        public bool Ref1Mover { get => _Ref1Mover; set => ChangeProperty(ref _Ref1Mover, value); }

        public bool ExibirRef2 { get => _ExibirRef2; set => ChangeProperty(ref _ExibirRef2, value); }

        public string Ref2Tempo { get => _Ref2Tempo; set => ChangeProperty(ref _Ref2Tempo, value); }

        public string Ref2Tensao { get => _Ref2Tensao; set => ChangeProperty(ref _Ref2Tensao, value); }

        public bool Ref2Mover { get => _Ref2Mover; set => ChangeProperty(ref _Ref2Mover, value); }

        public bool ExibirRef3 { get => _ExibirRef3; set => ChangeProperty(ref _ExibirRef3, value); }

        public string Ref3Tempo { get => _Ref3Tempo; set => ChangeProperty(ref _Ref3Tempo, value); }

        public string Ref3Tensao { get => _Ref3Tensao; set => ChangeProperty(ref _Ref3Tensao, value); }

        public bool Ref3Mover { get => _Ref3Mover; set => ChangeProperty(ref _Ref3Mover, value); }

        /// <summary>
        /// True while any reference is shown; ExibirReferencia sets this and ExibirAutor together
        /// from ExibirRef1..3.
        /// </summary>
        public bool ExibirRemover { get => _ExibirRemover; set => ChangeProperty(ref _ExibirRemover, value); }

        public bool ExibirAutor { get => _ExibirAutor; set => ChangeProperty(ref _ExibirAutor, value); }

        public object Teste { get => _Teste; set => ChangeProperty(ref _Teste, value); }

        public bool ExecucaoAutoCalibracao { get => _ExecucaoAutoCalibracao; set => ChangeProperty(ref _ExecucaoAutoCalibracao, value); }

        #region Variáveis de controle
        /// <summary>
        /// Bytes of one channel for one screen in a binary payload. AtualizaCanal reads 800 Int16
        /// samples per screen, 800 × 2 = 1600, and uses this value to seek to each channel's block.
        /// </summary>
        private const int BytesPorCanal = 1600;

        /// <summary>
        /// Packed per-channel scale indices from header field 5, one nibble per channel (bits 0-3
        /// for channel 1, 4-7 for channel 2, 8-11 for channel 3); a zero nibble means the channel
        /// is off. Point frames read it to know which channels to plot.
        /// </summary>
        private short _escalaTensao;

        private bool _botaoCanalMover;

        /// <summary>
        /// Staging area that a completed binary payload is copied into before decoding.
        /// OscUrcHandler only dequeues when the announced size fits, so a payload above 72000 bytes
        /// (45 channel-screens of 1600 bytes) is not decoded.
        /// </summary>
        private byte[] _dadosPaginas = new byte[72000];
        /// <summary>
        /// Accumulates the 200-byte chunks of a binary payload until its length equals
        /// _ultimoTamanho; a start frame clears it.
        /// </summary>
        private ByteQueue _buffer = new ByteQueue();

        /// <summary>
        /// Next sample slot, 0..799, for point-by-point frames. It wraps to 0 after 799, and it is
        /// reset when a full payload is decoded and when Run starts with a time scale index of 14
        /// or more.
        /// </summary>
        private int _posicaoRun;

        /// <summary>
        /// Taken once in the constructor; device commands and handler registration go through it,
        /// though a few places fetch the same service again from Aplicativo.
        /// </summary>
        private Core.Services.BluetoothService _btService;
        /// <summary>
        /// Raw text of the last header that announced a payload, kept so ProcessaComando can parse
        /// it once the payload has fully arrived.
        /// </summary>
        private string _ultimoArgumentos;
        /// <summary>
        /// Byte count announced by that header in field 10. The OscBinU branch compares the
        /// buffered length against it to know the payload is complete.
        /// </summary>
        private int _ultimoTamanho;
        /// <summary>
        /// Screen count, from field 9 of that same header.
        /// </summary>
        private int _ultimoTelas;
        /// <summary>
        /// Number of non-zero scale nibbles in that header: field 5 = 0x0103 has nibbles 3, 0 and
        /// 1, which gives 2.
        /// </summary>
        private int _ultimoQuantidadeCanais;

        /// <summary>
        /// Array of DadosCanal1..3 built in the constructor, indexed by channel number minus 1.
        /// </summary>
        private DadosCanal[] _dadosCanais;
        private List<DadosCanal> _listDadosCanais;

        /// <summary>
        /// Set once the device handlers are registered. Show checks it so handlers are not added
        /// twice, and RemoveHandlers clears it so a later Show registers them again.
        /// </summary>
        private bool _handlersSet;

        #endregion Variáveis de controle

        #region Dialogos
        /// <summary>
        /// Holds the voltage scale dialog only while that dialog is awaited. ProcessaComando checks
        /// this field for null and pushes the channel's live scale and auto-range into the open
        /// dialog. The other dialog fields follow the same pattern: set before the dialog is shown,
        /// nulled in finally.
        /// </summary>
        private OscDialogoEscalaTensaoPresenter dlgOscEscalaTensao;
        private OscDialogoAutoSetPresenter dlgOscAutoSet;
        private OscDialogoMedidasPresenter dlgOscMedidas;
        private OscDialogoCursorPresenter dlgOscDialogoCursor;
        private OscDialogoEscalaTempoPresenter dlgOscEscalaTempo;
        private OscDialogoAtenuacaoPresenter dlgOscAtenuacao;
        private OscDialogoSalvarReferenciaPresenter dlgOscSalvarRef;
        private OscDialogoReferenciaAutorPresenter dlgOscRefAutor;
        private OscDialogoPerfilOnlinePresenter dlgOscRefPerfil;
        private OscDialogoAutoCalibracaoPresenter dlgOscAutoCalibracao;
        private OscDialogoHistoricoPresenter dlgOscHistorico;
        private OscDialogoPresetPresenter dlgOscPreset;
        #endregion

        #region Bindings
        AsyncDelegateCommand _SairCommand;
        AsyncDelegateCommand _RunStopCommand;
        AsyncDelegateCommand _SingleCommand;
        AsyncDelegateCommand _AutoSetCommand;
        AsyncDelegateCommand _FecharMenuCommand;
        AsyncDelegateCommand _OnCanal1Command;
        AsyncDelegateCommand _OnCanal1MudaEscalaCommand;
        AsyncDelegateCommand _OnCanal1PresetCommand;
        AsyncDelegateCommand _OnCanal2Command;
        AsyncDelegateCommand _OnCanal2MudaEscalaCommand;
        AsyncDelegateCommand _OnCanal2PresetCommand;
        AsyncDelegateCommand _OnCanal3Command;
        AsyncDelegateCommand _OnCanal3MudaEscalaCommand;
        AsyncDelegateCommand _OnCanal3PresetCommand;
        AsyncDelegateCommand _CanalMoverCommand;
        AsyncDelegateCommand _CanalInverterOnOffCommand;
        AsyncDelegateCommand _CanalMudaAcoplamentoCommand;
        AsyncDelegateCommand _CanalMedidasCommand;
        AsyncDelegateCommand _CanalAtenuacaoCommand;
        AsyncDelegateCommand _CanalMudaDetectaPicoCommand;
        AsyncDelegateCommand _CanalMudaFiltroPicoCommand;
        AsyncDelegateCommand _OnCursorCommand;
        AsyncDelegateCommand _OnAtualizarDadosCursorCommand;
        AsyncDelegateCommand _OnTriggerCommand;
        AsyncDelegateCommand _OnTriggerAlvoCommand;
        AsyncDelegateCommand _OnTriggerForceCommand;
        AsyncDelegateCommand _OnTriggerMoverCommand;
        AsyncDelegateCommand _OnTriggerMudaTipoCommand;
        AsyncDelegateCommand _OnTriggerMudaModoCommand;
        AsyncDelegateCommand _OnTriggerMudaQuandoPulsoCommand;
        AsyncDelegateCommand _OnTriggerMudaInclinacaoCommand;
        AsyncDelegateCommand _OnTriggerAtualizaPosicaoCommand;
        AsyncDelegateCommand _OnTriggerAjustePosicaoMoverCommand;
        AsyncDelegateCommand _OnTriggerLengthSobeCommand;
        AsyncDelegateCommand _OnTriggerLengthDesceCommand;
        AsyncDelegateCommand _OnTriggerOrigemCommand;
        AsyncDelegateCommand _OnTriggerExibirLinhasCommand;
        AsyncDelegateCommand _OnTriggerNivel50Command;
        AsyncDelegateCommand _OnTempoCommand;
        AsyncDelegateCommand _OnTempoMoverCommand;
        AsyncDelegateCommand _OnTempoZerarCommand;
        AsyncDelegateCommand _OnTempoAjustePosicaoMoverCommand;
        AsyncDelegateCommand _OnConfiguracoesCommand;
        AsyncDelegateCommand _OnIncrementarTelasCommand;
        AsyncDelegateCommand _OnDecrementarTelasCommand;
        AsyncDelegateCommand _OnTemaGraficoCommand;
        AsyncDelegateCommand _OnGridOpacidadeCommand;
        AsyncDelegateCommand _OnEspessuraLinhaCanalCommand;
        AsyncDelegateCommand _OnAutoCalibracaoCommand;
        AsyncDelegateCommand _OnReferenciaCommand;
        AsyncDelegateCommand _OnReferenciaAbrirCommand;
        AsyncDelegateCommand _OnReferenciaSalvarCommand;
        AsyncDelegateCommand _OnReferenciaRemoverCommand;
        AsyncDelegateCommand _OnReferencia1MoverCommand;
        AsyncDelegateCommand _OnReferencia2MoverCommand;
        AsyncDelegateCommand _OnReferencia3MoverCommand;
        AsyncDelegateCommand _OnReferenciaAutorCommand;
        AsyncDelegateCommand _OnReguaCommand;
        AsyncDelegateCommand _OnReguaVerticalPrincipalCommand;
        AsyncDelegateCommand _OnReguaVerticalIntermediariaCommand;
        AsyncDelegateCommand _OnReguaLimparCommand;
        ObservableCollection<Model.Osciloscopio.DadosRegua> _ReguaItemsVertical;
        ObservableCollection<Model.Osciloscopio.DadosRegua> _ReguaItemsHorizontal;
        AsyncDelegateCommand _OnPerfilOnlineCommand;
        AsyncDelegateCommand _OnHistoricoCommand;
        DadosOsciloscopio _DadosOsciloscopio;
        DadosGrafico _DadosGrafico;
        DadosCanal _DadosCanal1;
        DadosCanal _DadosCanal2;
        DadosCanal _DadosCanal3;
        DadosCanal _DadosCanalRef1;
        DadosCanal _DadosCanalRef2;
        DadosCanal _DadosCanalRef3;
        Referencia _Referencia;
        DadosReferencia[] _DadosReferencias;
        DadosCanal _DadosReferencia;
        DadosCanal _DadosCanalSelecionado;
        DadosTempo _DadosTempo;
        DadosTrigger _DadosTrigger;
        DadosCursor _DadosCursor;
        List<OsciloscopioMedidasCanal> _MedidasSelecionadasCanal;
        BotaoOsciloscopioAtivo _BotaoAtivo;
        DadosCanal[] _DadosCanais;
        int _CanalSelecionado;
        bool _MudaAcoplamento;
        bool _BotaoCanalMudaDetectaPico;
        bool _BotaoCanalMudaFiltroPico;
        bool _ExibirAmplitude;
        bool _ExibirTempo;
        string _CursorFrequenciaDelta;
        string _CursorTempoDelta;
        string _CursorTensaoDeltaTipoTempo;
        string _CursorTensaoDeltaAmplitude;
        string _Cursor1TensaoAmplitude;
        string _Cursor2TensaoAmplitude;
        string _Cursor1Tempo;
        string _Cursor2Tempo;
        string _Cursor1TensaoTipoTempo;
        string _Cursor2TensaoTipoTempo;
        bool _ExibirRef1;
        string _Ref1Tempo;
        string _Ref1Tensao;
        bool _Ref1Mover;
        bool _ExibirRef2;
        string _Ref2Tempo;
        string _Ref2Tensao;
        bool _Ref2Mover;
        bool _ExibirRef3;
        string _Ref3Tempo;
        string _Ref3Tensao;
        bool _Ref3Mover;
        bool _ExibirRemover;
        bool _ExibirAutor;
        object _Teste;
        bool _ExecucaoAutoCalibracao;
        #endregion

        #region Historico
        /// <summary>
        /// Snapshots of screen state, taken by ProcessaComando for each frame that carried sample
        /// data and capped at 250 by recycling the oldest entry. OnHistorico shows them and
        /// AtualizaCanalHistorico restores one.
        /// </summary>
        private Queue<DadosHistorico> historicoCanal = new Queue<DadosHistorico>();
        #endregion

        /// <summary>
        /// Builds every model object before binding commands, so no handler sees a null model. The
        /// channel and reference objects are created first because the arrays built next hold these
        /// exact instances.
        /// </summary>
        public OsciloscopioPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            DadosOsciloscopio = new DadosOsciloscopio();
            DadosGrafico = new DadosGrafico();
            DadosTempo = new DadosTempo();
            DadosTrigger = new DadosTrigger();
            DadosCanal1 = new DadosCanal();
            DadosCanal2 = new DadosCanal();
            DadosCanal3 = new DadosCanal();
            DadosCanalSelecionado = new DadosCanal();

            // The list and the array are built after DadosCanal1..3 exist, so they contain the
            // same objects and a write through either path reaches the same channel.
            _listDadosCanais = new List<DadosCanal>();
            _listDadosCanais.Add(DadosCanal1);
            _listDadosCanais.Add(DadosCanal2);
            _listDadosCanais.Add(DadosCanal3);
            _dadosCanais = _listDadosCanais.ToArray();

            DadosCanais = _dadosCanais;

            // Created as DadosReferencia so the casts on the next line succeed; after that,
            // DadosCanalRef1..3 and DadosReferencias share objects.
            DadosCanalRef1 = new DadosReferencia();
            DadosCanalRef2 = new DadosReferencia();
            DadosCanalRef3 = new DadosReferencia();
            DadosReferencias = new DadosReferencia[] { (DadosReferencia)DadosCanalRef1, (DadosReferencia)DadosCanalRef2, (DadosReferencia)DadosCanalRef3 };
            Referencia = new Referencia();
            DadosCursor = new DadosCursor();
            MedidasSelecionadasCanal = new List<OsciloscopioMedidasCanal>();

            _posicaoRun = 0; 

            // Fetched once here; Show registers its handlers on this instance.
            _btService = Aplicativo.GetService<Core.Services.BluetoothService>();

            // No panel is open at start, so the first tap on any panel button opens it.
            BotaoAtivo = BotaoOsciloscopioAtivo.Nenhum;

            RunStopCommand = new AsyncDelegateCommand(OnRunStop);
            SingleCommand = new AsyncDelegateCommand(OnSingle);
            AutoSetCommand = new AsyncDelegateCommand(OnAutoSet);
            SairCommand = new AsyncDelegateCommand(OnSair);
            OnCanal1Command = new AsyncDelegateCommand(OnCanal1);
            // The scale and preset commands wrap a shared handler in a lambda that fixes the
            // channel number. The scale lambda also passes the channel object, which is read when
            // the command runs.
            OnCanal1MudaEscalaCommand = new AsyncDelegateCommand(() => OnCanalMudaEscala(1, DadosCanal1));
            OnCanal1PresetCommand = new AsyncDelegateCommand(() => OnPreset(1));
            OnCanal2Command = new AsyncDelegateCommand(OnCanal2);
            OnCanal2MudaEscalaCommand = new AsyncDelegateCommand(() => OnCanalMudaEscala(2, DadosCanal2));
            OnCanal2PresetCommand = new AsyncDelegateCommand(() => OnPreset(2));
            OnCanal3Command = new AsyncDelegateCommand(OnCanal3);
            OnCanal3MudaEscalaCommand = new AsyncDelegateCommand(() => OnCanalMudaEscala(3, DadosCanal3));
            OnCanal3PresetCommand = new AsyncDelegateCommand(() => OnPreset(3));
            CanalMoverCommand = new AsyncDelegateCommand(OnCanalMover);
            CanalInverterOnOffCommand = new AsyncDelegateCommand(OnCanalInverterOnOff);
            CanalMudaAcoplamentoCommand = new AsyncDelegateCommand(OnCanalMudaAcoplamento);
            CanalMedidasCommand = new AsyncDelegateCommand(OnCanalMedidas);
            CanalAtenuacaoCommand = new AsyncDelegateCommand(OnCanalAtenuacao);
            CanalMudaDetectaPicoCommand = new AsyncDelegateCommand(OnCanalMudaDetectaPico);
            CanalMudaFiltroPicoCommand = new AsyncDelegateCommand(OnCanalMudaFiltroPico);
            OnCursorCommand = new AsyncDelegateCommand(OnCursor);
            OnAtualizarDadosCursorCommand = new AsyncDelegateCommand(OnAtualizarDadosCursor);
            OnTriggerCommand = new AsyncDelegateCommand(OnTrigger);
            OnTriggerAlvoCommand = new AsyncDelegateCommand(OnTriggerAlvo);
            OnTriggerForceCommand = new AsyncDelegateCommand(OnTriggerForce);
            OnTriggerMoverCommand = new AsyncDelegateCommand(OnTriggerMover);
            OnTriggerMudaTipoCommand = new AsyncDelegateCommand(OnTriggerMudaTipo);
            OnTriggerMudaModoCommand = new AsyncDelegateCommand(OnTriggerMudaModo);
            OnTriggerMudaQuandoPulsoCommand = new AsyncDelegateCommand(OnTriggerMudaQuandoPulso);
            OnTriggerMudaInclinacaoCommand = new AsyncDelegateCommand(OnTriggerMudaInclinacao);
            OnTriggerAtualizaPosicaoCommand = new AsyncDelegateCommand(OnTriggerAtualizaPosicao);
            OnTriggerAjustePosicaoMoverCommand = new AsyncDelegateCommand(OnTriggerAjustePosicaoMover);
            OnTriggerLengthSobeCommand = new AsyncDelegateCommand(OnTriggerLengthSobe);
            OnTriggerLengthDesceCommand = new AsyncDelegateCommand(OnTriggerLengthDesce);
            // The trigger source button changes the trigger channel on the device through
            // OnTriggerCanalSelecionado.
            OnTriggerOrigemCommand = new AsyncDelegateCommand(OnTriggerCanalSelecionado);
            OnTriggerExibirLinhasCommand = new AsyncDelegateCommand(OnTriggerExibirLinhas);
            OnTriggerNivel50Command = new AsyncDelegateCommand(OnTriggerNivel50);
            OnTempoCommand = new AsyncDelegateCommand(OnTempo);
            OnTempoMoverCommand = new AsyncDelegateCommand(OnTempoMover);
            OnTempoZerarCommand = new AsyncDelegateCommand(OnTempoZerar);
            OnTempoAjustePosicaoMoverCommand = new AsyncDelegateCommand(OnTempoAjustePosicaoMover);
            OnConfiguracoesCommand = new AsyncDelegateCommand(OnConfiguracoes);
            // The screen count buttons map to the page handlers, which send TelaMais and
            // TelaMenos.
            OnIncrementarTelasCommand = new AsyncDelegateCommand(OnIncrementarPaginas);
            OnDecrementarTelasCommand = new AsyncDelegateCommand(OnDecrementarPaginas);
            OnGridOpacidadeCommand = new AsyncDelegateCommand(OnGridOpacidade);
            OnEspessuraLinhaCanalCommand = new AsyncDelegateCommand(OnEspessuraLinhaCanal);
            OnTemaGraficoCommand = new AsyncDelegateCommand(OnTemaGrafico);
            OnAutoCalibracaoCommand = new AsyncDelegateCommand(OnAutoCalibracao);
            OnReferenciaCommand = new AsyncDelegateCommand(OnReferencia);
            OnReferenciaAbrirCommand = new AsyncDelegateCommand(OnReferenciaAbrir);
            OnReferenciaSalvarCommand = new AsyncDelegateCommand(OnReferenciaSalvar);
            OnReferenciaRemoverCommand = new AsyncDelegateCommand(OnReferenciaRemover);
            OnReferenciaAutorCommand = new AsyncDelegateCommand(OnReferenciaAutor);
            OnPerfilOnlineCommand = new AsyncDelegateCommand(OnPerfilOnline);

            ReguaItemsVertical = new ObservableCollection<DadosRegua>();
            ReguaItemsHorizontal = new ObservableCollection<DadosRegua>();

            OnReguaCommand = new AsyncDelegateCommand(OnRegua);
            // Main marks can be added only while none exists, and intermediate marks only after
            // the main ones exist. The command evaluates these lambdas when asked, so they see the
            // current collection.
            OnReguaVerticalPrincipalCommand = new AsyncDelegateCommand(OnReguaVerticalPrincipal, ()=> !ReguaItemsVertical.Any(x=> x.Tipo == "P"));
            OnReguaVerticalIntermediariaCommand = new AsyncDelegateCommand(OnReguaVerticalIntermediaria, () => ReguaItemsVertical.Any(x => x.Tipo == "P"));
            OnReguaLimparCommand = new AsyncDelegateCommand(OnReguaLimpar);

            OnHistoricoCommand = new AsyncDelegateCommand(OnHistorico);
        }

        /// <summary>
        /// Opens the view and prepares acquisition in order: handlers first so no frame is missed,
        /// then an optional Run/Stop toggle, then the saved settings and the default measures.
        /// </summary>
        public async Task Show(bool requerRun)
        {
            await base.ShowView();

            // Every binary and header frame type shares OscUrcHandler, which dispatches on the
            // command; URC carries the disconnect notice and OscCanalPosUrc carries channel
            // positions.
            if (!_handlersSet)
            {
                _btService.AddHandler(ComandosBluetooth.OscConUrc, OscUrcHandler);
                _btService.AddHandler(ComandosBluetooth.OscBinP, OscUrcHandler);
                _btService.AddHandler(ComandosBluetooth.OscBinU, OscUrcHandler);
                _btService.AddHandler(ComandosBluetooth.OscBinS, OscUrcHandler);
                _btService.AddHandler(ComandosBluetooth.OscBinC, OscUrcHandler);
                _btService.AddHandler(ComandosBluetooth.OscBinCError, OscUrcHandler);
                _btService.AddHandler(ComandosBluetooth.URC, URCHandler);
                _btService.AddHandler(ComandosBluetooth.OscCanalPosUrc, OscCanalPosURCHandler);
                _handlersSet = true;
            }

            // RunStop is the same toggle command OnRunStop sends in both directions, so passing
            // true flips the device's current run state.
            if (requerRun)
            {
                await _btService.Osciloscopio.RunStop();
            }

            // CarregaConfiguracoes is async void, so Show does not wait for it. InicializarMedidas
            // runs as soon as that method reaches an await that does not complete at once, which
            // can be before the device has reported the restored scales.
            CarregaConfiguracoes();
            InicializarMedidas();
        }

        /// <summary>
        /// Only shows the view; handlers, settings and measures are left as they are.
        /// </summary>
        public Task ShowBack()
        {
            return this.ShowView();
        }

        /// <summary>
        /// Brings the device and the display in line with SettingsService by comparing each saved
        /// value with the current model and acting only on differences. App-only values are
        /// assigned directly. Device-owned values are sent as commands and come back through the
        /// next header.
        /// </summary>
        private async void CarregaConfiguracoes()
        {
            var setting = Aplicativo.GetService<SettingsService>();

            // Only an incoming header changes TotalTelas, so this loop keeps sending TelaMenos
            // until the device reports a single screen; with no answer from the device it keeps
            // looping.
            while(DadosOsciloscopio.TotalTelas > 1)
            {
                await _btService.Osciloscopio.TelaMenos();
            }

            // Display-only settings are assigned straight onto the model.
            if(setting.OpacidadeGrid != DadosOsciloscopio.OpacidadeGrid)
            {
                DadosOsciloscopio.OpacidadeGrid = setting.OpacidadeGrid;
            }

            if (setting.TemaGrafico != DadosOsciloscopio.TemaGrafico)
            {
                DadosOsciloscopio.TemaGrafico = setting.TemaGrafico;
            }

            if (setting.EspessuraLinhaCanal != DadosOsciloscopio.EspessuraLinhaCanal)
            {
                DadosOsciloscopio.EspessuraLinhaCanal = setting.EspessuraLinhaCanal;
            }
            

            // The trigger level carries a value, so it is sent whenever it differs; Tensao is cast
            // to int for the comparison.
            if(setting.TriggerTensao != (int)DadosTrigger.Tensao)
            {
                await _btService.Osciloscopio.TriggerNivel(setting.TriggerTensao);
            }

            // The type, mode, source and slope commands carry no value and change the device state
            // by one step, so each is sent once, and only when the saved state differs from the
            // reported one.
            if (setting.TriggerTipo != DadosTrigger.TipoPulso)
            {
                await _btService.Osciloscopio.TriggerMudaTipo();
            }

            if (setting.TriggerModo != DadosTrigger.Modo)
            {
                await _btService.Osciloscopio.TriggerMudaModo();
            }

            if (setting.TriggerCanalSelecionado != DadosTrigger.CanalSelecionado)
            {
                await _btService.Osciloscopio.TriggerCanalSelecionado();
            }

            if (setting.TriggerInclinacaoDescida != DadosTrigger.InclinacaoDescida)
            {
                await _btService.Osciloscopio.TriggerMudaInclinacao();
            }

            // Line display belongs to the local trigger overlay, so it is assigned rather than
            // sent.
            if (setting.TriggerExibirLinhas != DadosTrigger.ExibirLinha)
            {
                DadosTrigger.ExibirLinha = setting.TriggerExibirLinhas;
            }

            // Time and channel scales are sent as values and take effect once the device reports
            // them.
            if(setting.TempoEscala != DadosTempo.Escala)
            {
                await _btService.Osciloscopio.TempoMudaEscala(setting.TempoEscala);
            }

            if (setting.Ch1Escala != DadosCanal1.EscalaTensao)
            {
                await _btService.Osciloscopio.CanalMudaEscala(1, setting.Ch1Escala);
            }

            // Inversion, position and attenuation are assigned locally and are not sent to the
            // device.
            if (setting.Ch1Inverter != DadosCanal1.InverterOnOff)
            {
                DadosCanal1.InverterOnOff = setting.Ch1Inverter;
            }

            // Coupling, peak detect and peak filter are value-less commands like the trigger
            // flags, so each is sent once when the states differ.
            if (setting.Ch1AcoplamentoCA != DadosCanal1.MudaAcoplamento)
            {
                await _btService.Osciloscopio.CanalMudaAcoplamento(1);
            }

            if (setting.Ch1Posicao != DadosCanal1.Posicao)
            {
                DadosCanal1.Posicao = setting.Ch1Posicao;
            }

            if (setting.Ch1AtenuacaoModo != DadosCanal1.AtenuacaoModo)
            {
                DadosCanal1.AtenuacaoModo = setting.Ch1AtenuacaoModo;
            }

            if (setting.Ch1Atenuacao != DadosCanal1.Atenuacao)
            {
                DadosCanal1.Atenuacao = setting.Ch1Atenuacao;
            }

            if (setting.Ch1DetectaPico != DadosCanal1.MudaDetectaPico)
            {
                await _btService.Osciloscopio.CanalMudaDetectaPico(1);
            }

            if (setting.Ch1FiltroPico != DadosCanal1.MudaFiltroPico)
            {
                await _btService.Osciloscopio.CanalMudaFiltroPico(1);
            }

            if (setting.Ch2Escala != DadosCanal2.EscalaTensao)
            {
                await _btService.Osciloscopio.CanalMudaEscala(2, setting.Ch2Escala);
            }

            if (setting.Ch2Inverter != DadosCanal2.InverterOnOff)
            {
                DadosCanal2.InverterOnOff = setting.Ch2Inverter;
            }

            if (setting.Ch2AcoplamentoCA != DadosCanal2.MudaAcoplamento)
            {
                await _btService.Osciloscopio.CanalMudaAcoplamento(2);
            }

            if (setting.Ch2Posicao != DadosCanal2.Posicao)
            {
                DadosCanal2.Posicao = setting.Ch2Posicao;
            }

            if (setting.Ch2AtenuacaoModo != DadosCanal2.AtenuacaoModo)
            {
                DadosCanal2.AtenuacaoModo = setting.Ch2AtenuacaoModo;
            }

            if (setting.Ch2Atenuacao != DadosCanal2.Atenuacao)
            {
                DadosCanal2.Atenuacao = setting.Ch2Atenuacao;
            }

            if (setting.Ch2DetectaPico != DadosCanal2.MudaDetectaPico)
            {
                await _btService.Osciloscopio.CanalMudaDetectaPico(2);
            }

            if (setting.Ch2FiltroPico != DadosCanal2.MudaFiltroPico)
            {
                await _btService.Osciloscopio.CanalMudaFiltroPico(2);
            }

            // Channel 3 restores scale, inversion, coupling, position and attenuation; no peak
            // settings are read for it here, matching what SalvarConfiguracoes writes.
            if (setting.Ch3Escala != DadosCanal3.EscalaTensao)
            {
                await _btService.Osciloscopio.CanalMudaEscala(3, setting.Ch3Escala);
            }

            if (setting.Ch3Inverter != DadosCanal3.InverterOnOff)
            {
                DadosCanal3.InverterOnOff = setting.Ch3Inverter;
            }

            if (setting.Ch3AcoplamentoCA != DadosCanal3.MudaAcoplamento)
            {
                await _btService.Osciloscopio.CanalMudaAcoplamento(3);
            }

            if (setting.Ch3Posicao != DadosCanal3.Posicao)
            {
                DadosCanal3.Posicao = setting.Ch3Posicao;
            }

            if (setting.Ch3AtenuacaoModo != DadosCanal3.AtenuacaoModo)
            {
                DadosCanal3.AtenuacaoModo = setting.Ch3AtenuacaoModo;
            }

            if (setting.Ch3Atenuacao != DadosCanal3.Atenuacao)
            {
                DadosCanal3.Atenuacao = setting.Ch3Atenuacao;
            }

            // Cursor visibility, source and positions are local and assigned directly;
            // setting.CursorOrigem is stored as an int and cast back to CanalOrigem.
            if(setting.CursorExibirAmplitude != DadosCursor.ExibirCursorAmplitude)
            {
                DadosCursor.ExibirCursorAmplitude = setting.CursorExibirAmplitude;
            }

            if(setting.CursorExibirTempo != DadosCursor.ExibirCursorTempo)
            {
                DadosCursor.ExibirCursorTempo = setting.CursorExibirTempo;
            }

            if(setting.CursorOrigem != (int)DadosCursor.Origem)
            {
                DadosCursor.Origem = (CanalOrigem)setting.CursorOrigem;
            }

            if(setting.Cursor1PosicaoAmplitude != DadosCursor.Cursor1PosicaoAmplitude)
            {
                DadosCursor.Cursor1PosicaoAmplitude = setting.Cursor1PosicaoAmplitude;
            }

            if(setting.Cursor2PosicaoAmplitude != DadosCursor.Cursor2PosicaoAmplitude)
            {
                DadosCursor.Cursor2PosicaoAmplitude = setting.Cursor2PosicaoAmplitude;
            }

            if(setting.Cursor1PosicaoTempo != DadosCursor.Cursor1PosicaoTempo)
            {
                DadosCursor.Cursor1PosicaoTempo = setting.Cursor1PosicaoTempo;
            }

            if(setting.Cursor2PosicaoTempo != DadosCursor.Cursor2PosicaoTempo)
            {
                DadosCursor.Cursor2PosicaoTempo = setting.Cursor2PosicaoTempo;
            }

            // Redraws once, after all differences have been applied.
            View.AtualizarGrafico();
        }

        /// <summary>
        /// Writes the current screen state into SettingsService so the next CarregaConfiguracoes
        /// restores it. OnSair calls it before stopping acquisition.
        /// </summary>
        private void SalvarConfiguracoes()
        {
            var setting = Aplicativo.GetService<SettingsService>();

            setting.OpacidadeGrid = DadosOsciloscopio.OpacidadeGrid;
            setting.TemaGrafico = DadosOsciloscopio.TemaGrafico;
            setting.EspessuraLinhaCanal = DadosOsciloscopio.EspessuraLinhaCanal;

            // The trigger level is stored as an int, cast from DadosTrigger.Tensao.
            setting.TriggerTensao = (int)DadosTrigger.Tensao;
            setting.TriggerTipo = DadosTrigger.TipoPulso;
            setting.TriggerModo = DadosTrigger.Modo;
            setting.TriggerCanalSelecionado = DadosTrigger.CanalSelecionado;
            setting.TriggerInclinacaoDescida = DadosTrigger.InclinacaoDescida;
            setting.TriggerExibirLinhas = DadosTrigger.ExibirLinha;

            setting.TempoEscala = DadosTempo.Escala;

            setting.Ch1Escala = DadosCanal1.EscalaTensao;
            setting.Ch1Inverter = DadosCanal1.InverterOnOff;
            setting.Ch1AcoplamentoCA = DadosCanal1.MudaAcoplamento;
            setting.Ch1Posicao = DadosCanal1.Posicao;
            setting.Ch1AtenuacaoModo = DadosCanal1.AtenuacaoModo;
            setting.Ch1Atenuacao = DadosCanal1.Atenuacao;
            setting.Ch1DetectaPico = DadosCanal1.MudaDetectaPico;
            setting.Ch1FiltroPico = DadosCanal1.MudaFiltroPico;

            setting.Ch2Escala = DadosCanal2.EscalaTensao;
            setting.Ch2Inverter = DadosCanal2.InverterOnOff;
            setting.Ch2AcoplamentoCA = DadosCanal2.MudaAcoplamento;
            setting.Ch2Posicao = DadosCanal2.Posicao;
            setting.Ch2AtenuacaoModo = DadosCanal2.AtenuacaoModo;
            setting.Ch2Atenuacao = DadosCanal2.Atenuacao;
            setting.Ch2DetectaPico = DadosCanal2.MudaDetectaPico;
            setting.Ch2FiltroPico = DadosCanal2.MudaFiltroPico;

            setting.Ch3Escala = DadosCanal3.EscalaTensao;
            setting.Ch3Inverter = DadosCanal3.InverterOnOff;
            setting.Ch3AcoplamentoCA = DadosCanal3.MudaAcoplamento;
            setting.Ch3Posicao = DadosCanal3.Posicao;
            setting.Ch3AtenuacaoModo = DadosCanal3.AtenuacaoModo;
            setting.Ch3Atenuacao = DadosCanal3.Atenuacao;

            setting.CursorExibirAmplitude = DadosCursor.ExibirCursorAmplitude;
            setting.CursorExibirTempo = DadosCursor.ExibirCursorTempo;
            setting.CursorOrigem = (int)DadosCursor.Origem;
            setting.Cursor1PosicaoAmplitude = DadosCursor.Cursor1PosicaoAmplitude;
            setting.Cursor2PosicaoAmplitude = DadosCursor.Cursor2PosicaoAmplitude;
            setting.Cursor1PosicaoTempo = DadosCursor.Cursor1PosicaoTempo;
            setting.Cursor2PosicaoTempo = DadosCursor.Cursor2PosicaoTempo;
        }
        
        /// <summary>
        /// Recomputes the text of every selected measure from the current samples, then drops the
        /// measures of any channel whose scale index is 0, which ProcessaComando treats as channel
        /// off.
        /// </summary>
        private void AtualizarMedidas()
        {
            if (MedidasSelecionadasCanal.Count > 0)
            {
                // A copy: the screen's start fills the list on the UI thread while frames already arrive.
                foreach (var medida in MedidasSelecionadasCanal.ToList())
                {
                    // Canal is 1-based, hence the minus 1; a Canal outside 1..3 would throw here.
                    medida.Valor = CalculaMedidasSelecionada(DadosCanais[medida.Canal - 1], medida.Medida);
                }

                // Removal iterates a ToList copy, because removing from a List while enumerating
                // it throws InvalidOperationException.
                if (_dadosCanais[0].EscalaTensao == 0)
                {
                    foreach (var medida in MedidasSelecionadasCanal.Where(x => x.Canal == 1).ToList())
                    {
                        MedidasSelecionadasCanal.Remove(medida);
                    }
                }

                if (_dadosCanais[1].EscalaTensao == 0)
                {
                    foreach (var medida in MedidasSelecionadasCanal.Where(x => x.Canal == 2).ToList())
                    {
                        MedidasSelecionadasCanal.Remove(medida);
                    }
                }

                if (_dadosCanais[2].EscalaTensao == 0)
                {
                    foreach (var medida in MedidasSelecionadasCanal.Where(x => x.Canal == 3).ToList())
                    {
                        MedidasSelecionadasCanal.Remove(medida);
                    }
                }
            }
        }
        
        /// <summary>
        /// Rebuilds the top status texts: the trigger summary, the screen count and the history
        /// fill.
        /// </summary>
        private void AtualizaDadosSuperior()
        {
            var strings = Core.Aplicativo.Instance.GetService<IStringsService>();

            // With trigger channel 0, the trigger text is left as it was.
            if (DadosTrigger.CanalSelecionado > 0)
            {
                // Maps trigger channel 1 to DadosCanal1, 2 to DadosCanal2 and anything else to
                // DadosCanal3.
                DadosCanal canal = DadosTrigger.CanalSelecionado == 1 ? DadosCanal1 : DadosTrigger.CanalSelecionado == 2 ? DadosCanal2 : DadosCanal3;

                DadosGrafico.TriggerCanalInvertido = canal.InverterOnOff;

                // The text is label, channel, edge word and level, followed by the trigger status.
                // The edge word has four cases: falling with pulse gives negative polarity,
                // falling alone gives falling slope, rising with pulse gives positive polarity,
                // and rising alone gives rising slope. With AtenuacaoModo 1 the level is formatted
                // as voltage, Tensao × Atenuacao (2 × 10 shows 20); otherwise it is formatted as
                // current, Tensao / Atenuacao (200 / 100 shows 2).
                DadosGrafico.DadosSuperiorTrigger = strings.GetString("oscTrigger") + ": " + OsciloscopioUtil.FormataCanalSelecionado(DadosTrigger.CanalSelecionado) + " " + (DadosTrigger.InclinacaoDescida ? DadosTrigger.TipoPulso ? strings.GetString("oscTriggerPolaridadeNegativa") : strings.GetString("oscTriggerInclinacaoDescida") : DadosTrigger.TipoPulso ? strings.GetString("oscTriggerPolaridadePositiva") : strings.GetString("oscTriggerInclinacaoSubida")) + " " +
                (canal.AtenuacaoModo == 1 ?
                OsciloscopioUtil.FormataTensao(DadosTrigger.Tensao * canal.Atenuacao)
                : OsciloscopioUtil.FormataCorrenteSemDecimal(DadosTrigger.Tensao / canal.Atenuacao))+ " " + OsciloscopioUtil.FormataTriggerStatus(DadosTrigger.Status);
            }

            // The screen count text is empty while TotalTelas is 0.
            DadosGrafico.DadosSuperiorTelas = DadosOsciloscopio.TotalTelas > 0 ? string.Format("{0}: {1}", strings.GetString("oscTelas"), DadosOsciloscopio.TotalTelas) : "";
            // History fill is shown against 250 entries, the queue cap: 125 entries give 125 / 250
            // × 100 = 50 %, followed by the raw count in brackets.
            DadosGrafico.DadosSuperiorHistorico = DadosOsciloscopio.TotalHistorico > 0 ? string.Format("{0}: {1} % ({2})", strings.GetString("oscHistorico"), Math.Round(((float)DadosOsciloscopio.TotalHistorico / 250 * 100), 2), DadosOsciloscopio.TotalHistorico) : strings.GetString("oscHistorico") + ": 0 %";
        }

        /// <summary>
        /// Rebuilds the bottom labels. Each channel shows its scale, plus the attenuation factor
        /// such as " (10x)" for AtenuacaoModo 1, or shows Off when it is off or has no samples yet.
        /// The time scale label follows.
        /// </summary>
        private void AtualizaDadosInferior()
        {
            var strings = Core.Aplicativo.Instance.GetService<IStringsService>();

            DadosGrafico.DadosInferiorCanal1 = DadosCanal1.OnOff && DadosCanal1.Valores != null ? strings.GetString("oscCanal1") + ": " + OsciloscopioUtil.RetornaTensao(DadosCanal1.EscalaTensao, DadosCanal1.AtenuacaoModo, DadosCanal1.Atenuacao) + (DadosCanal1.AtenuacaoModo == 1 ? string.Format(" ({0}x)", DadosCanal1.Atenuacao) : "") : strings.GetString("oscCanal1") + ": Off";
            DadosGrafico.DadosInferiorCanal2 = DadosCanal2.OnOff && DadosCanal2.Valores != null ? strings.GetString("oscCanal2") + ": " + OsciloscopioUtil.RetornaTensao(DadosCanal2.EscalaTensao, DadosCanal2.AtenuacaoModo, DadosCanal2.Atenuacao) + (DadosCanal2.AtenuacaoModo == 1 ? string.Format(" ({0}x)", DadosCanal2.Atenuacao) : "") : strings.GetString("oscCanal2") + ": Off";
            DadosGrafico.DadosInferiorCanal3 = DadosCanal3.OnOff && DadosCanal3.Valores != null ? strings.GetString("oscCanal3") + ": " + OsciloscopioUtil.RetornaTensao(DadosCanal3.EscalaTensao, DadosCanal3.AtenuacaoModo, DadosCanal3.Atenuacao) + (DadosCanal3.AtenuacaoModo == 1 ? string.Format(" ({0}x)", DadosCanal3.Atenuacao) : "") : strings.GetString("oscCanal3") + ": Off";
            DadosGrafico.DadosInferiorTempo = strings.GetString("oscTempoEscala") + ": " + OsciloscopioUtil.RetornaTempo(DadosTempo.Escala);
        }
        
        /// <summary>
        /// Resets the measures to the defaults: minimum, maximum and mean for each channel whose
        /// scale index is not 0, in channel order.
        /// </summary>
        private void InicializarMedidas()
        {
            foreach (var exclui in MedidasSelecionadasCanal.ToList())
            {
                MedidasSelecionadasCanal.Remove(exclui);
            }

            if (DadosCanal1.EscalaTensao != 0)
            {
                carregaMedidasPadrao(DadosCanal1, 1);
            }

            if (DadosCanal2.EscalaTensao != 0)
            {
                carregaMedidasPadrao(DadosCanal2, 2);
            }

            if (DadosCanal3.EscalaTensao != 0)
            {
                carregaMedidasPadrao(DadosCanal3, 3);
            }
        }

        /// <summary>
        /// Adds three measures for one channel, each computed once now; later frames refresh them
        /// through AtualizarMedidas.
        /// </summary>
        private void carregaMedidasPadrao(DadosCanal dadosCanal, int canal)
        {
            var minimo = new OsciloscopioMedidasCanal(canal, Medidas.Minimo);
            var maximo = new OsciloscopioMedidasCanal(canal, Medidas.Maximo);
            var media = new OsciloscopioMedidasCanal(canal, Medidas.Media);
            minimo.Valor = CalculaMedidasSelecionada(dadosCanal, minimo.Medida);
            maximo.Valor = CalculaMedidasSelecionada(dadosCanal, maximo.Medida);
            media.Valor = CalculaMedidasSelecionada(dadosCanal, media.Medida);
            MedidasSelecionadasCanal.Add(minimo);
            MedidasSelecionadasCanal.Add(maximo);
            MedidasSelecionadasCanal.Add(media);
        }

        /// <summary>
        /// Leaves the screen in order: saves settings first so the saved state is the one on
        /// screen, stops Run if it is on, sends Stop, drops the history, then closes through
        /// Fechar, which removes the handlers.
        /// </summary>
        private async Task OnSair()
        {
            // Another guarded command in progress makes this tap a no-op.
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                SalvarConfiguracoes();
                // RunStop toggles, so it is sent only while running; sending it while stopped
                // would start acquisition.
                if (DadosOsciloscopio.RunStop)
                {
                    await _btService.Osciloscopio.RunStop();
                }

                // Stop is sent whether or not Run was on.
                await _btService.Osciloscopio.Stop();

                // Dequeues until the queue is empty, so the history is not kept across visits.
                if (historicoCanal.Count > 0)
                {
                    do
                    {
                        historicoCanal.Dequeue();
                    } while (historicoCanal.Count != 0);
                }

                Fechar();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Toggles acquisition. When starting (RunStop false) with a time scale index of 14 or
        /// more, it first resets the point position and marks the first 800 slots of each channel
        /// empty, so point-by-point frames draw on a blank trace.
        /// </summary>
        private async Task OnRunStop()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                if (!DadosOsciloscopio.RunStop && DadosTempo.Escala >= 14)
                {
                    _posicaoRun = 0;
                    // Int32.MinValue is the empty marker: CarregaValores writes it ahead of the
                    // trace and OnTriggerNivel50 skips it. The loop assumes each channel already
                    // has at least 800 values.
                    for (int i = 0; i < 800; i++)
                    {
                        DadosCanal1.Valores[i].hi = DadosCanal1.Valores[i].low = Int32.MinValue;
                        DadosCanal2.Valores[i].hi = DadosCanal2.Valores[i].low = Int32.MinValue;
                        DadosCanal3.Valores[i].hi = DadosCanal3.Valores[i].low = Int32.MinValue;
                    }
                }
                await _btService.Osciloscopio.RunStop();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Asks the device for a single capture; the resulting state arrives as a header.
        /// </summary>
        private async Task OnSingle()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.Single();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Runs auto set: shows the type dialog and waits for it to close, sends the chosen type as
        /// an int, then adjusts channel 1 locally according to the type.
        /// </summary>
        private async Task OnAutoSet()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                // Closes any open panel first. This also clears ExibirMenuPinca, which the clamp
                // branch then sets again.
                FecharMenu();
                IStringsService StringService = Aplicativo.GetService<IStringsService>();

                this.dlgOscAutoSet = Aplicativo.GetPresenter<OscDialogoAutoSetPresenter>();
                await dlgOscAutoSet.Show(WaitForClose: true);

                // Read after the dialog has closed; the dialog reference is dropped in finally.
                AutoSetTipo tipo = this.dlgOscAutoSet.Tipo;

                await _btService.Osciloscopio.AutoSet((int)tipo);
                // Clamp type: channel 1 gets AtenuacaoModo 1, attenuation 10000 and position 2048,
                // the clamp menu opens and channel 1 becomes selected. The measures are then
                // replaced by channel 1's maximum alone.
                if (tipo == AutoSetTipo.Pinca)
                {
                    DadosCanal1.AtenuacaoModo = 1;
                    DadosCanal1.Atenuacao = 10000;
                    DadosCanal1.Posicao = 2048;
                    DadosOsciloscopio.ExibirMenuPinca = true;

                    DadosCanalSelecionado = DadosCanal1;
                    CanalSelecionado = 1;

                    foreach (var exclui in MedidasSelecionadasCanal.ToList())
                    {
                        MedidasSelecionadasCanal.Remove(exclui);
                    }

                    // The maximum is added only if channel 1's scale index is non-zero at this
                    // moment.
                    if (DadosCanal1.EscalaTensao != 0)
                    {
                        var maximo = new OsciloscopioMedidasCanal(1, Medidas.Maximo);
                        maximo.Valor = CalculaMedidasSelecionada(DadosCanal1, maximo.Medida);
                        MedidasSelecionadasCanal.Add(maximo);
                       
                    }
                }
                else if (tipo == AutoSetTipo.Generico)
                {
                    // Generic type: channel 1 goes back to factor 1, the clamp menu is hidden, no
                    // channel is selected and the default measures return.
                    DadosCanal1.AtenuacaoModo = 1;
                    DadosCanal1.Atenuacao = 1;
                    DadosOsciloscopio.ExibirMenuPinca = false;
                    DadosCanalSelecionado = null;
                    InicializarMedidas();
                }
            }
            finally
            {
                // Cleared even on exceptions, so no stale dialog reference remains.
                dlgOscAutoSet = null;
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Closes whatever panel is open and clears the active button, so the next panel tap opens
        /// a panel rather than closing one.
        /// </summary>
        private void FecharMenu()
        {
            MudarTela(TelaOsciloscopio.Nenhum);
            BotaoAtivo = BotaoOsciloscopioAtivo.Nenhum;
        }

        /// <summary>
        /// Applies an attenuation to the channel in CanalSelecionado and redraws; with no channel
        /// selected (0), only the redraw happens. It takes the shared guard, so a call made while
        /// another guarded command runs is ignored.
        /// </summary>
        public void AtualizaAtenuacao(int atenuacaoModo, int atenuacao)
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                if (this.CanalSelecionado == 1)
                {
                    DadosCanal1.AtenuacaoModo = atenuacaoModo;
                    DadosCanal1.Atenuacao = atenuacao;
                }
                if (this.CanalSelecionado == 2)
                {
                    DadosCanal2.AtenuacaoModo = atenuacaoModo;
                    DadosCanal2.Atenuacao = atenuacao;
                }
                if (this.CanalSelecionado == 3)
                {
                    DadosCanal3.AtenuacaoModo = atenuacaoModo;
                    DadosCanal3.Atenuacao = atenuacao;
                }
                View.AtualizarGrafico();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Switches the visible panel and cancels every drag and target mode, so no move mode from
        /// the previous panel stays armed.
        /// </summary>
        private void MudarTela(TelaOsciloscopio tela)
        {
            DadosOsciloscopio.Tela = tela;
            // Drops the selected channel; the channel panels set it again after calling this.
            DadosCanalSelecionado = null; // limpa todas do canal
            DadosTrigger.PosicaoAlvo = false;
            DadosTrigger.PosicaoMover = false;
            DadosCursor.Cursor1PosicaoAlvoAmplitude = false;
            DadosCursor.Cursor2PosicaoAlvoAmplitude = false;
            DadosCursor.Cursor1MoverAmplitude = false;
            DadosCursor.Cursor2MoverAmplitude = false;
            DadosCursor.Cursor1PosicaoAlvoTempo = false;
            DadosCursor.Cursor2PosicaoAlvoTempo = false;
            DadosCursor.Cursor1MoverTempo = false;
            DadosCursor.Cursor2MoverTempo = false;
            // The trigger overlay is on only while the trigger panel is open.
            DadosTrigger.OnOff = tela == TelaOsciloscopio.Trigger;
            DadosTempo.PosicaoMover = false;
            DadosOsciloscopio.ExibirMenuPinca = false;
        }

        /// <summary>
        /// Opens the trigger panel, or closes it when it is already the active one.
        /// </summary>
        private Task OnTrigger()
        {
            if (BotaoAtivo != BotaoOsciloscopioAtivo.Trigger)
            {
                MudarTela(TelaOsciloscopio.Trigger);
                BotaoAtivo = BotaoOsciloscopioAtivo.Trigger;
            }
            else
            {
                FecharMenu();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Toggles trigger target mode and cancels the trigger and time move modes.
        /// </summary>
        private Task OnTriggerAlvo()
        {
            DadosTrigger.PosicaoAlvo = !DadosTrigger.PosicaoAlvo;
            DadosTrigger.PosicaoMover = false;
            DadosTempo.PosicaoMover = false;
            // A horizontally scrolled view is reset to the start and redrawn.
            if(DadosOsciloscopio.PosicaoInicialCanalHorizontal > 0)
            {
                DadosOsciloscopio.PosicaoInicialCanalHorizontal = 0;
                View.AtualizarGrafico();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Forces a trigger on the device; no local state changes.
        /// </summary>
        private async Task OnTriggerForce()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.TriggerForce();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Toggles trigger level dragging and cancels time dragging and target mode, so only one
        /// drag is active.
        /// </summary>
        private Task OnTriggerMover()
        {
            DadosTrigger.PosicaoMover = !DadosTrigger.PosicaoMover;
            DadosTempo.PosicaoMover = false;
            DadosTrigger.PosicaoAlvo = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The trigger type, mode, pulse condition and slope commands carry no value; the new state
        /// is read from the next header.
        /// </summary>
        private async Task OnTriggerMudaTipo()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.TriggerMudaTipo();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        private async Task OnTriggerMudaModo()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.TriggerMudaModo();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        private async Task OnTriggerMudaQuandoPulso()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.TriggerMudaQuandoPulso();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        private async Task OnTriggerMudaInclinacao()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.TriggerMudaInclinacao();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }
        
        /// <summary>
        /// Sends the level and horizontal time staged in DadosTrigger.TensaoAtualizar and
        /// TempoAtualizar, then leaves target mode, so each target placement is sent once.
        /// </summary>
        private async Task OnTriggerAtualizaPosicao()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.TriggerNivel(DadosTrigger.TensaoAtualizar);
                await _btService.Osciloscopio.TempoHorizontal(DadosTrigger.TempoAtualizar);
                DadosTrigger.PosicaoAlvo = false;
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Sends only the staged level and leaves target mode as it is.
        /// </summary>
        private async Task OnTriggerAjustePosicaoMover()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.TriggerNivel(DadosTrigger.TensaoAtualizar);
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Steps the trigger length: 1 is sent for up, and the down command sends 255.
        /// </summary>
        private async Task OnTriggerLengthSobe()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.TriggerLength(1);
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        private async Task OnTriggerLengthDesce()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.TriggerLength(255);
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }
        
        /// <summary>
        /// Sends the trigger source command; the new source comes back in header field 6.
        /// </summary>
        private async Task OnTriggerCanalSelecionado()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.TriggerCanalSelecionado();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Toggles the time and trigger lines together. Each flag flips its own value, so if the
        /// two ever differ they stay different.
        /// </summary>
        private Task OnTriggerExibirLinhas()
        {
            if (!this.AsyncLock(guardKey))
            {
                return Task.CompletedTask;
            }

            try
            {
                DadosTempo.ExibirLinha = !DadosTempo.ExibirLinha;
                DadosTrigger.ExibirLinha = !DadosTrigger.ExibirLinha;
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the trigger level to the middle of the trigger channel's trace. It averages the
        /// highest hi and the lowest low among filled samples, takes the absolute value, and
        /// converts from sample units to level units by dividing by 512 over the scale's entry in
        /// tensoesValor.
        /// </summary>
        private async Task OnTriggerNivel50()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                var total = 512;
                // Integer maths: a max hi of 600 and a min low of -200 give |400| / 2 = 200. Slots
                // holding Int32.MinValue are skipped; if none remain, Max throws
                // InvalidOperationException and finally still releases the guard.
                // DadosTrigger.CanalSelecionado must be 1..3 to index the array.
                var valorInvertidoAbs = Math.Abs(_dadosCanais[DadosTrigger.CanalSelecionado - 1].Valores.Where(x => x.hi != int.MinValue).Max(x => x.hi) + _dadosCanais[DadosTrigger.CanalSelecionado - 1].Valores.Where(x => x.low > int.MinValue).Min(x => x.low)) / 2;
                // value / (512 / t) equals value × t / 512 for the table entry t, truncated by the
                // int cast.
                var metade = (int)(valorInvertidoAbs / (total / (double)OsciloscopioUtil.tensoesValor[_dadosCanais[DadosTrigger.CanalSelecionado - 1].EscalaTensao]));
                await _btService.Osciloscopio.TriggerNivel(metade);
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Opens channel 1's panel: selects the channel, loads its peak button states and marks Ch1
        /// active; a second tap closes the panel. MudarTela runs first because it clears
        /// DadosCanalSelecionado.
        /// </summary>
        private Task OnCanal1()
        {
            if (BotaoAtivo != BotaoOsciloscopioAtivo.Ch1)
            {
                MudarTela(TelaOsciloscopio.Canal1);
                CanalSelecionado = 1;
                DadosCanalSelecionado = DadosCanal1;
                BotaoCanalMudaFiltroPico = DadosCanal1.MudaFiltroPico;
                BotaoCanalMudaDetectaPico = DadosCanal1.MudaDetectaPico;
                BotaoAtivo = BotaoOsciloscopioAtivo.Ch1;
            }
            else
            {
                FecharMenu();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the voltage scale dialog for a channel. CanalSelecionado is set first because
        /// ProcessaComando uses it to choose which channel's live scale it pushes into this dialog
        /// while the dialog is open.
        /// </summary>
        private async Task OnCanalMudaEscala(int canal, DadosCanal dadosCanal)
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                IStringsService stringService = Aplicativo.GetService<IStringsService>();
                this.CanalSelecionado = canal;

                // Held in the field only while ShowAsync is awaited; finally clears it, which
                // stops those live updates.
                this.dlgOscEscalaTensao = Aplicativo.GetPresenter<OscDialogoEscalaTensaoPresenter>();
                await this.dlgOscEscalaTensao.ShowAsync(stringService.GetString("oscEscalaTensao", new object[] { this.CanalSelecionado }), dadosCanal, CanalSelecionado);
            }
            finally
            {
                this.dlgOscEscalaTensao = null;
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Shows the preset list for a channel. When the user confirms a preset, it applies the
        /// preset's attenuation locally, sends its channel scale and time scale to the device, and
        /// redraws.
        /// </summary>
        private async Task OnPreset(int canal)
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                var stringService = Aplicativo.GetService<IStringsService>();

                var listaPreset = OsciloscopioUtil.RetornaPresets(stringService);

                this.dlgOscPreset = Aplicativo.GetPresenter<OscDialogoPresetPresenter>();
                await dlgOscPreset.ShowAsync(stringService.GetString("oscPresetCanal", new object[] { canal }), listaPreset, canal);
                // Cancelling, or confirming with no selection, changes nothing.
                if (this.dlgOscPreset.Resultado && this.dlgOscPreset.PresetSelecionado != null)
                {
                    var preset = this.dlgOscPreset.PresetSelecionado;

                    var atenuacaoModo = preset.AtenuacaoModo;
                    var atenuacao = preset.Atenuacao;

                    // Only channel numbers 1..3 change attenuation; the scale command is sent with
                    // whatever channel number was passed.
                    if(canal == 1)
                    {
                        DadosCanal1.AtenuacaoModo = atenuacaoModo;
                        DadosCanal1.Atenuacao = atenuacao;
                    }
                    if(canal == 2)
                    {
                        DadosCanal2.AtenuacaoModo = atenuacaoModo;
                        DadosCanal2.Atenuacao = atenuacao;
                    }
                    if(canal == 3)
                    {
                        DadosCanal3.AtenuacaoModo = atenuacaoModo;
                        DadosCanal3.Atenuacao = atenuacao;
                    }

                    // The scales are sent as values and take effect once the device reports them
                    // back.
                    await Aplicativo.GetService<BluetoothService>().Osciloscopio.CanalMudaEscala(canal, preset.EscalaTensao);
                    await Aplicativo.GetService<BluetoothService>().Osciloscopio.TempoMudaEscala(preset.EscalaTempo);

                    View.AtualizarGrafico();
                }
            }
            finally
            {
                this.dlgOscPreset = null;
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Same as OnCanal1, for channel 2.
        /// </summary>
        private Task OnCanal2()
        {
            if (BotaoAtivo != BotaoOsciloscopioAtivo.Ch2)
            {
                MudarTela(TelaOsciloscopio.Canal2);
                CanalSelecionado = 2;
                DadosCanalSelecionado = DadosCanal2;
                BotaoCanalMudaFiltroPico = DadosCanal2.MudaFiltroPico;
                BotaoCanalMudaDetectaPico = DadosCanal2.MudaDetectaPico;
                BotaoAtivo = BotaoOsciloscopioAtivo.Ch2;
            }
            else
            {
                FecharMenu();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Same as OnCanal1, for channel 3, except that the peak button states are not reloaded.
        /// </summary>
        private Task OnCanal3()
        {
            if (BotaoAtivo != BotaoOsciloscopioAtivo.Ch3)
            {
                MudarTela(TelaOsciloscopio.Canal3);
                CanalSelecionado = 3;
                DadosCanalSelecionado = DadosCanal3;
                BotaoAtivo = BotaoOsciloscopioAtivo.Ch3;
            }
            else
            {
                FecharMenu();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Toggles move mode on the selected channel, which requires DadosCanalSelecionado to be
        /// non-null. Turning move mode off also deselects the channel.
        /// </summary>
        private Task OnCanalMover()
        {
            DadosCanalSelecionado.Mover = !DadosCanalSelecionado.Mover;
            DadosCanalSelecionado = DadosCanalSelecionado.Mover ? DadosCanalSelecionado : null;
            // Resets horizontal scrolling to the start and redraws, as the other move modes do.
            if (DadosOsciloscopio.PosicaoInicialCanalHorizontal > 0)
            {
                DadosOsciloscopio.PosicaoInicialCanalHorizontal = 0;
                View.AtualizarGrafico();
            }

            BotaoCanalMover = BotaoCanalMover ? BotaoCanalMover : false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Flips inversion on the selected channel locally; the device is not told about inversion.
        /// </summary>
        private async Task OnCanalInverterOnOff()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                DadosCanalSelecionado.InverterOnOff = !DadosCanalSelecionado.InverterOnOff;
                // When that channel is also the trigger source, the level is negated, so 100
                // becomes -100 and the level mirrors around zero with the trace.
                if (DadosTrigger.CanalSelecionado == CanalSelecionado)
                {
                    await _btService.Osciloscopio.TriggerNivel((int)DadosTrigger.Tensao * -1);
                }
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Sends the coupling toggle for the selected channel. The channel's own flag is updated
        /// from the next header, while the presenter-level MudaAcoplamento flips here.
        /// </summary>
        private async Task OnCanalMudaAcoplamento()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.CanalMudaAcoplamento(CanalSelecionado);
                MudaAcoplamento = MudaAcoplamento ? false : true;
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Lets the user pick the measures for the selected channel. The current picks are passed
        /// in; on confirmation, that channel's entries are replaced by new ones computed against
        /// DadosCanalSelecionado, and other channels' entries stay.
        /// </summary>
        private async Task OnCanalMedidas()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                // Only the Medidas values of the selected channel go to the dialog as its
                // preselection.
                var selecionadas = this.MedidasSelecionadasCanal.Where(m => m.Canal == this.CanalSelecionado).Select(m => m.Medida).ToList();

                IStringsService stringService = Aplicativo.GetService<IStringsService>();

                this.dlgOscMedidas = Aplicativo.GetPresenter<OscDialogoMedidasPresenter>();
                var concluido = await this.dlgOscMedidas.ShowAsync(stringService.GetString("oscCanalMedidasTitulo", new object[] { this.CanalSelecionado }), selecionadas);
                // Cancelling returns inside try, so the guard and the dialog field are still
                // released in finally.
                if (!concluido)
                {
                    return;
                }

                foreach (var medida in this.MedidasSelecionadasCanal.Where(x => x.Canal == CanalSelecionado).ToList())
                {
                    this.MedidasSelecionadasCanal.Remove(medida);
                }

                if (this.dlgOscMedidas.MedidasSelecionadas.Count > 0)
                {
                    var adicionar = this.dlgOscMedidas.MedidasSelecionadas.Select(m => new OsciloscopioMedidasCanal(this.CanalSelecionado, m)).ToList();

                    foreach (var medida in adicionar)
                    {   
                        medida.Valor = CalculaMedidasSelecionada(DadosCanalSelecionado, medida.Medida);
                        this.MedidasSelecionadasCanal.Add(medida);
                    }
                }
                // Redraws even when the channel's measures were all removed.
                View.AtualizarGrafico();
            }
            finally
            {
                this.dlgOscMedidas = null;
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Opens the attenuation dialog for the selected channel with its current values. This
        /// command is not guarded and returns the dialog's own task.
        /// </summary>
        private Task OnCanalAtenuacao()
        {
            var stringService = Aplicativo.GetService<IStringsService>();
            this.dlgOscAtenuacao = Aplicativo.GetPresenter<OscDialogoAtenuacaoPresenter>();
            return this.dlgOscAtenuacao.ShowAsync(stringService.GetString("oscDialogoAtenuacao_titulo", new object[] { CanalSelecionado }), DadosCanalSelecionado.AtenuacaoModo, DadosCanalSelecionado.Atenuacao);
        }

        /// <summary>
        /// Sends the peak detect toggle and flips its button state. The peak filter button is
        /// cleared, keeping at most one of the two buttons on.
        /// </summary>
        private async Task OnCanalMudaDetectaPico()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.CanalMudaDetectaPico(CanalSelecionado);
                BotaoCanalMudaDetectaPico = BotaoCanalMudaDetectaPico ? false : true;
                BotaoCanalMudaFiltroPico = false;
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Mirror of OnCanalMudaDetectaPico, with the roles of the two flags swapped.
        /// </summary>
        private async Task OnCanalMudaFiltroPico()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.CanalMudaFiltroPico(CanalSelecionado);
                BotaoCanalMudaFiltroPico = BotaoCanalMudaFiltroPico ? false : true;
                BotaoCanalMudaDetectaPico = false;
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Turns one measure of a channel into display text. Amplitude measures are formatted as
        /// current when AtenuacaoModo is not 1 and as voltage when it is; time-based measures use
        /// DadosTempo.
        /// </summary>
        private string CalculaMedidasSelecionada(DadosCanal canal, Medidas medida)
        {
           if (medida == Medidas.Maximo)
            {
                // For an inverted channel the two are swapped: the maximum comes from
                // CalculaMedidaTensaoMinimo and the minimum from CalculaMedidaTensaoMaximo.
                if (canal.InverterOnOff)
                {
                    if(canal.AtenuacaoModo != 1)
                        return OsciloscopioUtil.FormataCorrente(OsciloscopioUtil.CalculaMedidaTensaoMinimo(canal.Valores, canal.EscalaTensao, canal.AtenuacaoModo, canal.Atenuacao));
                    else
                        return OsciloscopioUtil.FormataTensao(OsciloscopioUtil.CalculaMedidaTensaoMinimo(canal.Valores, canal.EscalaTensao, canal.AtenuacaoModo, canal.Atenuacao));
                }
                else
                {
                    if (canal.AtenuacaoModo != 1)
                        return OsciloscopioUtil.FormataCorrente(OsciloscopioUtil.CalculaMedidaTensaoMaximo(canal.Valores, canal.EscalaTensao, canal.AtenuacaoModo, canal.Atenuacao));
                    else
                        return OsciloscopioUtil.FormataTensao(OsciloscopioUtil.CalculaMedidaTensaoMaximo(canal.Valores, canal.EscalaTensao, canal.AtenuacaoModo, canal.Atenuacao));
                }
            }
            else if (medida == Medidas.Minimo)
            {
                if (canal.InverterOnOff)
                {
                    if (canal.AtenuacaoModo != 1)
                        return OsciloscopioUtil.FormataCorrente(OsciloscopioUtil.CalculaMedidaTensaoMaximo(canal.Valores, canal.EscalaTensao, canal.AtenuacaoModo, canal.Atenuacao));
                    else
                        return OsciloscopioUtil.FormataTensao(OsciloscopioUtil.CalculaMedidaTensaoMaximo(canal.Valores, canal.EscalaTensao, canal.AtenuacaoModo, canal.Atenuacao));
                }
                else
                {
                    if (canal.AtenuacaoModo != 1)
                        return OsciloscopioUtil.FormataCorrente(OsciloscopioUtil.CalculaMedidaTensaoMinimo(canal.Valores, canal.EscalaTensao, canal.AtenuacaoModo, canal.Atenuacao));
                    else
                        return OsciloscopioUtil.FormataTensao(OsciloscopioUtil.CalculaMedidaTensaoMinimo(canal.Valores, canal.EscalaTensao, canal.AtenuacaoModo, canal.Atenuacao));
                }
            }
            else if (medida == Medidas.RMS)
            {
                // RMS, peak-to-peak and mean are computed the same way whether or not the channel
                // is inverted.
                if (canal.AtenuacaoModo != 1)
                    return OsciloscopioUtil.FormataCorrente(OsciloscopioUtil.CalculaMedidaTensaoRMS(canal.Valores, canal.EscalaTensao, canal.AtenuacaoModo, canal.Atenuacao));
                else
                    return OsciloscopioUtil.FormataTensao(OsciloscopioUtil.CalculaMedidaTensaoRMS(canal.Valores, canal.EscalaTensao, canal.AtenuacaoModo, canal.Atenuacao));
            }
            else if (medida == Medidas.TensaoPP)
            {
                if (canal.AtenuacaoModo != 1)
                    return OsciloscopioUtil.FormataCorrente(OsciloscopioUtil.CalculaMedidaTensaoPP(canal.Valores, canal.EscalaTensao, canal.AtenuacaoModo, canal.Atenuacao));
                else
                    return OsciloscopioUtil.FormataTensao(OsciloscopioUtil.CalculaMedidaTensaoPP(canal.Valores, canal.EscalaTensao, canal.AtenuacaoModo, canal.Atenuacao));
            }
            else if (medida == Medidas.Media)
            {
                if (canal.AtenuacaoModo != 1)
                    return OsciloscopioUtil.FormataCorrente(OsciloscopioUtil.CalculaMedidaTensaoMedia(canal.Valores, canal.EscalaTensao, canal.AtenuacaoModo, canal.Atenuacao));
                else
                    return OsciloscopioUtil.FormataTensao(OsciloscopioUtil.CalculaMedidaTensaoMedia(canal.Valores, canal.EscalaTensao, canal.AtenuacaoModo, canal.Atenuacao));
            }
            else if (medida == Medidas.Frequencia)
            {
                // Frequency passes 0 in the place where period and duty pass DadosTempo.Posicao.
                return OsciloscopioUtil.FormataFrequencia(OsciloscopioUtil.CalculaMedidaFrequecia(canal.Valores, DadosTempo.Escala, 0));
            }
            else if (medida == Medidas.Periodo)
            {
                return OsciloscopioUtil.FormataTempo(OsciloscopioUtil.CalculaMedidaPeriodo(canal.Valores, DadosTempo.Escala, DadosTempo.Posicao));
            }
            else if (medida == Medidas.DutyPlus)
            {
                return OsciloscopioUtil.FormataPorcentagem(OsciloscopioUtil.CalculaMedidaDutyPlus(canal.Valores, DadosTempo.Escala, DadosTempo.Posicao));
            }
            else if (medida == Medidas.DutyLess)
            {
                return OsciloscopioUtil.FormataPorcentagem(OsciloscopioUtil.CalculaMedidaDutyLess(canal.Valores, DadosTempo.Escala, DadosTempo.Posicao));
            }
            else
            {
                // Any Medidas value not listed above throws ArgumentException.
                throw new ArgumentException("Parametro inválido!");
            }
        }

        /// <summary>
        /// Returns the live channels that are on, always in Ch1, Ch2, Ch3 order; references are
        /// never included.
        /// </summary>
        List<CanalOrigem> RetornaCanaisAtivos()
        {
            var canais = new List<CanalOrigem>();
            if(DadosCanal1.OnOff)
            {
                canais.Add(CanalOrigem.Ch1);
            }
            if (DadosCanal2.OnOff)
            {
                canais.Add(CanalOrigem.Ch2);
            }
            if (DadosCanal3.OnOff)
            {
                canais.Add(CanalOrigem.Ch3);
            }
            return canais;
        }

        /// <summary>
        /// Opens the cursor dialog when at least one channel is on, passing the current cursor
        /// model, the active channels and the visibility flags; otherwise it shows the
        /// activate-a-channel message.
        /// </summary>
        private async Task OnCursor()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                var strings = Aplicativo.GetService<IStringsService>();
                if (RetornaCanaisAtivos().Count > 0)
                {
                    this.dlgOscDialogoCursor = Aplicativo.GetPresenter<OscDialogoCursorPresenter>();
                    await dlgOscDialogoCursor.ShowAsync(strings.GetString("oscCursorOrigemTitulo"), DadosCursor, RetornaCanaisAtivos(), DadosCursor.ExibirCursorAmplitude, DadosCursor.ExibirCursorTempo);
                }
                else
                {
                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscReferenciaErroAtiveCanal"));
                }
            }
            finally
            {
                this.dlgOscDialogoCursor = null;
                this.AsyncRelease(guardKey);
            }
        }

        private Task OnAtualizarDadosCursor()
        {
            AtualizaDadosCursor();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Puts the amplitude cursors back at 2048 and 2558; this runs each time amplitude cursors
        /// are toggled.
        /// </summary>
        private Task ZerarPosicaoCursorAmplitude()
        {
            DadosCursor.Cursor1PosicaoAmplitude = 2048;  
            DadosCursor.Cursor2PosicaoAmplitude = 2558; 
            return Task.CompletedTask;
        }

        /// <summary>
        /// Puts the time cursors back at 400 and 500; this runs each time time cursors are toggled.
        /// </summary>
        private Task ZerarPosicaoCursorTempo()
        {
            DadosCursor.Cursor1PosicaoTempo = 400;  
            DadosCursor.Cursor2PosicaoTempo = 500; 
            return Task.CompletedTask;
        }

        /// <summary>
        /// Recomputes cursor values and readouts against the source named in DadosCursor.Origem.
        /// The time part and the amplitude part each run only while those cursors are shown.
        /// </summary>
        public void AtualizaDadosCursor()
        {
            // Fallback for an Origem outside the six cases: a fresh DadosCanal with no data.
            var dadosCanalSelecionado = new DadosCanal();

            switch(DadosCursor.Origem)
            {
                case CanalOrigem.Ch1:
                    dadosCanalSelecionado = DadosCanal1;
                    break;
                case CanalOrigem.Ch2:
                    dadosCanalSelecionado = DadosCanal2;
                    break;
                case CanalOrigem.Ch3:
                    dadosCanalSelecionado = DadosCanal3;
                    break;
                case CanalOrigem.Ref1:
                    dadosCanalSelecionado = DadosCanalRef1;
                    break;
                case CanalOrigem.Ref2:
                    dadosCanalSelecionado = DadosCanalRef2;
                    break;
                case CanalOrigem.Ref3:
                    dadosCanalSelecionado = DadosCanalRef3;
                    break;
            }

            if(DadosCursor.ExibirCursorTempo)
            {
                // Time cursor positions become times through the time scale and the horizontal
                // position, and the trace voltage at each position is read from the source
                // channel.
                DadosCursor.Cursor1Tempo = OsciloscopioUtil.CalculaPosicaoTempo(DadosTempo.Escala, DadosCursor.Cursor1PosicaoTempo, DadosTempo.Posicao);
                DadosCursor.Cursor2Tempo = OsciloscopioUtil.CalculaPosicaoTempo(DadosTempo.Escala, DadosCursor.Cursor2PosicaoTempo, DadosTempo.Posicao);

                DadosCursor.Cursor1TempoTensao = OsciloscopioUtil.CalculaPosicaoTensao(DadosCursor.Cursor1PosicaoTempo, dadosCanalSelecionado);
                DadosCursor.Cursor2TempoTensao = OsciloscopioUtil.CalculaPosicaoTensao(DadosCursor.Cursor2PosicaoTempo, dadosCanalSelecionado);

                // Deltas are absolute, so the readouts do not depend on which cursor is on the
                // left.
                DadosCursor.CursorTensaoDeltaTipoTempo = Math.Abs(DadosCursor.Cursor1TempoTensao - DadosCursor.Cursor2TempoTensao);
                DadosCursor.TempoDelta = Math.Abs(DadosCursor.Cursor1Tempo - DadosCursor.Cursor2Tempo);
                // Frequency is the reciprocal of the time span divided by 1,000,000: times of 100
                // and 600 give 500 / 1,000,000 = 0.0005, and 1 / 0.0005 = 2000. Equal times give a
                // zero span, and the float division yields infinity rather than an exception.
                DadosCursor.FrequenciaDelta = 1 / (Math.Abs(DadosCursor.Cursor2Tempo - DadosCursor.Cursor1Tempo) / 1000000f);

                Cursor1Tempo = OsciloscopioUtil.FormataTempo(DadosCursor.Cursor1Tempo);
                Cursor2Tempo = OsciloscopioUtil.FormataTempo(DadosCursor.Cursor2Tempo);
                Cursor1TensaoTipoTempo = OsciloscopioUtil.FormataTensao(DadosCursor.Cursor1TempoTensao);
                Cursor2TensaoTipoTempo = OsciloscopioUtil.FormataTensao(DadosCursor.Cursor2TempoTensao);

                CursorFrequenciaDelta = OsciloscopioUtil.FormataFrequenciaDelta(Aplicativo.GetService<IStringsService>(), DadosCursor.FrequenciaDelta);
                CursorTempoDelta = OsciloscopioUtil.FormataTempoDelta(Aplicativo.GetService<IStringsService>(), DadosCursor.TempoDelta);
                CursorTensaoDeltaTipoTempo = OsciloscopioUtil.FormataTensaoDelta(Aplicativo.GetService<IStringsService>(), DadosCursor.CursorTensaoDeltaTipoTempo);
            }
            if(DadosCursor.ExibirCursorAmplitude)
            {
                // Amplitude cursors use the reference-aware conversion, unlike the voltages read
                // at the time cursors.
                DadosCursor.Cursor1TensaoAmplitude = OsciloscopioUtil.CalculaPosicaoTensaoComReferencia(DadosCursor.Cursor1PosicaoAmplitude, dadosCanalSelecionado);
                DadosCursor.Cursor2TensaoAmplitude = OsciloscopioUtil.CalculaPosicaoTensaoComReferencia(DadosCursor.Cursor2PosicaoAmplitude, dadosCanalSelecionado);

                DadosCursor.CursorTensaoDeltaAmplitude = Math.Abs(DadosCursor.Cursor1TensaoAmplitude - DadosCursor.Cursor2TensaoAmplitude);

                Cursor1TensaoAmplitude = OsciloscopioUtil.FormataTensao(DadosCursor.Cursor1TensaoAmplitude);
                Cursor2TensaoAmplitude = OsciloscopioUtil.FormataTensao(DadosCursor.Cursor2TensaoAmplitude);
                CursorTensaoDeltaAmplitude = OsciloscopioUtil.FormataTensaoDelta(Aplicativo.GetService<IStringsService>(), DadosCursor.CursorTensaoDeltaAmplitude);
            }
        }

        /// <summary>
        /// Toggles time cursors, resets their positions whichever way the toggle goes, recomputes
        /// the readouts and redraws.
        /// </summary>
        public void CursorExibirTempo()
        {
            DadosCursor.ExibirCursorTempo = !DadosCursor.ExibirCursorTempo;
            ZerarPosicaoCursorTempo();
            AtualizaDadosCursor();
            View.AtualizarGrafico();
        }

        /// <summary>
        /// Same sequence as CursorExibirTempo, for the amplitude cursors.
        /// </summary>
        public void CursorExibirAmplitude()
        {
            DadosCursor.ExibirCursorAmplitude = !DadosCursor.ExibirCursorAmplitude;
            ZerarPosicaoCursorAmplitude();
            AtualizaDadosCursor();
            View.AtualizarGrafico();
        }

        /// <summary>
        /// Changes the cursor source and recomputes the readouts; no redraw is requested.
        /// </summary>
        public void CursorOrigem(CanalOrigem origem)
        {
            DadosCursor.Origem = origem;
            AtualizaDadosCursor();
        }

        /// <summary>
        /// Opens or closes the settings panel, like the other panel buttons.
        /// </summary>
        private Task OnConfiguracoes()
        {
            if (BotaoAtivo != BotaoOsciloscopioAtivo.Configuracaoes)
            {
                MudarTela(TelaOsciloscopio.Configuracoes);
                BotaoAtivo = BotaoOsciloscopioAtivo.Configuracaoes;
            }
            else
            {
                FecharMenu();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Toggles only the ruler button. Unlike the other panels it does not call MudarTela on
        /// opening, so the current Tela and move modes stay; closing still goes through FecharMenu.
        /// </summary>
        private Task OnRegua()
        {
            if (BotaoAtivo != BotaoOsciloscopioAtivo.Regua)
            {
                BotaoAtivo = BotaoOsciloscopioAtivo.Regua;
            }
            else
            {
                FecharMenu();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Adds a screen on the device; TotalTelas changes when the next header reports it.
        /// </summary>
        private async Task OnIncrementarPaginas()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.TelaMais();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Removes a screen on the device, reported back the same way.
        /// </summary>
        private async Task OnDecrementarPaginas()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.TelaMenos();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        #region Dialog - Configurações

        /// <summary>
        /// Saves the grid opacity staged in OpacidadeGridAtualizar to settings and redraws;
        /// DadosOsciloscopio.OpacidadeGrid itself is not written here.
        /// </summary>
        private Task OnGridOpacidade()
        {
            if (!this.AsyncLock(guardKey))
            {
                return Task.CompletedTask;
            }

            try
            {
                var setting = Aplicativo.GetService<SettingsService>();
                setting.OpacidadeGrid = DadosOsciloscopio.OpacidadeGridAtualizar;
                View.AtualizarGrafico();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Persists the line thickness already on the model, then redraws.
        /// </summary>
        private Task OnEspessuraLinhaCanal()
        {
            if (!this.AsyncLock(guardKey))
            {
                return Task.CompletedTask;
            }

            try
            {
                var setting = Aplicativo.GetService<SettingsService>();
                setting.EspessuraLinhaCanal = DadosOsciloscopio.EspessuraLinhaCanal;
                View.AtualizarGrafico();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Flips the chart theme between 1 and 2 in both the model and the settings.
        /// </summary>
        private Task OnTemaGrafico()
        {
            if (!this.AsyncLock(guardKey))
            {
                return Task.CompletedTask;
            }

            try
            {
                var setting = Aplicativo.GetService<SettingsService>();
                // 1 becomes 2, while 2 and any other value become 1.
                DadosOsciloscopio.TemaGrafico = setting.TemaGrafico = DadosOsciloscopio.TemaGrafico == 1 ? 2 : 1;
                View.AtualizarGrafico();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Asks for confirmation, then runs the 0 V calibration with AutoCalibracaoEmExecucao set
        /// for the duration of the call.
        /// </summary>
        private async Task OnAutoCalibracao()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                IStringsService stringService = Aplicativo.GetService<IStringsService>();

                this.dlgOscAutoCalibracao = Aplicativo.GetPresenter<OscDialogoAutoCalibracaoPresenter>();
                var executar = await this.dlgOscAutoCalibracao.ShowAsync(stringService.GetString("oscAutoCalibracao"));
                if (executar)
                {
                    this.DadosGrafico.AutoCalibracaoEmExecucao = true;
                    await _btService.Osciloscopio.Calibra0V(); // calibracao 0v
                    this.DadosGrafico.AutoCalibracaoEmExecucao = false;
                }
            }
            finally
            {
                this.dlgOscAutoCalibracao = null;
                this.AsyncRelease(guardKey);
            }
        }

        #endregion

        #region Dialog - Tempo

        /// <summary>
        /// Opens the time scale dialog, then sends whatever Escala the dialog holds after closing,
        /// even an unchanged one.
        /// </summary>
        private async Task OnTempo()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                IStringsService stringsService = Aplicativo.GetService<IStringsService>();

                this.dlgOscEscalaTempo = Aplicativo.GetPresenter<OscDialogoEscalaTempoPresenter>();
                await this.dlgOscEscalaTempo.ShowAsync(stringsService.GetString("oscEscalaTempo", new object[] { CanalSelecionado }), this.DadosTempo.Escala);

                int escala = this.dlgOscEscalaTempo.Escala;
                await _btService.Osciloscopio.TempoMudaEscala(escala);
                // Cursor times depend on the scale, so the readouts are refreshed now;
                // DadosTempo.Escala may still hold the old scale until the next header, whose
                // ProcessaComando calls AtualizaDadosCursor again.
                if (DadosCursor.ExibirCursorAmplitude || DadosCursor.ExibirCursorTempo)
                {
                    AtualizaDadosCursor();
                }
            }
            finally
            {
                this.dlgOscEscalaTempo = null;
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Toggles horizontal dragging, cancels trigger dragging and target mode, and resets
        /// horizontal scroll to the start with a redraw.
        /// </summary>
        private Task OnTempoMover()
        {
            DadosTempo.PosicaoMover = !DadosTempo.PosicaoMover;
            DadosTrigger.PosicaoMover = false;
            DadosTrigger.PosicaoAlvo = false;
            if (DadosOsciloscopio.PosicaoInicialCanalHorizontal > 0)
            {
                DadosOsciloscopio.PosicaoInicialCanalHorizontal = 0;
                View.AtualizarGrafico();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sends horizontal time position 400.
        /// </summary>
        private async Task OnTempoZerar()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.TempoHorizontal(400);
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Sends the horizontal time staged in DadosTrigger.TempoAtualizar; the trigger model holds
        /// the staged time for both time and trigger drags.
        /// </summary>
        private async Task OnTempoAjustePosicaoMover()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                await _btService.Osciloscopio.TempoHorizontal(DadosTrigger.TempoAtualizar);
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        #endregion

        #region Dialog - Referência

        /// <summary>
        /// Opens or closes the reference panel.
        /// </summary>
        private Task OnReferencia()
        {
            if (BotaoAtivo != BotaoOsciloscopioAtivo.Referencia)
            {
                MudarTela(TelaOsciloscopio.Referencia);
                BotaoAtivo = BotaoOsciloscopioAtivo.Referencia;
            }
            else
            {
                FecharMenu();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the reference browser screen.
        /// </summary>
        private async Task OnReferenciaAbrir()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                OscAbrirReferenciaPresenter presenter = Aplicativo.GetPresenter<OscAbrirReferenciaPresenter>();
                await presenter.Show();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Saves the current traces as a reference. Acquisition is stopped first so the samples
        /// handed to the dialog are not overwritten by new frames.
        /// </summary>
        private async Task OnReferenciaSalvar()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                var strings = Aplicativo.GetService<IStringsService>();

                if (DadosOsciloscopio.RunStop)
                {
                    await this._btService.Osciloscopio.RunStop();
                }

                List<CanalOrigem> canaisAtivos = RetornaCanaisAtivos();

                // RetornaCanaisAtivos only returns live channels, so this is true exactly when the
                // list is empty; the return inside try still releases the guard.
                if (!canaisAtivos.Any(x => x == CanalOrigem.Ch1 || x == CanalOrigem.Ch2 || x == CanalOrigem.Ch3))
                {
                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscReferenciaErroAtiveCanal"));
                    return;
                }

                dlgOscSalvarRef = Aplicativo.GetPresenter<OscDialogoSalvarReferenciaPresenter>();
                // Passes the live channel array, the time scale, the horizontal start and the
                // firmware version text, or an empty string when no version is known.
                await dlgOscSalvarRef.ShowAsync(canaisAtivos, _dadosCanais, DadosTempo.Escala, DadosOsciloscopio.PosicaoInicialCanalHorizontal, _btService.VersaoFirmware != null ? _btService.VersaoFirmware.ToString() : "");
            }
            finally
            {
                this.dlgOscSalvarRef = null;
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Hides all three references and refreshes their labels. ExibirReferencia also hides the
        /// author and remove buttons, since no reference is shown any more.
        /// </summary>
        private Task OnReferenciaRemover()
        {
            DadosReferencias[0].OnOff = false;
            DadosReferencias[1].OnOff = false;
            DadosReferencias[2].OnOff = false;
            ExibirReferencia(DadosReferencias[0], CanalOrigem.Ref1);
            ExibirReferencia(DadosReferencias[1], CanalOrigem.Ref2);
            ExibirReferencia(DadosReferencias[2], CanalOrigem.Ref3);
            logger.Debug("OnReferenciaRemoverCommand - View.AtualizarGrafico()");
            View.AtualizarGrafico();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows the author of the loaded reference. For an online reference it first checks that
        /// this scanner's licence is active and fetches the author's profile by the reference's
        /// serial; any failure along the way ends the command.
        /// </summary>
        private async Task OnReferenciaAutor()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                var strings = Aplicativo.GetService<IStringsService>();
                var api = Aplicativo.GetService<WebApiService>();
                var scanner = Aplicativo.GetService<SettingsService>().SerialScanner;
                if (Referencia.Status == Dados.Osciloscopio.StatusReferencia.Online)
                {
                    var verificaLicenca = await api.VerificaLicencaAtivaAsync(scanner);
                    // Only the three listed errors stop here; every other result goes on to the
                    // profile lookup.
                    switch (verificaLicenca)
                    {
                        case WebApiService.OscVerificaLicencaAtiva.ErroConexao:
                            await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscReferenciaErroConexao"));
                            return;
                        case WebApiService.OscVerificaLicencaAtiva.LicencaInativa:
                            await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscLicencaInativa"));
                            return;
                        case WebApiService.OscVerificaLicencaAtiva.ErroNaoTratado:
                            await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscReferenciaErroNaoTratado"));
                            return;
                    }

                    var objPerfilOnline = new Result<Model.Osciloscopio.PerfilOnline>();
                    if (await api.RetornaPerfilOnlineAsync(Referencia.Serial, objPerfilOnline))
                    {
                        Referencia.PerfilOnline = objPerfilOnline.Value;
                    }
                    else
                    {
                        // A failed profile fetch returns without a message.
                        return;
                    }
                }
                dlgOscRefAutor = Aplicativo.GetPresenter<OscDialogoReferenciaAutorPresenter>();
                await dlgOscRefAutor.ShowAsync(Referencia);
            }
            finally
            {
                dlgOscRefAutor = null;
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Edits this scanner's online profile. It checks the licence, fetches the profile, and
        /// fills the dialog from it or from the local database; on confirmation it stores the
        /// result locally and uploads it. Exceptions are caught and shown with their message.
        /// </summary>
        private async Task OnPerfilOnline()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                var strings = Aplicativo.GetService<IStringsService>();
                var api = Aplicativo.GetService<WebApiService>();
                var scanner = Aplicativo.GetService<SettingsService>().SerialScanner;

                var verificaLicenca = await api.VerificaLicencaAtivaAsync(scanner);
                switch (verificaLicenca)
                {
                    case WebApiService.OscVerificaLicencaAtiva.ErroConexao:
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscReferenciaErroConexao"));
                        return;
                    case WebApiService.OscVerificaLicencaAtiva.LicencaInativa:
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscLicencaInativa"));
                        return;
                    case WebApiService.OscVerificaLicencaAtiva.ErroNaoTratado:
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscReferenciaErroNaoTratado"));
                        return;
                }

                    // The dialog presenter is fetched before the lookup but shown only if the
                    // lookup succeeds.
                    var objPerfilOnline = new Result<Model.Osciloscopio.PerfilOnline>();
                    dlgOscRefPerfil = Aplicativo.GetPresenter<OscDialogoPerfilOnlinePresenter>();

                    if (await api.RetornaPerfilOnlineAsync(scanner, objPerfilOnline))
                    {
                        string caminhoFotoLocal = "";
                        Dados.Osciloscopio.PerfilOnline perfil;
                        // A successful call that returns no profile falls back to the local record
                        // for this scanner, or to a blank one.
                        if (objPerfilOnline.Value == null)
                        {
                            // The session is disposed without CommitChanges, so a blank record
                            // created here is not stored; only its fields are copied into the
                            // model.
                            using (var session = new UnitOfWork(Aplicativo.Database.UserDataLayer))
                            {
                                perfil = session.FindObject<Dados.Osciloscopio.PerfilOnline>(Dados.Osciloscopio.PerfilOnline.Fields.Scanner == scanner);
                                if (perfil == null)
                                {
                                    perfil = new Dados.Osciloscopio.PerfilOnline(session);
                                }
                                objPerfilOnline.Value = new Model.Osciloscopio.PerfilOnline();
                                objPerfilOnline.Value.Serial = Aplicativo.GetService<SettingsService>().SerialScanner;
                                objPerfilOnline.Value.Nome = perfil.Nome;
                                objPerfilOnline.Value.Empresa = perfil.Empresa;
                                objPerfilOnline.Value.Site = perfil.Site;
                            }
                        }
                        else if (objPerfilOnline.Value.Foto != null)
                        {
                            // Kept where the profile dialog keeps the photo it saves.
                            caminhoFotoLocal = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "foto_perfil.jpg");
                            File.WriteAllBytes(caminhoFotoLocal, objPerfilOnline.Value.Foto);
                        }
                        // Stays empty when no photo was received, so the dialog then starts
                        // without one.
                        objPerfilOnline.Value.CaminhoFoto = caminhoFotoLocal;
                        // Saved only when the dialog is confirmed.
                        if (await dlgOscRefPerfil.ShowAsync(objPerfilOnline.Value))
                        {
                            using (var dataSession = new UnitOfWork(Aplicativo.Database.UserDataLayer))
                            {
                                // The local record is keyed by the dialog's Serial.
                                var perfil1 = dataSession.FindObject<Dados.Osciloscopio.PerfilOnline>(Dados.Osciloscopio.PerfilOnline.Fields.Scanner == dlgOscRefPerfil.Serial);
                                if (perfil1 == null)
                                {
                                    perfil1 = new Dados.Osciloscopio.PerfilOnline(dataSession);
                                }
                                perfil1.Scanner = dlgOscRefPerfil.Serial;
                                // Name and company are stored upper-cased; the site is stored as
                                // typed.
                                perfil1.Nome = dlgOscRefPerfil.Nome.ToUpper();
                                perfil1.Empresa = dlgOscRefPerfil.Empresa.ToUpper();
                                perfil1.Site = dlgOscRefPerfil.Site;
                                // The record is marked not sent and committed before the upload,
                                // so a failed upload leaves a local record with Enviado false.
                                perfil1.Enviado = false;
                                perfil1.Status = 0;
                                perfil1.DataCadastro = DateProvider.Now;
                                dataSession.CommitChanges();

                                // The photo is read from the dialog's path when that file exists;
                                // otherwise the upload goes without an image.
                                var imagem = File.Exists(dlgOscRefPerfil.CaminhoFoto) ? File.ReadAllBytes(dlgOscRefPerfil.CaminhoFoto) : null;
                                // On success the record is marked sent and committed a second
                                // time.
                                if (await api.AtualizarPerfilOnlineAsync(perfil1, imagem))
                                {
                                    perfil1.Enviado = true;
                                    dataSession.CommitChanges();
                                }
                            }
                        }
                    }

            }
            catch (Exception ex)
            {
                await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk("Ocorreu um erro : " + ex.Message + ". Favor entrar em contato com o suporte técnico!");
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Replaces the live screen state with a history snapshot, then refreshes labels, measures
        /// and the chart. Each channel's OnOff is always copied, but its settings and samples only
        /// when it was on, so off channels keep their last live data.
        /// </summary>
        public void AtualizaCanalHistorico(DadosHistorico objDadosHistorico)
        {
            var strings = Aplicativo.GetService<IStringsService>();

            DadosCanal1.OnOff = objDadosHistorico.Canal1.OnOff;
            if (objDadosHistorico.Canal1.OnOff)
            {
                DadosCanal1.InverterOnOff = objDadosHistorico.Canal1.InverterOnOff;
                DadosCanal1.Atenuacao = objDadosHistorico.Canal1.Atenuacao;
                DadosCanal1.AtenuacaoModo = objDadosHistorico.Canal1.AtenuacaoModo;
                DadosCanal1.Centro = objDadosHistorico.Canal1.Centro;
                DadosCanal1.EscalaTensao = objDadosHistorico.Canal1.EscalaTensao;
                DadosCanal1.Posicao = objDadosHistorico.Canal1.Posicao;
                // Copies as many values as the snapshot holds, so the live array must be at least
                // that long.
                Array.Copy(objDadosHistorico.Canal1.Valores, 0, DadosCanal1.Valores, 0, objDadosHistorico.Canal1.Valores.Length);
            }

            DadosCanal2.OnOff = objDadosHistorico.Canal2.OnOff;
            if (objDadosHistorico.Canal2.OnOff)
            {
                DadosCanal2.InverterOnOff = objDadosHistorico.Canal2.InverterOnOff;
                DadosCanal2.Atenuacao = objDadosHistorico.Canal2.Atenuacao;
                DadosCanal2.AtenuacaoModo = objDadosHistorico.Canal2.AtenuacaoModo;
                DadosCanal2.Centro = objDadosHistorico.Canal2.Centro;
                DadosCanal2.EscalaTensao = objDadosHistorico.Canal2.EscalaTensao;
                DadosCanal2.Posicao = objDadosHistorico.Canal2.Posicao;
                Array.Copy(objDadosHistorico.Canal2.Valores, 0, DadosCanal2.Valores, 0, objDadosHistorico.Canal2.Valores.Length);
            }

            DadosCanal3.OnOff = objDadosHistorico.Canal3.OnOff;
            if (objDadosHistorico.Canal3.OnOff)
            {
                DadosCanal3.InverterOnOff = objDadosHistorico.Canal3.InverterOnOff;
                DadosCanal3.Atenuacao = objDadosHistorico.Canal3.Atenuacao;
                DadosCanal3.AtenuacaoModo = objDadosHistorico.Canal3.AtenuacaoModo;
                DadosCanal3.Centro = objDadosHistorico.Canal3.Centro;
                DadosCanal3.EscalaTensao = objDadosHistorico.Canal3.EscalaTensao;
                DadosCanal3.Posicao = objDadosHistorico.Canal3.Posicao;
                Array.Copy(objDadosHistorico.Canal3.Valores, 0, DadosCanal3.Valores, 0, objDadosHistorico.Canal3.Valores.Length);
            }


            // Trigger, screen count, selected index and time are restored unconditionally.
            DadosTrigger.Modo = objDadosHistorico.Trigger.Modo;
            DadosTrigger.TipoPulso = objDadosHistorico.Trigger.TipoPulso;
            DadosTrigger.InclinacaoDescida = objDadosHistorico.Trigger.InclinacaoDescida;
            DadosTrigger.QuandoPulsoMenor = objDadosHistorico.Trigger.QuandoPulsoMenor;
            DadosTrigger.CanalSelecionado = objDadosHistorico.Trigger.CanalSelecionado;
            DadosTrigger.CanalInvertido = objDadosHistorico.Trigger.CanalInvertido;
            DadosTrigger.Status = objDadosHistorico.Trigger.Status;
            DadosTrigger.Tensao = objDadosHistorico.Trigger.Tensao;
            DadosTrigger.Tamanho = objDadosHistorico.Trigger.Tamanho;

            DadosOsciloscopio.PosicaoInicialCanalHorizontal = objDadosHistorico.PosicaoInicialCanalHorizontal;
            DadosOsciloscopio.TotalTelas = objDadosHistorico.TotalTelas;
            DadosOsciloscopio.IndexHistoricoSelecionado = objDadosHistorico.Index;

            DadosTempo.Escala = objDadosHistorico.EscalaTempo;
            DadosTempo.Posicao = objDadosHistorico.PosicaoTempo;

            this.AtualizaDadosSuperior();
            this.AtualizaDadosInferior();
            this.AtualizarMedidas();
            View.AtualizarGrafico();
        }

        /// <summary>
        /// Loads a reference's binary data into the three reference slots and shows them; a null
        /// reference shows the connection error message instead.
        /// </summary>
        public async Task AtualizaReferencia(Referencia objReferencia)
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                var strings = Aplicativo.GetService<IStringsService>();
                if (objReferencia != null)
                {
                    using (var ms = new MemoryStream(objReferencia.Dados))
                    {
                        var reader = new BinaryReader(ms);

                        // Layout: an Int32 count, then per reference an Int32 voltage scale, one
                        // byte of time scale, an Int32 attenuation, an Int32 position and one
                        // Int32 per sample slot. With 800 slots, one reference takes 4 + 4 + 1 + 4
                        // + 4 + 3200 = 3217 bytes.
                        var count = reader.ReadInt32();
                        // count must be at most 3, the length of DadosReferencias; slots beyond
                        // count keep their earlier state.
                        for (int i = 0; i < count; i++)
                        {
                            DadosReferencias[i].EscalaTensao = reader.ReadInt32();
                            DadosReferencias[i].EscalaTempo = reader.ReadByte();
                            DadosReferencias[i].Atenuacao = reader.ReadInt32();
                            DadosReferencias[i].Posicao = reader.ReadInt32();
                            // Every loaded slot is switched on.
                            DadosReferencias[i].OnOff = true;
                            // Each stored sample fills both hi and low, so the two are equal.
                            for (var x = 0; x < DadosReferencias[i].Valores.Length; x++)
                            {
                                DadosReferencias[i].Valores[x].hi = DadosReferencias[i].Valores[x].low = reader.ReadInt32();
                            }
                        }
                    }

                    // The reference is kept for the author command, which reads its Status, Serial
                    // and PerfilOnline.
                    this.Referencia = objReferencia;
                    ExibirReferencia(DadosReferencias[0], CanalOrigem.Ref1);
                    ExibirReferencia(DadosReferencias[1], CanalOrigem.Ref2);
                    ExibirReferencia(DadosReferencias[2], CanalOrigem.Ref3);
                    View.AtualizarGrafico();
                }
                else
                {
                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscReferenciaErroConexao"));
                }
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }
        
        /// <summary>
        /// Adds the five main vertical marks, from 0° to 720°, between positions 100 and 700. A
        /// spacing of (700 − 100) / 4 = 150 puts them at 100, 250, 400, 550 and 700, with solid end
        /// marks and dashed inner marks.
        /// </summary>
        public async Task OnReguaVerticalPrincipal()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                int n = 100;
                int f = 700;
                int d = (f - n) / 4;
                ReguaItemsVertical.Add(new DadosRegua { Angulo = 0, Posicao = n, Texto = "0º", LinhaTracejada = false, Icone = 1, Tipo = "P" });
                ReguaItemsVertical.Add(new DadosRegua { Angulo = 180, Posicao = n + d, Texto = "180º", LinhaTracejada = true, Icone = 0, Tipo = "P" });
                ReguaItemsVertical.Add(new DadosRegua { Angulo = 360, Posicao = n + d * 2, Texto = "360º", LinhaTracejada = true, Icone = 0, Tipo = "P" });
                ReguaItemsVertical.Add(new DadosRegua { Angulo = 540, Posicao = n + d * 3, Texto = "540º", LinhaTracejada = true, Icone = 0, Tipo = "P" });
                ReguaItemsVertical.Add(new DadosRegua { Angulo = 720, Posicao = f, Texto = "720º", LinhaTracejada = false, Icone = 1, Tipo = "P" });

                // Refreshes both ruler buttons, so main marks cannot be added twice and
                // intermediate marks become available.
                OnReguaVerticalPrincipalCommand?.RaiseCanExecuteChanged();
                OnReguaVerticalIntermediariaCommand?.RaiseCanExecuteChanged();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Adds one intermediate mark at 100° between the main 0° and 720° marks. FirstOrDefault
        /// returns null without those marks, so this relies on OnReguaVerticalPrincipal having
        /// added them.
        /// </summary>
        public async Task OnReguaVerticalIntermediaria()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                int n = ReguaItemsVertical.Where(x => x.Tipo == "P" && x.Angulo == 0).FirstOrDefault().Posicao;
                int f = ReguaItemsVertical.Where(x => x.Tipo == "P" && x.Angulo == 720).FirstOrDefault().Posicao;
                // d is the distance per 180°: with the main marks at 100 and 700, d = 150.
                int d = (f - n) / 4;
                decimal angulo = 100;
                // Position is n + d / 180 × angle: 100 + 150 / 180 × 100 = 100 + 83.3, truncated
                // to 183.
                ReguaItemsVertical.Add(new DadosRegua { LinhaTracejada = true, Icone = 2, Tipo = "I", Angulo = angulo, Posicao = n + (int)(d / 180.0f * (float)angulo), Texto = "100º" });

                OnReguaVerticalPrincipalCommand?.RaiseCanExecuteChanged();
                OnReguaVerticalIntermediariaCommand?.RaiseCanExecuteChanged();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Adds three horizontal marks at 100, 250 and 400, using the same spacing as the vertical
        /// ruler, with fixed label texts.
        /// </summary>
        public async Task OnReguaHorizontalPrincipal()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                int i = 100;
                int f = 700;
                int d = (f - i) / 4;
                ReguaItemsHorizontal.Add(new DadosRegua { Posicao = i, Texto = "Pressão atmosférica = 102,3 kPa" });
                ReguaItemsHorizontal.Add(new DadosRegua { Posicao = i + d, Texto = "0 kPa" });
                ReguaItemsHorizontal.Add(new DadosRegua { Posicao = i + d*2, Texto = "0 V" });
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Adds one horizontal mark at position 50.
        /// </summary>
        public async Task OnReguaHorizontalIntermediaria()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                ReguaItemsHorizontal.Add(new DadosRegua { Posicao = 50, Texto = "50º" });
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Removes every vertical and horizontal mark and refreshes both ruler buttons, so main
        /// marks can be added again.
        /// </summary>
        public async Task OnReguaLimpar()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                ReguaItemsVertical.Clear();
                ReguaItemsHorizontal.Clear();

                OnReguaVerticalPrincipalCommand?.RaiseCanExecuteChanged();
                OnReguaVerticalIntermediariaCommand?.RaiseCanExecuteChanged();
            }
            finally
            {
                this.AsyncRelease(guardKey);
            }
        }

        #endregion

        #region Historico
        /// <summary>
        /// Opens the history browser when at least one snapshot exists. Run is stopped first, so
        /// new frames neither overwrite the chosen snapshot on screen nor add entries during
        /// browsing.
        /// </summary>
        private async Task OnHistorico()
        {
            if (!this.AsyncLock(guardKey))
            {
                return;
            }

            try
            {
                var strings = Aplicativo.GetService<IStringsService>();
                this.dlgOscHistorico = Aplicativo.GetPresenter<OscDialogoHistoricoPresenter>();

                if (historicoCanal.Count > 0)
                {
                    if (DadosOsciloscopio.RunStop)
                    {
                        await _btService.Osciloscopio.RunStop();
                    }
                    // The dialog receives an array copy of the queue.
                    await dlgOscHistorico.ShowAsync(strings.GetString("oscHistorico"), DadosOsciloscopio, historicoCanal.ToArray());
                    // Clearing empties the queue and resets both counters, then refreshes the top
                    // text so it shows 0 %.
                    if (dlgOscHistorico.LimparHistorico)
                    {
                        do
                        {
                            historicoCanal.Dequeue();
                        } while (historicoCanal.Count != 0);
                        DadosOsciloscopio.TotalHistorico = 0;
                        DadosOsciloscopio.IndexHistoricoSelecionado = 0;
                        AtualizaDadosSuperior();
                    }
                }
            }
            finally
            {
                this.dlgOscHistorico = null;
                this.AsyncRelease(guardKey);
            }
        }
        #endregion

        /// <summary>
        /// Updates one reference slot's visibility and labels. The voltage label always uses
        /// attenuation mode 1, so references are labelled as voltage with their stored factor.
        /// </summary>
        private void ExibirReferencia(DadosReferencia referencia, CanalOrigem origem)
        {
            if (origem == CanalOrigem.Ref1)
            {
                ExibirRef1 = referencia.OnOff;
                Ref1Tensao = OsciloscopioUtil.RetornaTensao(referencia.EscalaTensao, 1, referencia.Atenuacao);
                Ref1Tempo = OsciloscopioUtil.RetornaTempo(referencia.EscalaTempo);
            }
            if (origem == CanalOrigem.Ref2)
            {
                ExibirRef2 = referencia.OnOff;
                Ref2Tensao = OsciloscopioUtil.RetornaTensao(referencia.EscalaTensao, 1, referencia.Atenuacao);
                Ref2Tempo = OsciloscopioUtil.RetornaTempo(referencia.EscalaTempo);
            }
            if (origem == CanalOrigem.Ref3)
            {
                ExibirRef3 = referencia.OnOff;
                Ref3Tensao = OsciloscopioUtil.RetornaTensao(referencia.EscalaTensao, 1, referencia.Atenuacao);
                Ref3Tempo = OsciloscopioUtil.RetornaTempo(referencia.EscalaTempo);
            }
            // The author and remove buttons are visible exactly when at least one reference is
            // shown.
            ExibirAutor = ExibirRemover = ExibirRef1 || ExibirRef2 || ExibirRef3 ? true : false;
        }

        /// <summary>
        /// Handles general notices; only the disconnect notice is acted on.
        /// </summary>
        private void URCHandler(ComandosBluetooth Comando, string ComandoStr, string Argumentos, ByteBuffer Dados)
        {
            if (Argumentos == "BtDesconectou")
            {
                // The dialog and navigation run on the UI thread. Handlers are removed first so no
                // further frames reach this presenter, which makes the RemoveHandlers call inside
                // Fechar a no-op.
                Aplicativo.RunOnUIThread(async () =>
                {
                    RemoveHandlers();
                    var strings = Aplicativo.GetService<IStringsService>();
                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscMensagemErroDesconectado"));
                    Fechar();
                });
            }
        }

        /// <summary>
        /// Sets channel positions from three signed hex bytes. Each value n gives ((40 − n) / 10) ×
        /// 512 with integer division, so 0 gives 4 × 512 = 2048, 15 gives 2 × 512 = 1024, and FF
        /// (−1) gives 41 / 10 = 4, again 2048. Argumentos must hold at least six hex digits.
        /// </summary>
        private void OscCanalPosURCHandler(ComandosBluetooth Comando, string ComandoStr, string Argumentos, ByteBuffer Dados)
        {
            var i = Convert.ToSByte(Argumentos.Substring(0, 2), 16); // n. ch1
            var j = Convert.ToSByte(Argumentos.Substring(2, 2), 16); // n. ch2
            var k = Convert.ToSByte(Argumentos.Substring(4, 2), 16); // n. ch3

            DadosCanal1.Posicao = ((40 - i) / 10) * 512; // ch1
            DadosCanal2.Posicao = ((40 - j) / 10) * 512; // ch2
            DadosCanal3.Posicao = ((40 - k) / 10) * 512; // ch3
        }

        /// <summary>
        /// Single entry point for oscilloscope frames. Payload chunks (P, with U for the last)
        /// accumulate in _buffer after a start frame (S) clears it, and a point frame (C) plots one
        /// sample per active channel. A header is processed at once, or, when it announces a
        /// payload, stored until the U frame completes that payload.
        /// </summary>
        private void OscUrcHandler(ComandosBluetooth Comando, string ComandoStr, string Argumentos, ByteBuffer Dados)
        {
            switch (Comando)
            {
                case ComandosBluetooth.OscBinP:
                    // Each chunk carries 200 data bytes starting at offset 9 of the frame; the
                    // frame buffer is freed once they are copied.
                    _buffer.Enqueue(Dados.Buffer, 9, 200);
                    Dados.Free();
                    break;
                case ComandosBluetooth.OscBinU:
                    _buffer.Enqueue(Dados.Buffer, 9, 200);
                    // The payload is decoded only if a header announced it, it fits _dadosPaginas,
                    // and the bytes received equal the announced count: 3200 bytes, for example,
                    // arrive as sixteen 200-byte chunks. Any other length leaves the bytes
                    // buffered.
                    if (_ultimoTamanho > 0 && _ultimoTamanho <= _dadosPaginas.Length && _buffer.Length == _ultimoTamanho)
                    {
                        _buffer.Dequeue(_dadosPaginas, 0, _ultimoTamanho);
                        // The stored header is parsed now, so the header fields and the samples
                        // are applied together.
                        ProcessaComando(ComandosBluetooth.OscConfig, _ultimoArgumentos.Split('~'), _dadosPaginas);
                    }
                    Dados.Free();
                    break;
                case ComandosBluetooth.OscBinS:
                    _buffer.Clear();
                    break;
                case ComandosBluetooth.OscBinC:
                    // Three little-endian Int16 values from bytes 9..14, one per channel: bytes
                    // 0x34 and 0x12 give 0x1234 = 4660.
                    var medidaCN = new short[] {
                        (short)((Dados.Buffer[10] << 8) | Dados.Buffer[9]),
                        (short)((Dados.Buffer[12] << 8) | Dados.Buffer[11]),
                        (short)((Dados.Buffer[14] << 8) | Dados.Buffer[13])
                    };

                    // Which channels to plot comes from the scale nibbles of the last header.
                    bool[] ativo = new bool[] {
                        (_escalaTensao & 0x000f) != 0,
                        (_escalaTensao & 0x00f0) != 0,
                        (_escalaTensao & 0x0f00) != 0
                    };

                    // The sample goes into the current slot, and the position advances before
                    // CarregaValores, which clears slots ahead of the new position.
                    var posRunAnterior = _posicaoRun;
                    _posicaoRun++;

                    if (ativo[0])
                    {
                        CarregaValores(DadosCanal1, posRunAnterior, medidaCN[0]);
                    }

                    if (ativo[1])
                    {
                        CarregaValores(DadosCanal2, posRunAnterior, medidaCN[1]);
                    }

                    if (ativo[2])
                    {
                        CarregaValores(DadosCanal3, posRunAnterior, medidaCN[2]);
                    }

                    // After slot 799 the trace wraps to 0 and the measures are recomputed, once
                    // per full sweep.
                    if (_posicaoRun > 799)
                    {
                        _posicaoRun = 0;
                        AtualizarMedidas();
                    }
                    // Redraws after every point.
                    View.AtualizarGrafico();
                    break;
                // An error frame shows a message on the UI thread; nothing waits for it.
                case ComandosBluetooth.OscBinCError:
                    Aplicativo.RunOnUIThread(() =>
                    {
                        IStringsService StringService = Aplicativo.GetService<IStringsService>();
                        Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(StringService.GetString("oscMensagemBinCError"));
                    });
                    break;
                // Header frame: '~'-separated hex fields. Field 10 is the payload size, and 0
                // means no samples follow, so the header is processed at once.
                default:
                    var s = Argumentos.Split('~');
                    if (Convert.ToInt32(s[10], 16) == 0)
                    {
                        ProcessaComando(Comando, s, null);
                    }
                    else
                    {
                        // Otherwise the fields needed before the payload arrives are stored;
                        // _escalaTensao also tells point frames which channels are on.
                        _ultimoTelas = Convert.ToInt32(s[9], 16);
                        _escalaTensao = Convert.ToInt16(s[5], 16);
                        // Counts the non-zero nibbles: 0x0011 gives 2 channels.
                        _ultimoQuantidadeCanais = ((_escalaTensao & 0x000f) == 0 ? 0 : 1) + ((_escalaTensao & 0x00f0) == 0 ? 0 : 1) + ((_escalaTensao & 0x0f00) == 0 ? 0 : 1);
                        _ultimoTamanho = Convert.ToInt32(s[10], 16);
                        _ultimoArgumentos = Argumentos;
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes one point into a channel and blanks up to 100 slots from _posicaoRun onward,
        /// never past slot 799, which leaves a gap ahead of the newest point. At slot 798 it clears
        /// only 799; at 799 it clears nothing.
        /// </summary>
        private void CarregaValores(DadosCanal dadosCanal, int posRunAnterior, short novoValor)
        {
            dadosCanal.Valores[posRunAnterior].low = dadosCanal.Valores[posRunAnterior].hi = novoValor;
            int i = _posicaoRun;
            for (var j = 0; j < 100 && i < 800; j++, i++)
            {
                dadosCanal.Valores[i].hi = dadosCanal.Valores[i].low = Int32.MinValue;
            }
        }

        /// <summary>
        /// Applies one header, and its payload when Dados is given, to the whole model. It then
        /// snapshots the state into history if samples came, and refreshes every label, measure,
        /// cursor and the chart. Fields are hex: s[1] flags, s[2] time scale, s[3] time position,
        /// s[4] channel flags, s[5] scales, s[6] trigger, s[7] level, s[8] trigger length, s[9]
        /// screens, s[10] payload size.
        /// </summary>
        private void ProcessaComando(ComandosBluetooth Comando, string[] s, byte[] Dados)
        {
            var posicaoInicialCanalHorizontal = Convert.ToByte(s[0], 16);

            // Flags byte: bit 0 running, bit 1 single, bit 2 auto set in progress.
            int flags = Convert.ToByte(s[1], 16);
            bool bRun = (flags & 0b00000001) == 0b00000001;
            bool bSingle = (flags & 0b00000010) == 0b00000010;
            bool bAutoSetEmExecucao = (flags & 0b00000100) == 0b00000100;

            byte escalaTempo = Convert.ToByte(s[2], 16);

            int posicaoTempo = Convert.ToInt32(s[3], 16);

            // Channel flags use four bits each for channels 1 and 2: peak filter, peak detect,
            // coupling and auto range. Channel 3 takes only coupling and auto range, from bits 10
            // and 11.
            int canais = Convert.ToInt16(s[4], 16);
            bool filtroPico1 = (canais & 0b0000000000000001) == 0b0000000000000001;
            bool detectaPico1 = (canais & 0b0000000000000010) == 0b0000000000000010;
            bool acoplamento1 = (canais & 0b0000000000000100) == 0b0000000000000100;
            bool autoRange1 = (canais & 0b0000000000001000) == 0b0000000000001000;
            bool filtroPico2 = (canais & 0b0000000000010000) == 0b0000000000010000;
            bool detectaPico2 = (canais & 0b0000000000100000) == 0b0000000000100000;
            bool acoplamento2 = (canais & 0b0000000001000000) == 0b0000000001000000;
            bool autoRange2 = (canais & 0b0000000010000000) == 0b0000000010000000;
            bool acoplamento3 = (canais & 0b0000010000000000) == 0b0000010000000000;
            bool autoRange3 = (canais & 0b0000100000000000) == 0b0000100000000000;

            // Also refreshes _escalaTensao for later point frames. 0x0123 gives channel 1 = 3,
            // channel 2 = 2 and channel 3 = 1.
            short escalas = _escalaTensao = Convert.ToInt16(s[5], 16);
            int escalaCanal1 = escalas & 0xF;
            int escalaCanal2 = (escalas >> 4) & 0xF;
            int escalaCanal3 = (escalas >> 8) & 0xF;

            // Trigger word: bit 0 mode, bit 1 pulse type, bit 2 falling slope, bit 3 pulse-shorter
            // condition, bits 4-6 source channel, bits 7-9 status. 0xA5 sets mode and falling
            // slope, with channel (0xA5 >> 4) & 7 = 2 and status (0xA5 >> 7) & 7 = 1.
            short trigger = Convert.ToInt16(s[6], 16);
            bool triggerModo = (trigger & 0b0000000000000001) == 0b0000000000000001;
            bool triggerTipoPulso = (trigger & 0b0000000000000010) == 0b0000000000000010;
            bool triggerInclinacaoDescida = (trigger & 0b0000000000000100) == 0b0000000000000100;
            bool triggerQuandoPulsoMenor = (trigger & 0b0000000000001000) == 0b0000000000001000;
            int triggerCanalSelecionado = (trigger >> 4) & 0x7;
            int triggerStatus = (trigger >> 7) & 0x7;

            // Parsed as Int32, so a short hex value such as FF gives 255; only an eight-digit
            // value can come out negative.
            int triggerTensao = Convert.ToInt32(s[7], 16);

            int triggerTamanho = Convert.ToInt32(s[8], 16);

            var tamanho = Convert.ToInt32(s[10], 16);

            // The screen count is applied before decoding because AtualizaCanal sizes the sample
            // arrays from it; a single screen resets horizontal scroll to the start.
            DadosOsciloscopio.TotalTelas = Convert.ToInt32(s[9], 16);
            if(DadosOsciloscopio.TotalTelas == 1)
            {
                DadosOsciloscopio.PosicaoInicialCanalHorizontal = 0;
            }

            // A scale nibble of 0 means the channel is off.
            var canal1Enabled = escalaCanal1 != 0;
            var canal2Enabled = escalaCanal2 != 0;
            var canal3Enabled = escalaCanal3 != 0;
            DadosOsciloscopio.CanalAtivo = canal1Enabled || canal2Enabled || canal3Enabled;

            // Samples are decoded only when a payload came with this header, and decoding restarts
            // the point position at 0.
            if (Dados != null && tamanho > 0)
            {
                _posicaoRun = 0;
                AtualizaDadosCanais(Dados, new bool[] { canal1Enabled, canal2Enabled, canal3Enabled });
            }

            DadosOsciloscopio.SingleAtivo = bSingle;
            DadosOsciloscopio.RunStop = bRun;
            DadosGrafico.AutoSetEmExecucao = bAutoSetEmExecucao;


            // Runs before DadosTempo.Escala is overwritten, so CalculaTempoPontos gets the scale
            // that was in effect.
            if (DadosTempo.Escala != escalaTempo)
            {
                // atualiza intervalo de tempo
                DadosCursor.TempoDelta = OsciloscopioUtil.CalculaTempoPontos(DadosTempo.Escala, Math.Abs(DadosCursor.Cursor2Tempo - DadosCursor.Cursor1Tempo));
            }

            DadosTempo.Escala = escalaTempo;
            DadosTempo.Posicao = posicaoTempo;

            // On/off, auto range, coupling, scale and, for channels 1 and 2, the peak modes come
            // from the device and replace the local values.
            DadosCanal1.OnOff = canal1Enabled;
            DadosCanal1.AutoRange = autoRange1;
            DadosCanal1.MudaAcoplamento = acoplamento1;
            DadosCanal1.EscalaTensao = escalaCanal1;
            DadosCanal1.MudaDetectaPico = detectaPico1;
            DadosCanal1.MudaFiltroPico = filtroPico1;
            DadosCanal2.OnOff = canal2Enabled;
            DadosCanal2.AutoRange = autoRange2;
            DadosCanal2.MudaAcoplamento = acoplamento2;
            DadosCanal2.EscalaTensao = escalaCanal2;
            DadosCanal2.MudaDetectaPico = detectaPico2;
            DadosCanal2.MudaFiltroPico = filtroPico2;
            DadosCanal3.OnOff = canal3Enabled;
            DadosCanal3.AutoRange = autoRange3;
            DadosCanal3.MudaAcoplamento = acoplamento3;
            DadosCanal3.EscalaTensao = escalaCanal3;

            DadosTrigger.Modo = triggerModo;
            DadosTrigger.TipoPulso = triggerTipoPulso;
            DadosTrigger.InclinacaoDescida = triggerInclinacaoDescida;
            DadosTrigger.QuandoPulsoMenor = triggerQuandoPulsoMenor;
            DadosTrigger.CanalSelecionado = triggerCanalSelecionado;
            // The trigger follows its source's local inversion: source 1 or 2 picks that channel,
            // and any other value, 0 included, picks channel 3.
            switch (triggerCanalSelecionado)
            {
                case 1:
                    DadosTrigger.CanalInvertido = DadosCanal1.InverterOnOff;
                    break;
                case 2:
                    DadosTrigger.CanalInvertido = DadosCanal2.InverterOnOff;
                    break;
                default:
                    DadosTrigger.CanalInvertido = DadosCanal3.InverterOnOff;
                    break;
            }
            DadosTrigger.Status = triggerStatus;
            DadosTrigger.Tensao = triggerTensao;
            DadosTrigger.Tamanho = triggerTamanho;


            // se precisar criar histórico - adiciona valores
            if (tamanho > 0)
            {
                // A snapshot is taken only for headers that carried samples.
                DadosHistorico objDadosHistorico;
                // Below 250 entries a new snapshot is created; at 250 the oldest one is dequeued
                // and reused, so the queue never grows past 250.
                if (historicoCanal.Count < 250)
                {
                    objDadosHistorico = new DadosHistorico();
                }
                else
                {
                    objDadosHistorico = historicoCanal.Dequeue();
                }

                objDadosHistorico.Canal1.OnOff = DadosCanal1.OnOff;
                if (canal1Enabled)
                {
                    objDadosHistorico.Canal1.InverterOnOff = DadosCanal1.InverterOnOff;
                    objDadosHistorico.Canal1.Atenuacao = DadosCanal1.Atenuacao;
                    objDadosHistorico.Canal1.AtenuacaoModo = DadosCanal1.AtenuacaoModo;
                    objDadosHistorico.Canal1.Centro = DadosCanal1.Centro;
                    objDadosHistorico.Canal1.EscalaTensao = DadosCanal1.EscalaTensao;
                    objDadosHistorico.Canal1.Posicao = DadosCanal1.Posicao;
                    // The snapshot's value array is reallocated only when the screen count has
                    // changed its length; otherwise the existing array is overwritten.
                    if (DadosCanal1.Valores.Length != objDadosHistorico.Canal1.Valores.Length)
                    {
                        objDadosHistorico.Canal1.Valores = new Valor[DadosCanal1.Valores.Length];
                        for (var i = 0; i < DadosCanal1.Valores.Length; i++)
                        {
                            objDadosHistorico.Canal1.Valores[i] = new Valor();
                        }
                    }
                    Array.Copy(DadosCanal1.Valores, 0, objDadosHistorico.Canal1.Valores, 0, objDadosHistorico.Canal1.Valores.Length);
                }

                objDadosHistorico.Canal2.OnOff = DadosCanal2.OnOff;
                if (canal2Enabled)
                {
                    objDadosHistorico.Canal2.InverterOnOff = DadosCanal2.InverterOnOff;
                    objDadosHistorico.Canal2.Atenuacao = DadosCanal2.Atenuacao;
                    objDadosHistorico.Canal2.AtenuacaoModo = DadosCanal2.AtenuacaoModo;
                    objDadosHistorico.Canal2.Centro = DadosCanal2.Centro;
                    objDadosHistorico.Canal2.EscalaTensao = DadosCanal2.EscalaTensao;
                    objDadosHistorico.Canal2.Posicao = DadosCanal2.Posicao;
                    if (DadosCanal2.Valores.Length != objDadosHistorico.Canal2.Valores.Length)
                    {
                        objDadosHistorico.Canal2.Valores = new Valor[DadosCanal2.Valores.Length];
                        for (var i = 0; i < DadosCanal2.Valores.Length; i++)
                        {
                            objDadosHistorico.Canal2.Valores[i] = new Valor();
                        }
                    }
                    Array.Copy(DadosCanal2.Valores, 0, objDadosHistorico.Canal2.Valores, 0, objDadosHistorico.Canal2.Valores.Length);
                }

                objDadosHistorico.Canal3.OnOff = DadosCanal3.OnOff;
                if (canal3Enabled)
                {
                    objDadosHistorico.Canal3.InverterOnOff = DadosCanal3.InverterOnOff;
                    objDadosHistorico.Canal3.Atenuacao = DadosCanal3.Atenuacao;
                    objDadosHistorico.Canal3.AtenuacaoModo = DadosCanal3.AtenuacaoModo;
                    objDadosHistorico.Canal3.Centro = DadosCanal3.Centro;
                    objDadosHistorico.Canal3.EscalaTensao = DadosCanal3.EscalaTensao;
                    objDadosHistorico.Canal3.Posicao = DadosCanal3.Posicao;
                    if (DadosCanal3.Valores.Length != objDadosHistorico.Canal3.Valores.Length)
                    {
                        objDadosHistorico.Canal3.Valores = new Valor[DadosCanal3.Valores.Length];
                        for (var i = 0; i < DadosCanal3.Valores.Length; i++)
                        {
                            objDadosHistorico.Canal3.Valores[i] = new Valor();
                        }
                    }
                    Array.Copy(DadosCanal3.Valores, 0, objDadosHistorico.Canal3.Valores, 0, objDadosHistorico.Canal3.Valores.Length);
                }


                objDadosHistorico.Trigger.Modo = DadosTrigger.Modo;
                objDadosHistorico.Trigger.TipoPulso = DadosTrigger.TipoPulso;
                objDadosHistorico.Trigger.InclinacaoDescida = DadosTrigger.InclinacaoDescida;
                objDadosHistorico.Trigger.QuandoPulsoMenor = DadosTrigger.QuandoPulsoMenor;
                objDadosHistorico.Trigger.CanalSelecionado = DadosTrigger.CanalSelecionado;
                objDadosHistorico.Trigger.CanalInvertido = DadosTrigger.CanalInvertido;
                objDadosHistorico.Trigger.Status = DadosTrigger.Status;
                objDadosHistorico.Trigger.Tensao = DadosTrigger.Tensao;
                objDadosHistorico.Trigger.Tamanho = DadosTrigger.Tamanho;

                objDadosHistorico.PosicaoInicialCanalHorizontal = DadosOsciloscopio.PosicaoInicialCanalHorizontal;
                objDadosHistorico.TotalTelas = DadosOsciloscopio.TotalTelas;

                objDadosHistorico.EscalaTempo = DadosTempo.Escala;
                objDadosHistorico.PosicaoTempo = DadosTempo.Posicao;

                // New or reused, the snapshot goes to the back of the queue as the newest entry.
                historicoCanal.Enqueue(objDadosHistorico);

                // The selected history index is set to the count, the position of the newest entry
                // counting from 1.
                DadosOsciloscopio.TotalHistorico = historicoCanal.Count;
                DadosOsciloscopio.IndexHistoricoSelecionado = historicoCanal.Count;
            }

            AtualizaDadosSuperior();
            AtualizaDadosInferior();
            AtualizarMedidas();
            // While the scale dialog is open, it gets the selected channel's reported scale and
            // auto range live.
            if (dlgOscEscalaTensao != null)
            {
                dlgOscEscalaTensao.AtualizaValores(_dadosCanais[CanalSelecionado - 1].EscalaTensao, _dadosCanais[CanalSelecionado - 1].AutoRange);
            }
            // Cursor readouts are recomputed on every header, so they follow scale and sample
            // changes.
            AtualizaDadosCursor();
            View.AtualizarGrafico();
        }

        /// <summary>
        /// Removes handlers, clears oscilloscope mode on the service and shows the main menu.
        /// </summary>
        private void Fechar()
        {
            RemoveHandlers();
            var btService = Aplicativo.GetService<BluetoothService>();
            btService.ModoOsciloscopio = false;
            Aplicativo.GetPresenter<MenuPrincipalPresenter>().Show();
        }

        /// <summary>
        /// Unregisters OscUrcHandler from each frame type and URCHandler from notices, then clears
        /// _handlersSet so a later Show registers again; a second call does nothing.
        /// </summary>
        private void RemoveHandlers()
        {
            if (_handlersSet)
            {
                var btService = Aplicativo.GetService<BluetoothService>();
                btService.RemoveHandler(ComandosBluetooth.OscConUrc, OscUrcHandler);
                btService.RemoveHandler(ComandosBluetooth.OscBinP, OscUrcHandler);
                btService.RemoveHandler(ComandosBluetooth.OscBinU, OscUrcHandler);
                btService.RemoveHandler(ComandosBluetooth.OscBinS, OscUrcHandler);
                btService.RemoveHandler(ComandosBluetooth.OscBinC, OscUrcHandler);
                btService.RemoveHandler(ComandosBluetooth.OscBinCError, OscUrcHandler);
                btService.RemoveHandler(ComandosBluetooth.URC, URCHandler);
                _handlersSet = false;
            }
        }

        void AtualizaDadosCanais()
        {
            bool[] ativo = new bool[] {
                (_escalaTensao & 0x000f) != 0,
                (_escalaTensao & 0x00f0) != 0
            };

            int telas = ativo.Count(c => c);

            AtualizaDadosCanais(_dadosPaginas, ativo);
        }

        /// <summary>
        /// Decodes a payload into the channels that are on. Channel blocks are packed back to back
        /// in channel order with off channels skipped, so the block index counts only decoded
        /// channels.
        /// </summary>
        void AtualizaDadosCanais(byte[] Dados, bool[] CanaisAtivos)
        {
            var ms = new MemoryStream(Dados);
            var reader = new BinaryReader(ms);
            int canalProcessado = 0;
            // TotalTelas must already hold the new screen count; ProcessaComando sets it before
            // calling.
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
            }
        }

        /// <summary>
        /// Reads one channel block: 800 × telas Int16 samples starting at byte block × 1600 ×
        /// telas. With 2 screens, channel 1 off and channels 2 and 3 on, channel 2 reads from byte
        /// 0 and channel 3 from byte 3200, 1600 samples each.
        /// </summary>
        private void AtualizaCanal(int telas, DadosCanal dadosCanal, int canalProcessado, MemoryStream ms, BinaryReader reader)
        {
            // The array is replaced with fresh Valor objects when the screen count has changed its
            // length; history snapshots and the point code index into it afterwards.
            if (telas*800 != dadosCanal.Valores.Length)
            {
                dadosCanal.Valores = new Valor[telas*800];
                for (var i = 0; i < telas*800; i++)
                {
                    dadosCanal.Valores[i] = new Valor();
                }
            }

            ms.Seek(canalProcessado * BytesPorCanal * telas, SeekOrigin.Begin);
            for (var i = 0; i < dadosCanal.Valores.Length; i++)
            {
                // Each sample fills hi and low with the same value.
                dadosCanal.Valores[i].hi = dadosCanal.Valores[i].low = reader.ReadInt16();
            }
        }
    }
}
