/*
 * Draws an engine compression test chart with SkiaSharp and lets the user drag cylinder markers
 * along it. Two integer sample arrays arrive through bindable properties and are stored in a pair
 * of channel drawers. OnPaintSurface rebuilds the whole picture on every invalidation from those
 * arrays and the current canvas size. Outside edit mode the height is split into a three-division
 * main pane and a one-division auxiliary pane. With EditarTeste on, the main pane takes the full
 * height and orange markers are drawn at the sample positions in IndicesCilindro. OnTouch moves
 * those markers by writing into that same array, repainting through AtualizarGrafico, and runs
 * RecalcularCilindrosCommand when the finger lifts after an accepted move.
 */
using NLog;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Xaml;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GraficoTesteCompressaoMotor : ContentView
    {
        static readonly Logger logger = LogManager.GetLogger(typeof(GraficoTesteCompressaoMotor).FullName);

        /// <summary>
        /// The length of this array sets the horizontal scale and the spacing of the angle grid,
        /// and 800 is assumed while it is null. A change stores the array as channel 1 without
        /// asking for a repaint.
        /// </summary>
        public static readonly BindableProperty GraficoValoresCanalProperty = BindableProperty.Create(
            propertyName: "GraficoValoresCanal",
            returnType: typeof(int[]),
            declaringType: typeof(GraficoTesteCompressaoMotor),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnGraficoValoresCanalChanged);

        /// <summary>
        /// A change stores the array as channel 2 and then requests a repaint. It is only drawn
        /// while EditarTeste is false.
        /// </summary>
        public static readonly BindableProperty GraficoValoresAuxProperty = BindableProperty.Create(
            propertyName: "GraficoValoresAux",
            returnType: typeof(int[]),
            declaringType: typeof(GraficoTesteCompressaoMotor),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnGraficoValoresAuxChanged);

        public static readonly BindableProperty Canal1EscalaTensaoProperty = BindableProperty.Create(
            propertyName: "Canal1EscalaTensao",
            returnType: typeof(int),
            declaringType: typeof(GraficoTesteCompressaoMotor),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty TesteCompressaoModoProperty = BindableProperty.Create(
            propertyName: "TesteCompressaoModo",
            returnType: typeof(int),
            declaringType: typeof(GraficoTesteCompressaoMotor),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty EscalaCorrenteProperty = BindableProperty.Create(
            propertyName: "EscalaCorrente",
            returnType: typeof(int),
            declaringType: typeof(GraficoTesteCompressaoMotor),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// A change only triggers a repaint, because every size and scale depends on this flag and
        /// is recomputed in OnPaintSurface.
        /// </summary>
        public static readonly BindableProperty EditarTesteProperty = BindableProperty.Create(
            propertyName: "EditarTeste",
            returnType: typeof(bool),
            declaringType: typeof(GraficoTesteCompressaoMotor),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnEditarTesteChanged);

        /// <summary>
        /// Holds sample indices, not pixels. The paint and touch code read it whenever EditarTeste
        /// is true, and dragging overwrites its elements in place.
        /// </summary>
        public static readonly BindableProperty IndicesCilindroProperty = BindableProperty.Create(
            propertyName: "IndicesCilindro",
            returnType: typeof(int[]),
            declaringType: typeof(GraficoTesteCompressaoMotor),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Invoked with a null parameter on release, and only when a drag changed at least one
        /// marker.
        /// </summary>
        public static readonly BindableProperty RecalcularCilindrosCommandProperty = BindableProperty.Create(
            propertyName: "RecalcularCilindrosCommand",
            returnType: typeof(ICommand),
            declaringType: typeof(GraficoTesteCompressaoMotor),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Pixels per raw value unit and pixels per sample. Both are recomputed on each paint, and
        /// OnTouch reuses the values from the latest paint.
        /// </summary>
        float FatorVertical;
        float FatorHorizontal;

        /// <summary>
        /// Fixed margins in pixels, set in the constructor, that separate the plot from the title
        /// and the axis labels.
        /// </summary>
        float paddingLeftGrafico; //Esquerda do gráfico 
        float paddingTopGrafico; //Topo do gráfico 
        float paddingRightGrafico; //Direita do gráfico 
        float paddingBottomGrafico; //Parte de baixo do gráfico

        /// <summary>
        /// Plot size in pixels once the margins are removed, refreshed on every paint.
        /// </summary>
        private float AlturaGrafico { get; set; }
        private float LarguraGrafico { get; set; }

        /// <summary>
        /// Touch point captured on press; drag distance is always measured from here rather than
        /// from the previous move.
        /// </summary>
        private float _viewX, _viewY;
        /// <summary>
        /// Sample index of the dragged marker at press time, the base to which each move's offset
        /// is added.
        /// </summary>
        private int _PosicaoIndiceInicialHorizontal;

        bool moverVertical;
        bool moverHorizontal;

        /// <summary>
        /// Set when a move actually changes a marker, and cleared on release after the command has
        /// been run.
        /// </summary>
        bool recalcularCilindros;
        /// <summary>
        /// Position in IndicesCilindro of the marker being dragged, valid only while
        /// moverHorizontal is true.
        /// </summary>
        int IndiceMover;

        /// <summary>
        /// Guards the one-time creation of the shared paints on the first paint that gets past the
        /// negative-height check.
        /// </summary>
        bool inicialize;
        SKPaint paintGrade;
        SKPaint paintGradeExterna;
        SKPaint paintTitulo;
        SKPaint paintLabelY;
        SKPaint paintLabelX;

        /// <summary>
        /// Element 0 draws channel 1 (main pane) and element 1 draws channel 2 (auxiliary pane).
        /// </summary>
        DesenhaCanalTesteCompressao[] Canais { get; set; }

        public int[] GraficoValoresCanal
        {
            set { SetValue(GraficoValoresCanalProperty, value); }
            get { return (int[])GetValue(GraficoValoresCanalProperty); }
        }

        private readonly IStringsService stringsServices;

        public int[] GraficoValoresAux
        {
            set { SetValue(GraficoValoresAuxProperty, value); }
            get { return (int[])GetValue(GraficoValoresAuxProperty); }
        }

        public int Canal1EscalaTensao
        {
            set { SetValue(Canal1EscalaTensaoProperty, value); }
            get { return (int)GetValue(Canal1EscalaTensaoProperty); }
        }

        public int TesteCompressaoModo
        {
            set { SetValue(TesteCompressaoModoProperty, value); }
            get { return (int)GetValue(TesteCompressaoModoProperty); }
        }

        public int EscalaCorrente
        {
            set { SetValue(EscalaCorrenteProperty, value); }
            get { return (int)GetValue(EscalaCorrenteProperty); }
        }

        public bool EditarTeste
        {
            set { SetValue(EditarTesteProperty, value); }
            get { return (bool)GetValue(EditarTesteProperty); }
        }

        public int[] IndicesCilindro
        {
            set { SetValue(IndicesCilindroProperty, value); }
            get { return (int[])GetValue(IndicesCilindroProperty); }
        }

        public ICommand RecalcularCilindrosCommand
        {
            set { SetValue(RecalcularCilindrosCommandProperty, value); }
            get { return (ICommand)GetValue(RecalcularCilindrosCommandProperty); }
        }

        /// <summary>
        /// Bindable-property callbacks are static, so each handler casts the bindable back to this
        /// control and forwards the new value.
        /// </summary>
        static void OnGraficoValoresCanalChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = (GraficoTesteCompressaoMotor)bindable;
            _this.AtualizaValores(1, (int[])newValue, false);
        }

        static void OnGraficoValoresAuxChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = (GraficoTesteCompressaoMotor)bindable;
            _this.AtualizaValores(2, (int[])newValue, true);
        }

        static void OnEditarTesteChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = (GraficoTesteCompressaoMotor)bindable;
            _this.AtualizarGrafico();
        }

        /// <summary>
        /// The channel number is 1-based and maps to Canais[canal - 1], so only 1 and 2 are valid.
        /// A null array is stored as well, and the paint code then skips that channel.
        /// </summary>
        public void AtualizaValores(int canal, int[] valores, bool atualizarGrafico)
        {
            Canais[canal - 1].Valores = valores;
            if (atualizarGrafico)
                AtualizarGrafico();
        }

        /// <summary>
        /// The margins and both channel drawers must exist before the first paint, since
        /// OnPaintSurface reads them unconditionally.
        /// </summary>
        public GraficoTesteCompressaoMotor()
        {
            InitializeComponent();
            paddingLeftGrafico = 40;
            paddingTopGrafico = 40;
            paddingRightGrafico = 50;
            paddingBottomGrafico = 30;
            Canais = new DesenhaCanalTesteCompressao[] { new DesenhaCanalTesteCompressao(1), new DesenhaCanalTesteCompressao(2) };
            stringsServices = Aplicativo.Instance.GetService<IStringsService>();
        }

        /// <summary>
        /// Each paint clears the canvas and draws the title, grid, channel 1 and axis labels, then
        /// either the auxiliary pane or the markers, depending on EditarTeste.
        /// </summary>
        void OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            // Outside edit mode a 30 px gap separates the main pane from the auxiliary pane; in
            // edit mode no gap is reserved.
            float paddingEsconderNegativoEditarTeste = EditarTeste ? 0 : 30;
            AlturaGrafico = info.Height - paddingBottomGrafico - paddingTopGrafico;
            LarguraGrafico = info.Width - paddingLeftGrafico - paddingRightGrafico;

            // One angle division is a fifth of the samples, so 800 samples give 160 samples per
            // division.
            var divisoesHorizontais = (GraficoValoresCanal?.Length ?? 800) / 5;
            float espacoVertical = (float)(AlturaGrafico - paddingEsconderNegativoEditarTeste) / (EditarTeste ? 3 : 4);
            // Example for a 600 px tall view: AlturaGrafico is 600 - 30 - 40 = 530. In edit mode
            // the spacing is 530 / 3 ≈ 176.7 and the factor is 530 / 3072 ≈ 0.173. Otherwise the
            // spacing is (530 - 30) / 4 = 125 and the factor is 500 / 4096 ≈ 0.122.
            FatorVertical = EditarTeste ? (float)AlturaGrafico / 3072 : (AlturaGrafico - paddingEsconderNegativoEditarTeste) / 4096f;
            FatorHorizontal = LarguraGrafico / (float)(GraficoValoresCanal?.Length ?? 800);

            // A view shorter than the vertical margins yields a negative height, so nothing is
            // drawn. This happens before the paints are created.
            if (AlturaGrafico < 0)
                return;

            if (!inicialize)
            {
                paintGrade = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = Color.Gray.ToSKColor(),
                    IsStroke = true,
                    StrokeWidth = 1,
                    StrokeCap = SKStrokeCap.Butt,
                    PathEffect = SKPathEffect.CreateDash(new float[] { 5.0f, 5.0f }, 10f)
                };

                paintGradeExterna = new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    Color = Color.Black.ToSKColor(),
                    IsStroke = true,
                    StrokeWidth = 2
                };

                paintTitulo = new SKPaint
                {
                    TextSize = 24.0f,
                    IsAntialias = true,
                    Color = Color.Blue.ToSKColor(),
                    IsStroke = false,
                    FakeBoldText = true,
                    TextAlign = SKTextAlign.Center
                };

                paintLabelY = new SKPaint
                {
                    TextSize = 15.0f,
                    IsAntialias = true,
                    Color = Color.Blue.ToSKColor(),
                    IsStroke = false,
                    TextAlign = SKTextAlign.Right
                };

                paintLabelX = new SKPaint
                {
                    TextSize = 15.0f,
                    IsAntialias = true,
                    Color = Color.Gray.ToSKColor(),
                    IsStroke = false,
                    TextAlign = SKTextAlign.Center
                };

                inicialize = true;
            }

            canvas.Clear(Color.White.ToSKColor());

            canvas.DrawText(stringsServices.GetString("oscGuiaTesteCompMotor_titulo"), info.Width / 2, 25, paintTitulo);

            // Bottom of the main pane. With the 600 px example this is 570 in edit mode, or 40 +
            // 530 - 125 - 30 = 415 otherwise, which leaves three divisions at 40, 165, 290 and
            // 415.
            float alturaMaximaPadraoGrafico = (EditarTeste ? paddingTopGrafico + AlturaGrafico : paddingTopGrafico + AlturaGrafico - espacoVertical - paddingEsconderNegativoEditarTeste);

            // Dashed horizontal grid lines are drawn one division apart from the top edge down to
            // the pane bottom.
            for (float i = paddingTopGrafico; i <= alturaMaximaPadraoGrafico; i += espacoVertical)
            {
                if (i >= paddingTopGrafico && i <= alturaMaximaPadraoGrafico)
                    canvas.DrawLine(paddingLeftGrafico, i, paddingLeftGrafico + LarguraGrafico, i, paintGrade);
            }

            canvas.DrawLine(paddingLeftGrafico, paddingTopGrafico, paddingLeftGrafico, alturaMaximaPadraoGrafico, paintGradeExterna);
            canvas.DrawLine(paddingLeftGrafico, alturaMaximaPadraoGrafico, paddingLeftGrafico + LarguraGrafico, alturaMaximaPadraoGrafico, paintGradeExterna);
            canvas.DrawLine(paddingLeftGrafico + LarguraGrafico, paddingTopGrafico, paddingLeftGrafico + LarguraGrafico, alturaMaximaPadraoGrafico, paintGrade);

            // Channel 1 is drawn only when values have been bound. It gets the main pane height,
            // the current scale factors and the pane bottom.
            if (Canais[0].Valores != null)
                Canais[0].Desenhar(canvas, EditarTeste ? AlturaGrafico : AlturaGrafico - espacoVertical - paddingEsconderNegativoEditarTeste, LarguraGrafico, paddingLeftGrafico, paddingTopGrafico, FatorHorizontal, FatorVertical, alturaMaximaPadraoGrafico);

            // The rotation is wrapped in Save/Restore so that it applies only to the vertical axis
            // title.
            canvas.Save();
            canvas.RotateDegrees(270, paddingLeftGrafico - 5, paddingTopGrafico + (1024 * FatorVertical));
            canvas.DrawText("Compressão", paddingLeftGrafico - 5, paddingTopGrafico + (1024 * FatorVertical), paintLabelY);
            canvas.Restore();

            // 3072 raw units always land on the main pane bottom. In edit mode 3072 ×
            // AlturaGrafico / 3072 is the full height, and otherwise 3072 × (AlturaGrafico - 30) /
            // 4096 equals the three divisions above the gap.
            canvas.DrawText("0", paddingLeftGrafico - 5, paddingTopGrafico + (3072 * FatorVertical), paintLabelY);

            int contadorCilindro = 0;

            // The auxiliary pane starts right below the 30 px gap, at 445 in the 600 px example.
            float alturaMinimaSercondarioGrafico = alturaMaximaPadraoGrafico + paddingEsconderNegativoEditarTeste;
            // The first angle line is offset by half a division, and integer division applies.
            // With 800 samples it sits 80 samples in, so the lines fall at 1/10, 3/10, 5/10, 7/10
            // and 9/10 of the width, labelled 0, 180, 360, 540 and 720.
            float larguraDivisoria = paddingLeftGrafico + (divisoesHorizontais / 2) * FatorHorizontal;

            canvas.DrawLine(larguraDivisoria, paddingTopGrafico, larguraDivisoria, alturaMaximaPadraoGrafico, paintGrade);
            canvas.DrawText($"{contadorCilindro * 180}", larguraDivisoria, alturaMaximaPadraoGrafico + 20, paintLabelX);

            contadorCilindro += 1;

            // Each further vertical line is one full division to the right, and its label adds 180
            // to the previous one. The loop stops at the right edge of the plot.
            for (float x = larguraDivisoria + (divisoesHorizontais * FatorHorizontal); x <= paddingLeftGrafico + LarguraGrafico; x += (divisoesHorizontais * FatorHorizontal))
            {
                canvas.DrawLine(x, paddingTopGrafico, x, alturaMaximaPadraoGrafico, paintGrade);

                canvas.DrawText($"{contadorCilindro * 180}", x, alturaMaximaPadraoGrafico + 20, paintLabelX);
                contadorCilindro += 1;
            }

            // The auxiliary pane repeats the same grid and borders, but is one division tall and
            // spans the bottom of the plot.
            if (!EditarTeste)
            {
                // With the 600 px example this draws lines at 445 and 570.
                for (float i = alturaMinimaSercondarioGrafico; i <= paddingTopGrafico + AlturaGrafico; i += espacoVertical)
                {
                    if (i >= alturaMinimaSercondarioGrafico && i <= paddingTopGrafico + AlturaGrafico)
                        canvas.DrawLine(paddingLeftGrafico, i, paddingLeftGrafico + LarguraGrafico, i, paintGrade);
                }

                canvas.DrawLine(paddingLeftGrafico, alturaMinimaSercondarioGrafico, paddingLeftGrafico, paddingTopGrafico + AlturaGrafico, paintGradeExterna);
                canvas.DrawLine(paddingLeftGrafico, paddingTopGrafico + AlturaGrafico, paddingLeftGrafico + LarguraGrafico, paddingTopGrafico + AlturaGrafico, paintGradeExterna);

                canvas.DrawLine(larguraDivisoria, alturaMinimaSercondarioGrafico, larguraDivisoria, paddingTopGrafico + AlturaGrafico, paintGrade);
                for (float x = larguraDivisoria + (divisoesHorizontais * FatorHorizontal); x <= paddingLeftGrafico + LarguraGrafico; x += (divisoesHorizontais * FatorHorizontal))
                {
                    canvas.DrawLine(x, alturaMinimaSercondarioGrafico, x, paddingTopGrafico + AlturaGrafico, paintGrade);
                }

                canvas.DrawLine(paddingLeftGrafico + LarguraGrafico, alturaMinimaSercondarioGrafico, paddingLeftGrafico + LarguraGrafico, paddingTopGrafico + AlturaGrafico, paintGrade);

                // Channel 2 gets a height of one division, with its top placed one division above
                // the plot bottom.
                if (Canais[1].Valores != null)
                    Canais[1].Desenhar(canvas, espacoVertical, LarguraGrafico, paddingLeftGrafico, paddingTopGrafico + AlturaGrafico - espacoVertical, FatorHorizontal, FatorVertical, paddingTopGrafico + AlturaGrafico);

                canvas.DrawText("Aux", paddingLeftGrafico - 5, paddingTopGrafico + AlturaGrafico, paintLabelY);
            }

            if (EditarTeste)
            {
                var paintCilindro = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = Color.Orange.ToSKColor(),
                    IsAntialias = true,
                    StrokeWidth = 1
                };

                // This is the same value as FatorHorizontal: pixels per sample.
                float tamanhoDivisaoHorizontal = LarguraGrafico / (float)(GraficoValoresCanal?.Length ?? 800);
                // The icon is drawn only when the cache returns a bitmap, and the marker lines are
                // drawn either way.
                SKBitmap bitmap = SKBitmapCache.GetBitmap(@"Osciloscopio\oscTesteCompressaoCilindro.png");
                for (int i = 0; i < IndicesCilindro.Length; i++)
                {
                    float x = paddingLeftGrafico + (IndicesCilindro[i] * tamanhoDivisaoHorizontal);
                    canvas.DrawLine(x, paddingTopGrafico, x, paddingTopGrafico + AlturaGrafico, paintCilindro);

                    // The icon is centred on the marker just below the plot. Markers outside the
                    // visible width keep their line but get no icon.
                    if (bitmap != null && x > paddingLeftGrafico - 15 && x < paddingLeftGrafico + LarguraGrafico)
                        canvas.DrawBitmap(bitmap, x - (bitmap.Width / 2), paddingTopGrafico + AlturaGrafico, null);
                }
            }

            canvas.Flush();
        }

        /// <summary>
        /// A press in a band around the icon strip below the plot can grab a marker. Moves then
        /// recompute its index, and release or cancel ends the drag.
        /// </summary>
        void OnTouch(object sender, SKTouchEventArgs args) // touch event handler
        {
            switch (args.ActionType)
            {
                case SKTouchAction.Pressed:
                    _viewX = args.Location.X;
                    _viewY = args.Location.Y;

                    // The grab band runs from 30 px above the plot bottom to 45 px below it, which
                    // covers the icons. It only applies in edit mode.
                    if (_viewY >= (paddingTopGrafico + AlturaGrafico) - 30 && _viewY <= (paddingTopGrafico + AlturaGrafico) + 45 && EditarTeste)
                    {
                        moverHorizontal = false;

                        float[] posicoes = new float[IndicesCilindro.Length];

                        for (int indice = 0; indice < posicoes.Length; indice++)
                        {
                            posicoes[indice] = paddingLeftGrafico + ((IndicesCilindro[indice] * FatorHorizontal) <= paddingLeftGrafico ? 0 :
                                                                     (IndicesCilindro[indice] * FatorHorizontal) >= (paddingLeftGrafico + LarguraGrafico) ? (paddingLeftGrafico + LarguraGrafico) :
                                                                      (IndicesCilindro[indice] * FatorHorizontal));
                        }

                        for (int i = 0; i < posicoes.Length; i++)
                        {
                            // A marker is grabbed when the touch is within 20 px of it, and the
                            // first match in array order wins. If nothing matches, no drag
                            // starts.
                            if (_viewX > paddingLeftGrafico + (IndicesCilindro[i] * FatorHorizontal) - 20 &&
                                _viewX < paddingLeftGrafico + (IndicesCilindro[i] * FatorHorizontal) + 20)
                            {
                                IndiceMover = i;
                                moverHorizontal = true;
                                break;
                            }
                        }

                        // The index at press time is kept so each move can be applied as an offset
                        // from it.
                        if (moverHorizontal)
                            _PosicaoIndiceInicialHorizontal = IndicesCilindro[IndiceMover];
                    }
                    break;

                case SKTouchAction.Moved:
                    if (moverHorizontal)
                    {
                        // The pixel offset is truncated to whole pixels and then converted to
                        // samples, with integer truncation. Example: at 0.5 px per sample, a 30 px
                        // drag moves the marker 60 samples from where it started.
                        int deslocamento = (int)(args.Location.X - _viewX);
                        int novoIndice = _PosicaoIndiceInicialHorizontal + (int)(deslocamento / (float)FatorHorizontal);

                        // Each marker must stay at least 16 samples away from its neighbours, so
                        // the order of the array is kept. Moves that break a limit are ignored,
                        // and the marker stays at its last accepted index.
                        if (IndiceMover == 0)
                        {
                            // The first marker is bounded below by index 1 and above by the next
                            // marker.
                            if (novoIndice > 0 && novoIndice < IndicesCilindro[IndiceMover + 1] - 15 && IndicesCilindro[IndiceMover] != novoIndice)
                            {
                                recalcularCilindros = true;
                                IndicesCilindro[IndiceMover] = novoIndice;
                                AtualizarGrafico();
                            }
                        }
                        else if (IndiceMover > 0 && IndiceMover < IndicesCilindro.Length - 1)
                        {
                            // Middle markers are bounded by both neighbours.
                            if (novoIndice > IndicesCilindro[IndiceMover - 1] + 15 && novoIndice < IndicesCilindro[IndiceMover + 1] - 15 && IndicesCilindro[IndiceMover] != novoIndice)
                            {
                                recalcularCilindros = true;
                                IndicesCilindro[IndiceMover] = novoIndice;
                                AtualizarGrafico();
                            }
                        }
                        else
                        {
                            // The last marker is bounded by the previous marker and by the number
                            // of channel 1 samples.
                            if (novoIndice > IndicesCilindro[IndiceMover - 1] + 15 && novoIndice < GraficoValoresCanal.Length && IndicesCilindro[IndiceMover] != novoIndice)
                            {
                                recalcularCilindros = true;
                                IndicesCilindro[IndiceMover] = novoIndice;
                                AtualizarGrafico();
                            }
                        }
                    }
                    break;

                // Release and cancel are treated alike, so an interrupted drag still runs the
                // command if a move was accepted.
                case SKTouchAction.Released:
                case SKTouchAction.Cancelled:
                    if (moverVertical)
                    {
                        moverVertical = false;
                    }
                    else if (moverHorizontal)
                    {
                        moverHorizontal = false;

                        // In shown code the command is the only notice sent to the owner, because
                        // the array elements change in place and no new value is set on the
                        // property.
                        if (recalcularCilindros)
                        {
                            recalcularCilindros = false;
                            RecalcularCilindrosCommand?.Execute(null);
                        }
                    }
                    break;
            }
            // SkiaSharp only delivers Moved and Released events for a touch whose Pressed event
            // was marked handled, so this keeps drags working.
            args.Handled = true;
        }

        /// <summary>
        /// Asks for a repaint only; the drawing itself happens later in OnPaintSurface.
        /// </summary>
        public void AtualizarGrafico()
        {
            // The invalidation is posted to the UI thread so that callers such as property-changed
            // handlers can call this from any thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                grafico.InvalidateSurface();
            });
        }
    }
}
