/*
 * Defines the oscilloscope plot control: a XAML ContentView whose bindable properties take
 * channel, reference, trigger, time base, cursor and ruler data plus command hooks from a bound
 * view model. Assigning a new DadosCanal to DadosCanal1, DadosCanal2 or DadosCanal3 runs a static
 * callback that forwards the channel number and the new and old values to the instance method
 * AtualizaValores. The constructor must run InitializeComponent before anything else, because it
 * creates the named XAML elements. It then builds the fixed drawing objects for three channels and
 * three references. It also makes the overlay layouts ignore touches themselves while letting
 * their children still receive them.
 */
using DLToolkit.Forms.Controls;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Services;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using Xamarin.Forms.Xaml;

using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Grafico : ContentView {

        /// <summary>
        /// Marked volatile so a write from one thread is seen by a read on another without a lock.
        /// </summary>
        private volatile bool gerarNovoGrafico;
        /// <summary>
        /// Volatile reference, so a thread that reads it gets the most recently assigned Task
        /// instance rather than a cached one.
        /// </summary>
        private volatile System.Threading.Tasks.Task taskAtualizarGrafico;
        private double PosicaoLinhaTriggerInicial;

        private int _posicaoCursorInicial;
        private int _posicaoCursorFinal;

        private float PosicaoInicialNavegacaoPrincipalHorizontalEmPixels;
        private int PosicaoInicialNavegacaoPrincipalHorizontalEmPontos;
        private bool moverNavegacaoPrincipalHorizontal;
        /// <summary>
        /// Private auto-property rather than a field; it behaves like a plain double backing store
        /// and starts at 0.
        /// </summary>
        private double _posicaoIconeHorizontal { get; set; }

        private float PosicaoInicialNavegacaoHorizontalEmPixels;
        private int PosicaoInicialNavegacaoHorizontalEmPontos;
        private bool moverNavegacaoHorizontal;

        private float _alturaGrafico = 0;
        /// <summary>
        /// The setter raises OnPropertyChanged only when the value really changes, and the call
        /// picks up the caller's member name, "AlturaGrafico". Example: assigning 300 twice in a
        /// row raises one notification, not two. The comparison is exact float equality, so
        /// 300.0001 counts as a change.
        /// </summary>
        public float AlturaGrafico {
            get { return _alturaGrafico; }
            set {
                if (_alturaGrafico != value) {
                    _alturaGrafico = value;
                    OnPropertyChanged();
                }
            }
        }

        private float _larguraGrafico = 0;
        /// <summary>
        /// Follows the same guarded-notify pattern as AlturaGrafico: no event when the new width
        /// equals the stored one.
        /// </summary>
        public float LarguraGrafico {
            get { return _larguraGrafico; }
            set {
                if (_larguraGrafico != value) {
                    _larguraGrafico = value;
                    OnPropertyChanged();
                }
            }
        }

        private float _fatorVertical = 0;
        private float _fatorHorizontal = 0;
        /// <summary>
        /// SKImageInfo is a struct, so this starts as a zero-sized default value rather than null.
        /// </summary>
        private SKImageInfo _tamanhoTelaAnterior { get; set; }

        private float _fatorEscalaVertical = 0;
        private double PosicaoLinhaTempoInicial;

        /// <summary>
        /// Maps each DadosCanal instance to an int, using whatever equality DadosCanal defines for
        /// its keys. Access to this shared dictionary should go through lockObj when it may come
        /// from more than one thread.
        /// </summary>
        private Dictionary<DadosCanal, int> canaisDictionary = new Dictionary<DadosCanal, int>();
        /// <summary>
        /// Readonly, so the monitor object every lock uses can never be swapped out from under a
        /// thread holding it.
        /// </summary>
        private readonly object lockObj = new object();

        /// <summary>
        /// Always a three-element array once the constructor finishes: index 0 holds channel 1,
        /// index 1 channel 2 and index 2 channel 3.
        /// </summary>
        private DesenhaCanal[] Canais { get; set; }

        private DesenhaCanal[] Referencias { get; set; }

        /// <summary>
        /// Registered under nameof(DadosMedidasCh1) so XAML bindings resolve it by name. OneWay
        /// means values flow only from the binding source into the control. There is no change
        /// callback, so setting it only updates bound targets.
        /// </summary>
        public static readonly BindableProperty DadosMedidasCh1Property =
            BindableProperty.Create(nameof(DadosMedidasCh1), typeof(string), typeof(Grafico), null,
                defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The CLR wrapper must go through GetValue and SetValue, never a backing field, or
        /// bindings and change notifications would be bypassed.
        /// </summary>
        public string DadosMedidasCh1 {
            get => (string)GetValue(DadosMedidasCh1Property);
            set => SetValue(DadosMedidasCh1Property, value);
        }

        public static readonly BindableProperty DadosMedidasCh2Property =
            BindableProperty.Create(nameof(DadosMedidasCh2), typeof(string), typeof(Grafico), null,
                defaultBindingMode: BindingMode.OneWay);

        public string DadosMedidasCh2 {
            get => (string)GetValue(DadosMedidasCh2Property);
            set => SetValue(DadosMedidasCh2Property, value);
        }

        public static readonly BindableProperty DadosMedidasCh3Property =
            BindableProperty.Create(nameof(DadosMedidasCh3), typeof(string), typeof(Grafico), null,
                defaultBindingMode: BindingMode.OneWay);

        public string DadosMedidasCh3 {
            get => (string)GetValue(DadosMedidasCh3Property);
            set => SetValue(DadosMedidasCh3Property, value);
        }

        /// <summary>
        /// Same pattern as the measurement strings: a OneWay, null-default string with no change
        /// callback.
        /// </summary>
        public static readonly BindableProperty DadosCursorTempoProperty =
            BindableProperty.Create(nameof(DadosCursorTempo), typeof(string), typeof(Grafico), null,
                defaultBindingMode: BindingMode.OneWay);

        public string DadosCursorTempo {
            get => (string)GetValue(DadosCursorTempoProperty);
            set => SetValue(DadosCursorTempoProperty, value);
        }

        public static readonly BindableProperty DadosCursorAmplitudeProperty =
            BindableProperty.Create(nameof(DadosCursorAmplitude), typeof(string), typeof(Grafico), null,
                defaultBindingMode: BindingMode.OneWay);

        public string DadosCursorAmplitude {
            get => (string)GetValue(DadosCursorAmplitudeProperty);
            set => SetValue(DadosCursorAmplitudeProperty, value);
        }

        /// <summary>
        /// These are plain auto-properties, not bindable ones, so assigning them raises no change
        /// notification and a XAML binding targeting them cannot be set up.
        /// </summary>
        public string DadosCursorTempoPosicaoX { get; set; }
        public string DadosCursorTempoPosicaoY { get; set; }
        public string CursorTempoDelta { get; set; }
        public string Cursor1Tempo { get; set; }
        public string Cursor2Tempo { get; set; }
        public string Cursor1TempoTensao { get; set; }
        public string Cursor2TempoTensao { get; set; }
        public string CursorFrequenciaDelta { get; set; }
        public string Cursor1TensaoAmplitude { get; set; }
        public string Cursor2TensaoAmplitude { get; set; }
        public string CursorTensaoDeltaAmplitude { get; set; }


        /// <summary>
        /// Readonly pixel offsets fixed at construction. Nothing in this class reassigns them.
        /// </summary>
        private readonly int _posicaoBaseIconeHorizontal = -11;
        private readonly int _alturaTopoTexto = 18;


        /// <summary>
        /// The previous label heights start at 0, so the first comparison against any real measured
        /// height differs.
        /// </summary>
        private double _tamanhoY_lblDadosMedidasCh1Anterior { get; set; } = 0;
        private double _tamanhoY_lblDadosMedidasCh2Anterior { get; set; } = 0;
        private double _tamanhoY_lblDadosMedidasCh3Anterior { get; set; } = 0;

        /// <summary>
        /// Public doubles that start at 0 and are plain auto-properties, so bindings are not
        /// notified when they change.
        /// </summary>
        public double PosicaoReguaVertical_0 { get; set; } = 0;
        public double PosicaoReguaVertical_180 { get; set; } = 0;
        public double PosicaoReguaVertical_360 { get; set; } = 0;
        public double PosicaoReguaVertical_540 { get; set; } = 0;
        public double PosicaoReguaVertical_720 { get; set; } = 0;

        /// <summary>
        /// Null until the constructor's last statement creates an empty collection.
        /// </summary>
        public Collection<Grid> listReguaHorizontal { get; set; }

        /// <summary>
        /// All four refresh flags start true.
        /// </summary>
        private bool _atualizarIconesCanal = true;
        private bool _atualizarIconesReferencia = true;
        private bool _atualizarCursor = true;
        private bool _atualizarTrigger = true;

        /// <summary>
        /// Wrapper over OnAtualizarDadosCursorCommandProperty, which is declared further down.
        /// Static fields are initialized before any instance exists, so the order in the file does
        /// not matter.
        /// </summary>
        public ICommand OnAtualizarDadosCursorCommand {
            get => (ICommand)GetValue(OnAtualizarDadosCursorCommandProperty);
            set => SetValue(OnAtualizarDadosCursorCommandProperty, value);
        }

        public ICommand OnTriggerAtualizaPosicaoCommand {
            get => (ICommand)GetValue(OnTriggerAtualizaPosicaoCommandProperty);
            set => SetValue(OnTriggerAtualizaPosicaoCommandProperty, value);
        }

        public ICommand OnTempoAjustePosicaoMoverCommand {
            get => (ICommand)GetValue(OnTempoAjustePosicaoMoverCommandProperty);
            set => SetValue(OnTempoAjustePosicaoMoverCommandProperty, value);
        }

        public ICommand OnTriggerAjustePosicaoMoverCommand {
            get => (ICommand)GetValue(OnTriggerAjustePosicaoMoverCommandProperty);
            set => SetValue(OnTriggerAjustePosicaoMoverCommandProperty, value);
        }

        public ICommand OnReguaVerticalPrincipalCommand {
            get => (ICommand)GetValue(OnReguaVerticalPrincipalCommandProperty);
            set => SetValue(OnReguaVerticalPrincipalCommandProperty, value);
        }

        public ICommand OnReguaVerticalIntermediariaCommand {
            get => (ICommand)GetValue(OnReguaVerticalIntermediariaCommandProperty);
            set => SetValue(OnReguaVerticalIntermediariaCommandProperty, value);
        }

        public ICommand OnReguaHorizontalPrincipalCommand {
            get => (ICommand)GetValue(OnReguaHorizontalPrincipalCommandProperty);
            set => SetValue(OnReguaHorizontalPrincipalCommandProperty, value);
        }

        public ICommand OnReguaHorizontalIntermediariaCommand {
            get => (ICommand)GetValue(OnReguaHorizontalIntermediariaCommandProperty);
            set => SetValue(OnReguaHorizontalIntermediariaCommandProperty, value);
        }

        public ICommand OnReguaLimparCommand {
            get => (ICommand)GetValue(OnReguaLimparCommandProperty);
            set => SetValue(OnReguaLimparCommandProperty, value);
        }

        /// <summary>
        /// One flag per measurement label (channels 1 to 3), each starting true.
        /// </summary>
        private bool _posicaoLabelInicialCh1 = true;
        private bool _posicaoLabelInicialCh2 = true;
        private bool _posicaoLabelInicialCh3 = true;

        // DadosCanal1Property
        public static readonly BindableProperty DadosCanal1Property =
            BindableProperty.Create(nameof(DadosCanal1), typeof(DadosCanal), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnDadosCanal1Changed);

        // DadosCanal2Property
        public static readonly BindableProperty DadosCanal2Property =
            BindableProperty.Create(nameof(DadosCanal2), typeof(DadosCanal), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnDadosCanal2Changed);

        // DadosCanal3Property
        public static readonly BindableProperty DadosCanal3Property =
            BindableProperty.Create(nameof(DadosCanal3), typeof(DadosCanal), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnDadosCanal3Changed);

        /// <summary>
        /// Runs only when DadosCanal1 actually changes value. newValue is cast directly, so null
        /// passes through as null but a different type would throw. oldValue uses as, so anything
        /// that is not a DadosCanal becomes null. Example: binding a fresh object over a previous
        /// one calls AtualizaValores(1, fresh, previous).
        /// </summary>
        private static void OnDadosCanal1Changed(BindableObject bindable, object oldValue, object newValue) {
            var control = (Grafico)bindable;
            control.AtualizaValores(1, (DadosCanal)newValue, oldValue as DadosCanal);
        }

        /// <summary>
        /// Identical to the channel 1 callback except it passes 2, so AtualizaValores(2, new, old)
        /// handles the second channel.
        /// </summary>
        private static void OnDadosCanal2Changed(BindableObject bindable, object oldValue, object newValue) {
            var control = (Grafico)bindable;
            control.AtualizaValores(2, (DadosCanal)newValue, oldValue as DadosCanal);
        }

        /// <summary>
        /// Passes 3 for the third channel, with the same cast rules: a hard cast for newValue and
        /// as for oldValue.
        /// </summary>
        private static void OnDadosCanal3Changed(BindableObject bindable, object oldValue, object newValue) {
            var control = (Grafico)bindable;
            control.AtualizaValores(3, (DadosCanal)newValue, oldValue as DadosCanal);
        }

        /// <summary>
        /// Declared with BindingMode.OneWay as a positional argument. No propertyChanged callback
        /// is given, so replacing the list notifies bindings but runs no code in this class.
        /// </summary>
        public static readonly BindableProperty MedidasSelecionadasCanalProperty =
            BindableProperty.Create(nameof(MedidasSelecionadasCanal), typeof(List<OsciloscopioMedidasCanal>), typeof(Grafico), null, BindingMode.OneWay);

        /// <summary>
        /// Reads return the same List instance that was bound. Mutating that list in place raises
        /// no property change here.
        /// </summary>
        public List<OsciloscopioMedidasCanal> MedidasSelecionadasCanal {
            get => (List<OsciloscopioMedidasCanal>)GetValue(MedidasSelecionadasCanalProperty);
            set => SetValue(MedidasSelecionadasCanalProperty, value);
        }

        // TemaGraficoProperty
        public static readonly BindableProperty TemaGraficoProperty =
            BindableProperty.Create(nameof(TemaGrafico), typeof(int), typeof(Grafico),
                (int)TemaFundoGrafico.Branco, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Stored as int rather than TemaFundoGrafico, defaulting to the Branco member cast to int.
        /// Bindings must therefore supply an int or an enum value converted to int.
        /// </summary>
        public int TemaGrafico {
            get => (int)GetValue(TemaGraficoProperty);
            set => SetValue(TemaGraficoProperty, value);
        }

        // DadosOsciloscopioProperty
        public static readonly BindableProperty DadosOsciloscopioProperty =
            BindableProperty.Create(nameof(DadosOsciloscopio), typeof(DadosOsciloscopio), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// No change callback is registered, so a new DadosOsciloscopio only becomes visible when
        /// other code reads this property.
        /// </summary>
        public DadosOsciloscopio DadosOsciloscopio {
            get => (DadosOsciloscopio)GetValue(DadosOsciloscopioProperty);
            set => SetValue(DadosOsciloscopioProperty, value);
        }

        // DadosGraficoProperty
        public static readonly BindableProperty DadosGraficoProperty =
            BindableProperty.Create(nameof(DadosGrafico), typeof(DadosGrafico), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Same as DadosOsciloscopio: OneWay, null default, no callback.
        /// </summary>
        public DadosGrafico DadosGrafico {
            get => (DadosGrafico)GetValue(DadosGraficoProperty);
            set => SetValue(DadosGraficoProperty, value);
        }

        /// <summary>
        /// The setter fires OnDadosCanal1Changed through the property registration, not through
        /// code in this accessor. Setting the same instance again does not fire it.
        /// </summary>
        public DadosCanal DadosCanal1 {
            get => (DadosCanal)GetValue(DadosCanal1Property);
            set => SetValue(DadosCanal1Property, value);
        }

        public DadosCanal DadosCanal2 {
            get => (DadosCanal)GetValue(DadosCanal2Property);
            set => SetValue(DadosCanal2Property, value);
        }

        public DadosCanal DadosCanal3 {
            get => (DadosCanal)GetValue(DadosCanal3Property);
            set => SetValue(DadosCanal3Property, value);
        }

        // DadosCanaisProperty
        public static readonly BindableProperty DadosCanaisProperty =
            BindableProperty.Create(nameof(DadosCanais), typeof(DadosCanal[]), typeof(Grafico),
                new DadosCanal[3], defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The default is a single three-slot array created when the static field is initialized.
        /// It is shared by every Grafico that never assigns its own, so writing into its elements
        /// is seen by all of them.
        /// </summary>
        public DadosCanal[] DadosCanais {
            get => (DadosCanal[])GetValue(DadosCanaisProperty);
            set => SetValue(DadosCanaisProperty, value);
        }

        // LabelsReferenciaProperty
        public static readonly BindableProperty LabelsReferenciaProperty =
            BindableProperty.Create(nameof(LabelsReferencia), typeof(Referencia), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Holds one Referencia object, not an array, and defaults to null.
        /// </summary>
        public Referencia LabelsReferencia {
            get => (Referencia)GetValue(LabelsReferenciaProperty);
            set => SetValue(LabelsReferenciaProperty, value);
        }

        // DadosReferenciasProperty
        public static readonly BindableProperty DadosReferenciasProperty =
            BindableProperty.Create(nameof(DadosReferencias), typeof(DadosReferencia[]), typeof(Grafico),
                new DadosReferencia[3], defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Like DadosCanais, the default three-slot DadosReferencia array is a single shared
        /// instance across all controls that leave it unset.
        /// </summary>
        public DadosReferencia[] DadosReferencias {
            get => (DadosReferencia[])GetValue(DadosReferenciasProperty);
            set => SetValue(DadosReferenciasProperty, value);
        }

        // DadosTriggerProperty
        public static readonly BindableProperty DadosTriggerProperty =
            BindableProperty.Create(nameof(DadosTrigger), typeof(DadosTrigger), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Trigger settings, null until bound. There is no callback, so a change is only picked up
        /// when the value is next read.
        /// </summary>
        public DadosTrigger DadosTrigger {
            get => (DadosTrigger)GetValue(DadosTriggerProperty);
            set => SetValue(DadosTriggerProperty, value);
        }

        // DadosTempoProperty
        public static readonly BindableProperty DadosTempoProperty =
            BindableProperty.Create(nameof(DadosTempo), typeof(DadosTempo), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Time-base data, null until bound, with no change callback.
        /// </summary>
        public DadosTempo DadosTempo {
            get => (DadosTempo)GetValue(DadosTempoProperty);
            set => SetValue(DadosTempoProperty, value);
        }

        // DadosCursorProperty
        public static readonly BindableProperty DadosCursorProperty =
            BindableProperty.Create(nameof(DadosCursor), typeof(DadosCursor), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Cursor data, null until bound, with no change callback.
        /// </summary>
        public DadosCursor DadosCursor {
            get => (DadosCursor)GetValue(DadosCursorProperty);
            set => SetValue(DadosCursorProperty, value);
        }

        // OnAtualizarDadosCursorCommandProperty
        public static readonly BindableProperty OnAtualizarDadosCursorCommandProperty =
            BindableProperty.Create(nameof(OnAtualizarDadosCursorCommand), typeof(ICommand), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        // OnTriggerAtualizaPosicaoCommandProperty
        public static readonly BindableProperty OnTriggerAtualizaPosicaoCommandProperty =
            BindableProperty.Create(nameof(OnTriggerAtualizaPosicaoCommand), typeof(ICommand), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        // OnTempoAjustePosicaoMoverCommandProperty
        public static readonly BindableProperty OnTempoAjustePosicaoMoverCommandProperty =
            BindableProperty.Create(nameof(OnTempoAjustePosicaoMoverCommand), typeof(ICommand), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        // OnTriggerAjustePosicaoMoverCommandProperty
        public static readonly BindableProperty OnTriggerAjustePosicaoMoverCommandProperty =
            BindableProperty.Create(nameof(OnTriggerAjustePosicaoMoverCommand), typeof(ICommand), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        // OnReguaVerticalPrincipalCommandProperty
        public static readonly BindableProperty OnReguaVerticalPrincipalCommandProperty =
            BindableProperty.Create(nameof(OnReguaVerticalPrincipalCommand), typeof(ICommand), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        // OnReguaVerticalIntermediariaCommandProperty
        public static readonly BindableProperty OnReguaVerticalIntermediariaCommandProperty =
            BindableProperty.Create(nameof(OnReguaVerticalIntermediariaCommand), typeof(ICommand), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        // OnReguaHorizontalPrincipalCommandProperty
        public static readonly BindableProperty OnReguaHorizontalPrincipalCommandProperty =
            BindableProperty.Create(nameof(OnReguaHorizontalPrincipalCommand), typeof(ICommand), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        // OnReguaHorizontalIntermediariaCommandProperty
        public static readonly BindableProperty OnReguaHorizontalIntermediariaCommandProperty =
            BindableProperty.Create(nameof(OnReguaHorizontalIntermediariaCommand), typeof(ICommand), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        // OnReguaLimparCommandProperty
        public static readonly BindableProperty OnReguaLimparCommandProperty =
            BindableProperty.Create(nameof(OnReguaLimparCommand), typeof(ICommand), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        // ReguaItemsVerticalProperty
        public static readonly BindableProperty ReguaItemsVerticalProperty =
            BindableProperty.Create(nameof(ReguaItemsVertical), typeof(ObservableCollection<DadosRegua>), typeof(Grafico),
                null, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Null until a collection is bound. Because the property has no callback, add and remove
        /// events on the collection are not observed here unless something subscribes elsewhere.
        /// </summary>
        public ObservableCollection<DadosRegua> ReguaItemsVertical {
            get => (ObservableCollection<DadosRegua>)GetValue(ReguaItemsVerticalProperty);
            set => SetValue(ReguaItemsVerticalProperty, value);
        }


        // Fim das propriedades

        private IStringsService _stringsServices;

        /// <summary>
        /// Starts false for every new control.
        /// </summary>
        private bool _inicialize = false;


        private SKPaint _paintGrade;


        /// <summary>
        /// InitializeComponent has to come first: it instantiates the XAML tree and assigns the
        /// named fields such as slCanal1 and gridTempo. Every later line in this constructor
        /// dereferences those fields.
        /// </summary>
        public Grafico() {
            InitializeComponent();

            // Resolved once per control from the application-wide service locator and kept for the
            // control's lifetime.
            _stringsServices = Aplicativo.Instance.GetService<IStringsService>();

            // Channel numbers 1 to 3 line up with array positions 0 to 2. Each channel gets its
            // own pair of colors: yellow and dark orange, aqua and blue, and green for both.
            Canais = new DesenhaCanal[3]{new DesenhaCanal(1, Color.Yellow, Color.DarkOrange),
                new DesenhaCanal(2, Color.Aqua, Color.Blue), new DesenhaCanal(3, Color.Green, Color.Green)};

            // All three references share the same white and black pair and are told apart only by
            // their numbers 1 to 3.
            Referencias = new DesenhaCanal[3]{new DesenhaCanal(1, Color.White, Color.Black),
                new DesenhaCanal(2, Color.White, Color.Black), new DesenhaCanal(3, Color.White, Color.Black)};

            // With InputTransparent true and CascadeInputTransparent false, the layout itself lets
            // touches pass through to whatever lies beneath it. Its child views still receive
            // touches, so overlay icons stay tappable without the whole overlay blocking the plot.
            slCanal1.InputTransparent = true;
            slCanal1.CascadeInputTransparent = false;
            slCanal2.InputTransparent = true;
            slCanal2.CascadeInputTransparent = false;
            slCanal3.InputTransparent = true;
            slCanal3.CascadeInputTransparent = false;
            slRefCanal1.InputTransparent = true;
            slRefCanal1.CascadeInputTransparent = false;
            slRefCanal2.InputTransparent = true;
            slRefCanal2.CascadeInputTransparent = false;
            slRefCanal3.InputTransparent = true;
            slRefCanal3.CascadeInputTransparent = false;
            // The time and trigger overlays use the same pass-through-but-children-active setup as
            // the channel layouts.
            gridTempo.InputTransparent = true;
            gridTempo.CascadeInputTransparent = false;
            gridTrigger.InputTransparent = true;
            gridTrigger.CascadeInputTransparent = false;
            // The cursor lines are leaf views with nothing to cascade to, so only InputTransparent
            // is set and touches go through them.
            LineCursorY1.InputTransparent = true;
            LineCursorY2.InputTransparent = true;
            // Amplitude-cursor grid: transparent itself, children still interactive.
            gridCursorAmplitude.InputTransparent = true;
            gridCursorAmplitude.CascadeInputTransparent = false;
            LineCursorX1.InputTransparent = true;
            LineCursorX2.InputTransparent = true;
            // The time cursor follows the same pattern as the amplitude cursor: bare lines fully
            // transparent, container grid transparent with active children.
            gridCursorTempo.InputTransparent = true;
            gridCursorTempo.CascadeInputTransparent = false;
            // The vertical ruler grid also passes touches through while keeping its children able
            // to receive input.
            gridReguaVertical.InputTransparent = true;
            gridReguaVertical.CascadeInputTransparent = false;

            // Created last, so listReguaHorizontal is non-null only after construction completes.
            // It starts empty.
            listReguaHorizontal = new Collection<Grid>();
        }


    }
}
