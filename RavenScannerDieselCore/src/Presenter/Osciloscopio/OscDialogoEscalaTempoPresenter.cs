/*
 * Runs a dialog for choosing one of 18 oscilloscope time-scale steps, each identified by an
 * integer code from 1 (the 10 µs button) to 18 (the 5 s button). ShowAsync stores the caller's
 * current code and title, derives the highlighted button from that code, and shows the view. Each
 * step command records its button and code, then AtualizaTempo sends the code to the oscilloscope
 * through BluetoothService and closes the dialog. AtualizaTempo is guarded by the key "guard", so
 * a step is only sent while that key can be taken. The cancel command closes the dialog without
 * contacting the device.
 */
using System;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio {
    public class OscDialogoEscalaTempoPresenter : BaseXFDialogPresenter<IOscDialogoEscalaTempoView> {
        /// <summary>
        /// Key that AtualizaTempo passes to both AsyncLock and AsyncRelease; both calls must use
        /// the same key so the release matches the lock.
        /// </summary>
        const string guardKey = "guard";

        BotaoEscalaTempo _Botao;
        string _Titulo;
        int _Escala;
        AsyncDelegateCommand _CancelarCommand;
        AsyncDelegateCommand _EscalaTempo10usCommand;
        AsyncDelegateCommand _EscalaTempo25usCommand;
        AsyncDelegateCommand _EscalaTempo50usCommand;
        AsyncDelegateCommand _EscalaTempo100usCommand;
        AsyncDelegateCommand _EscalaTempo250usCommand;
        AsyncDelegateCommand _EscalaTempo500usCommand;
        AsyncDelegateCommand _EscalaTempo1msCommand;
        AsyncDelegateCommand _EscalaTempo2msCommand;
        AsyncDelegateCommand _EscalaTempo5msCommand;
        AsyncDelegateCommand _EscalaTempo10msCommand;
        AsyncDelegateCommand _EscalaTempo25msCommand;
        AsyncDelegateCommand _EscalaTempo50msCommand;
        AsyncDelegateCommand _EscalaTempo100msCommand;
        AsyncDelegateCommand _EscalaTempo250msCommand;
        AsyncDelegateCommand _EscalaTempo500msCommand;
        AsyncDelegateCommand _EscalaTempo1sCommand;
        AsyncDelegateCommand _EscalaTempo2sCommand;
        AsyncDelegateCommand _EscalaTempo5sCommand;

        /// <summary>
        /// Button that the view shows as selected. It is kept in step with Escala by retornaBotao
        /// when the dialog opens, and by each step handler when a step is chosen.
        /// </summary>
        public BotaoEscalaTempo Botao {
            get { return _Botao; }
            set { ChangeProperty(ref _Botao, value); }
        }
        /// <summary>
        /// Caption supplied by ShowAsync each time the dialog is opened.
        /// </summary>
        public string Titulo {
            get { return _Titulo; }
            set { ChangeProperty(ref _Titulo, value); }
        }
        /// <summary>
        /// Current scale code, 1 to 18 in the order of the step commands below. It is written by
        /// ShowAsync and the handlers, and it is the value sent to the device.
        /// </summary>
        public int Escala {
            get { return _Escala; }
            set { ChangeProperty(ref _Escala, value); }
        }
        /// <summary>
        /// Closes the dialog and leaves Escala and the device unchanged.
        /// </summary>
        public AsyncDelegateCommand CancelarCommand {
            get { return _CancelarCommand; }
            set { ChangeProperty(ref _CancelarCommand, value); }
        }
        /// <summary>
        /// Each of the 18 step commands is bound in the constructor to the handler with the
        /// matching suffix; their order, 10us through 5s, matches codes 1 through 18.
        /// </summary>
        public AsyncDelegateCommand EscalaTempo10usCommand {
            get { return _EscalaTempo10usCommand; }
            set { ChangeProperty(ref _EscalaTempo10usCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo25usCommand {
            get { return _EscalaTempo25usCommand; }
            set { ChangeProperty(ref _EscalaTempo25usCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo50usCommand {
            get { return _EscalaTempo50usCommand; }
            set { ChangeProperty(ref _EscalaTempo50usCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo100usCommand {
            get { return _EscalaTempo100usCommand; }
            set { ChangeProperty(ref _EscalaTempo100usCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo250usCommand {
            get { return _EscalaTempo250usCommand; }
            set { ChangeProperty(ref _EscalaTempo250usCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo500usCommand {
            get { return _EscalaTempo500usCommand; }
            set { ChangeProperty(ref _EscalaTempo500usCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo1msCommand {
            get { return _EscalaTempo1msCommand; }
            set { ChangeProperty(ref _EscalaTempo1msCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo2msCommand {
            get { return _EscalaTempo2msCommand; }
            set { ChangeProperty(ref _EscalaTempo2msCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo5msCommand {
            get { return _EscalaTempo5msCommand; }
            set { ChangeProperty(ref _EscalaTempo5msCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo10msCommand {
            get { return _EscalaTempo10msCommand; }
            set { ChangeProperty(ref _EscalaTempo10msCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo25msCommand {
            get { return _EscalaTempo25msCommand; }
            set { ChangeProperty(ref _EscalaTempo25msCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo50msCommand {
            get { return _EscalaTempo50msCommand; }
            set { ChangeProperty(ref _EscalaTempo50msCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo100msCommand {
            get { return _EscalaTempo100msCommand; }
            set { ChangeProperty(ref _EscalaTempo100msCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo250msCommand {
            get { return _EscalaTempo250msCommand; }
            set { ChangeProperty(ref _EscalaTempo250msCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo500msCommand {
            get { return _EscalaTempo500msCommand; }
            set { ChangeProperty(ref _EscalaTempo500msCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo1sCommand {
            get { return _EscalaTempo1sCommand; }
            set { ChangeProperty(ref _EscalaTempo1sCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo2sCommand {
            get { return _EscalaTempo2sCommand; }
            set { ChangeProperty(ref _EscalaTempo2sCommand, value); }
        }
        public AsyncDelegateCommand EscalaTempo5sCommand {
            get { return _EscalaTempo5sCommand; }
            set { ChangeProperty(ref _EscalaTempo5sCommand, value); }
        }


        /// <summary>
        /// Creates every command once, through the public setters, so that the view can bind to
        /// them as soon as the presenter exists. All step commands go through AtualizaTempo, while
        /// cancel only closes the view.
        /// </summary>
        public OscDialogoEscalaTempoPresenter(Aplicativo Aplicativo): base(Aplicativo) {
            EscalaTempo10usCommand = new AsyncDelegateCommand(OnEscalaTempo10us);
            EscalaTempo25usCommand = new AsyncDelegateCommand(OnEscalaTempo25us);
            EscalaTempo50usCommand = new AsyncDelegateCommand(OnEscalaTempo50us);
            EscalaTempo100usCommand = new AsyncDelegateCommand(OnEscalaTempo100us);
            EscalaTempo250usCommand = new AsyncDelegateCommand(OnEscalaTempo250us);
            EscalaTempo500usCommand = new AsyncDelegateCommand(OnEscalaTempo500us);
            EscalaTempo1msCommand = new AsyncDelegateCommand(OnEscalaTempo1ms);
            EscalaTempo2msCommand = new AsyncDelegateCommand(OnEscalaTempo2ms);
            EscalaTempo5msCommand = new AsyncDelegateCommand(OnEscalaTempo5ms);
            EscalaTempo10msCommand = new AsyncDelegateCommand(OnEscalaTempo10ms);
            EscalaTempo25msCommand = new AsyncDelegateCommand(OnEscalaTempo25ms);
            EscalaTempo50msCommand = new AsyncDelegateCommand(OnEscalaTempo50ms);
            EscalaTempo100msCommand = new AsyncDelegateCommand(OnEscalaTempo100ms);
            EscalaTempo250msCommand = new AsyncDelegateCommand(OnEscalaTempo250ms);
            EscalaTempo500msCommand = new AsyncDelegateCommand(OnEscalaTempo500ms);
            EscalaTempo1sCommand = new AsyncDelegateCommand(OnEscalaTempo1s);
            EscalaTempo2sCommand = new AsyncDelegateCommand(OnEscalaTempo2s);
            EscalaTempo5sCommand = new AsyncDelegateCommand(OnEscalaTempo5s);
            CancelarCommand = new AsyncDelegateCommand(OnCancelar);
        }

        /// <summary>
        /// Escala must be assigned before retornaBotao runs, because the switch reads Escala. For
        /// example, escala 7 makes Botao EscalaTempo_1ms before the view appears. A byte above 18,
        /// or 0, matches no case, so Botao keeps whatever it held before. The returned task is
        /// whatever ShowView returns.
        /// </summary>
        public Task ShowAsync(string titulo, byte escala) {
            Escala = escala;
            Titulo = titulo;
            retornaBotao();
            return ShowView(true);
        }

        /// <summary>
        /// Step handler: sets the button and code for its step, then hands the code to
        /// AtualizaTempo, whose task it returns. Here 10 µs maps to code 1; every following handler
        /// uses the next code up.
        /// </summary>
        Task OnEscalaTempo10us() {
            Escala = 1;
            Botao = BotaoEscalaTempo.EscalaTempo_10us;
            return AtualizaTempo(Escala);
        }

        Task OnEscalaTempo25us() {
            Botao = BotaoEscalaTempo.EscalaTempo_25us;
            Escala = 2;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo50us() {
            Botao = BotaoEscalaTempo.EscalaTempo_50us;
            Escala = 3;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo100us() {
            Botao = BotaoEscalaTempo.EscalaTempo_100us;
            Escala = 4;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo250us() {
            Botao = BotaoEscalaTempo.EscalaTempo_250us;
            Escala = 5;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo500us() {
            Botao = BotaoEscalaTempo.EscalaTempo_500us;
            Escala = 6;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo1ms() {
            Botao = BotaoEscalaTempo.EscalaTempo_1ms;
            Escala = 7;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo2ms() {
            Botao =  BotaoEscalaTempo.EscalaTempo_2ms;
            Escala = 8;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo5ms() {
            Botao = BotaoEscalaTempo.EscalaTempo_5ms;
            Escala = 9;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo10ms() {
            Botao = BotaoEscalaTempo.EscalaTempo_10ms;
            Escala = 10;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo25ms() {
            Botao = BotaoEscalaTempo.EscalaTempo_25ms;
            Escala = 11;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo50ms() {
            Botao = BotaoEscalaTempo.EscalaTempo_50ms;
            Escala = 12;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo100ms() {
            Botao = BotaoEscalaTempo.EscalaTempo_100ms;
            Escala = 13;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo250ms() {
            Botao = BotaoEscalaTempo.EscalaTempo_250ms;
            Escala = 14;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo500ms() {
            Botao = BotaoEscalaTempo.EscalaTempo_500ms;
            Escala = 15;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo1s() {
            Botao = BotaoEscalaTempo.EscalaTempo_1s;
            Escala = 16;
            return AtualizaTempo(Escala);
        }
        Task OnEscalaTempo2s() {
            Botao = BotaoEscalaTempo.EscalaTempo_2s;
            Escala = 17;
            return AtualizaTempo(Escala);
        }
        /// <summary>
        /// Last step: code 18, the highest value that retornaBotao maps back to a button.
        /// </summary>
        Task OnEscalaTempo5s() {
            Botao = BotaoEscalaTempo.EscalaTempo_5s;
            Escala = 18;
            return AtualizaTempo(Escala);

        }
        /// <summary>
        /// Does not await CloseView and returns an already completed task, so the command finishes
        /// without waiting for the view to close.
        /// </summary>
        Task OnCancelar() {
            CloseView();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sends a scale code to the device and closes the dialog once the send finishes. Handlers
        /// pass their own code, so the assignment to Escala repeats a value that is already set.
        /// The device is contacted only if AsyncLock(guardKey) succeeds.
        /// </summary>
        async Task AtualizaTempo(int escala) {
            // When the guard cannot be taken, the method returns without sending and without
            // closing. A tap made while an earlier send is still running therefore has no effect
            // on the device, but Botao and Escala were already changed by its handler.
            if (!AsyncLock(guardKey))
                return;
            try {
                Escala = escala;
                // The send is awaited before CloseView, so the dialog stays open until the device
                // call completes. If the call throws, CloseView is skipped and the exception
                // passes to the command after the finally block runs.
                await Aplicativo.GetService<BluetoothService>().Osciloscopio.TempoMudaEscala(escala);
                await CloseView();
            }
            finally {
                // The key is released in finally, so it is freed whether the send and close
                // succeed or throw. A later step can then take it again.
                AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Maps the current Escala code to its button, reversing the assignments made by the step
        /// handlers. It is used only by ShowAsync, so an opened dialog highlights the caller's
        /// current scale.
        /// </summary>
        void retornaBotao()
        {
            // Cases 1 to 18 follow the handlers' order, for example 13 gives EscalaTempo_100ms.
            // There is no default branch, so any other value leaves Botao unchanged.
            switch (Escala)
            {
                case (1):
                    Botao = BotaoEscalaTempo.EscalaTempo_10us;
                    break;
                case (2):
                    Botao = BotaoEscalaTempo.EscalaTempo_25us;
                    break;
                case (3):
                    Botao = BotaoEscalaTempo.EscalaTempo_50us;
                    break;
                case (4):
                    Botao = BotaoEscalaTempo.EscalaTempo_100us;
                    break;
                case (5):
                    Botao = BotaoEscalaTempo.EscalaTempo_250us;
                    break;
                case (6):
                    Botao = BotaoEscalaTempo.EscalaTempo_500us;
                    break;
                case (7):
                    Botao = BotaoEscalaTempo.EscalaTempo_1ms;
                    break;
                case (8):
                    Botao = BotaoEscalaTempo.EscalaTempo_2ms;
                    break;
                case (9):
                    Botao = BotaoEscalaTempo.EscalaTempo_5ms;
                    break;
                case (10):
                    Botao = BotaoEscalaTempo.EscalaTempo_10ms;
                    break;
                case (11):
                    Botao = BotaoEscalaTempo.EscalaTempo_25ms;
                    break;
                case (12):
                    Botao = BotaoEscalaTempo.EscalaTempo_50ms;
                    break;
                case (13):
                    Botao = BotaoEscalaTempo.EscalaTempo_100ms;
                    break;
                case (14):
                    Botao = BotaoEscalaTempo.EscalaTempo_250ms;
                    break;
                case (15):
                    Botao = BotaoEscalaTempo.EscalaTempo_500ms;
                    break;
                case (16):
                    Botao = BotaoEscalaTempo.EscalaTempo_1s;
                    break;
                case (17):
                    Botao = BotaoEscalaTempo.EscalaTempo_2s;
                    break;
                case (18):
                    Botao = BotaoEscalaTempo.EscalaTempo_5s;
                    break;
            }
        }
    }
}
