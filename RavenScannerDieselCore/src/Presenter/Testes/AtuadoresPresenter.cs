/*
 * Runs the actuator test screen: it lists the actuators reported by the connected system, sorted
 * by localized description, and switches one of them on or off at a time over Bluetooth.
 * Activation first reads the engine RPM through a temporary URCLt handler, and when the engine
 * state does not match the actuator's mode it asks the user to confirm. Both the listing and the
 * activation retry after a reconnect. atuadorAtivo tracks the single active actuator and drives
 * the command's CanExecute. The two dialog fields let disconnect and close notifications dismiss
 * an open dialog, and NotifyClose switches off any actuator left active.
 */
using Raven.ScannerDiesel.Core.Model;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter.Testes
{
    using Raven.ScannerDiesel.Core.Services.Bluetooth;
    using Raven.ScannerDiesel.Core.Services;
    using Raven.ScannerDiesel.Core.ViewsXF;
    using Raven.ScannerDiesel.Core.ViewsXF.Testes;
    using Raven.ScannerDiesel.Dados;
    using Raven.ScannerDiesel.Core.Kernel;

    public class AtuadoresPresenter : BaseXFSubViewPresenter<IAtuadoresView>, INotifyDiconected, INotifyReconnected, INotifyClose
    {
        private AsyncDelegateCommand<Atuador> _AtivarCommand;
        public AsyncDelegateCommand<Atuador> AtivarCommand { get => _AtivarCommand; set => ChangeProperty(ref _AtivarCommand, value); }

        private bool _Atualizando;
        public bool Atualizando { get => _Atualizando; set => ChangeProperty(ref _Atualizando, value); }

        private List<Atuador> _Atuadores;
        public List<Atuador> Atuadores { get => _Atuadores; set => ChangeProperty(ref _Atuadores, value); }

        private Sistema sistema;
        private Atuador atuadorAtivo;
        private DialogoConfirmarPresenter dialogoErroGenerico;
        private DialogoConfirmarPresenter dialogoConfirmarMotorLigado;
        private bool precisaAtualizarLista;

        protected override ISubViewHost Host => Aplicativo.GetPresenter<MenuTestesPresenter>().View;

        public AtuadoresPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            // While no actuator is active, any actuator can run the command; once one is active,
            // only that one can, so the same button turns it back off.
            AtivarCommand = new AsyncDelegateCommand<Atuador>(OnAtivar, (a) => atuadorAtivo == null || a == atuadorAtivo);
        }

        private async Task OnAtivar(Atuador atuador)
        {
            var bt = Aplicativo.GetService<BluetoothService>();
            // Lazy, so the strings service is looked up only when a confirmation message is
            // actually needed.
            Lazy<IStringsService> strings = new Lazy<IStringsService>(() => Aplicativo.GetService<IStringsService>());

            // The loop normally runs once. It repeats only through the continue after a successful
            // reconnect, and each pass disables all readings again first.
            while (bt.SistemaConectado)
            {
                await bt.Protocolo.DesativarTodasLeiturasAsync();

                // The engine check only happens when switching on, and only for actuators whose
                // mode depends on the engine state.
                if (atuadorAtivo == null && atuador.Modo != ModoAtuador.TantoFaz)
                {
                    bool motorLigado = false;
                    bool doneLeitura = false;
                    bool erroLeitura = false;
                    // The reply text holds 4 hex digits of error code followed by 8 hex digits of
                    // RPM. For example, "0000000003E8" gives error 0 and RPM 1000, so the motor
                    // counts as running.
                    var ltHandler = new BluetoothService.BluetoothCommandDelegate((ComandosBluetooth c, String s, String a) =>
                    {
                        int codigoErroLt = Convert.ToInt32(a.Substring(0, 4), 16);
                        int rpmLt = Convert.ToInt32(a.Substring(4, 8), 16);

                        if (codigoErroLt != 0)
                        {
                            erroLeitura = true;
                        }

                        motorLigado = rpmLt > 0;
                        doneLeitura = true;
                    });

                    bt.AddHandler(ComandosBluetooth.URCLt, ltHandler);
                    try
                    {
                        // The reading's result is not returned here; it arrives asynchronously
                        // through ltHandler, registered just above.
                        switch (await bt.Protocolo.CfgLeituraAsync(0, true, true))
                        {
                            case CfgLeituraResult.Ok:
                                // Polls every 100 ms until the handler has answered or the
                                // connection leaves normal mode or drops. In the latter case
                                // motorLigado stays false.
                                while(!doneLeitura && bt.ModoOperacao == ModoOperacao.Normal && bt.SistemaConectado)
                                    await Task.Delay(100);
                                break;
                            case CfgLeituraResult.ErroNaoConectado:
                                var reconectei = await bt.Protocolo.ReconectarAsync(sistema);
                                if (!reconectei)
                                {
                                    await MostraErroGenericoAsync();
                                    return;
                                }
                                continue;
                            default:
                                await MostraErroGenericoAsync();
                                return;
                        }
                    } finally
                    {
                        // Removing the handler in finally unhooks it on every exit, including the
                        // return and continue inside the switch.
                        bt.RemoveHandler(ComandosBluetooth.URCLt, ltHandler);
                    }

                    if (erroLeitura)
                    {
                        await MostraErroGenericoAsync();
                        return;
                    }

                    // Asks for confirmation whenever the measured engine state differs from the
                    // actuator's required mode. The message tells the user to start or stop the
                    // engine, depending on that mode.
                    if ((motorLigado && atuador.Modo != ModoAtuador.MotorLigado) || (!motorLigado && atuador.Modo != ModoAtuador.MotorDesligado))
                    {
                        try
                        {
                            string msg = strings.Value.GetString(atuador.Modo == ModoAtuador.MotorLigado ? "atuador_ligarMotor" : "atuador_desligarMotor");
                            dialogoConfirmarMotorLigado = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();
                            var confirmacao = await dialogoConfirmarMotorLigado.ShowOkCancel(msg);
                            // Leaves the outer loop, so a cancelled confirmation skips the
                            // activation entirely.
                            if (confirmacao != RespostaDialogoConfirmacao.Ok)
                                break;
                        } finally
                        {
                            dialogoConfirmarMotorLigado = null;
                        }
                    }
                    
                }
                    

                // With an actuator already active, the command can only target that one, so false
                // here means switching it off.
                bool ativar = atuadorAtivo == null;
                var resultado = await bt.Protocolo.UsarAtuadorAsync(atuador.Identificador, ativar);

                switch (resultado)
                {
                    // Local state changes only on Ok. Any other result leaves both the actuator
                    // and atuadorAtivo untouched.
                    case UsarAtuadorResult.Ok:
                        atuador.Ativo = ativar;
                        atuadorAtivo = ativar ? atuador : null;

                        AtivarCommand.RaiseCanExecuteChanged();
                        break;
                }

                break;
            }
        }

        private async Task MostraErroGenericoAsync()
        {
            var strings = Aplicativo.GetService<IStringsService>();
            dialogoErroGenerico = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();
            await dialogoErroGenerico.ShowOk(strings.GetString("conectar_ErroGenerico"));
            dialogoErroGenerico = null;
        }

        public async Task Show(Sistema Sistema)
        {
            // If another locked operation is already running, this call returns without doing
            // anything.
            if (!AsyncLock())
                return;

            try
            {
                sistema = Sistema;
                Atualizando = true;
                await ShowView();
                await AtualizaAtuadores();
            } finally
            {
                AsyncRelease();
            }
        }

        /// <summary>
        /// Retries the listing while the system is connected. A busy kernel is handled by disabling
        /// readings and actuators, and an unknown result clears the list and flags it for a refresh
        /// on reconnect.
        /// </summary>
        private async Task AtualizaAtuadores()
        {
            Atualizando = true;
            try
            {
                var bt = Aplicativo.GetService<BluetoothService>();
                var retAtuadores = new Result<List<Atuador>>();
                var strings = Aplicativo.GetService<IStringsService>();

                while (bt.SistemaConectado)
                {
                    var listarAtuadoresResult = await bt.Protocolo.ListarAtuadoresAsync(retAtuadores);
                    switch(listarAtuadoresResult)
                    {
                        case ListarAtuadoresResult.ErroNaoConectado:
                            var reconectado = await bt.Protocolo.ReconectarAsync(sistema);
                            if (!reconectado)
                            {
                                dialogoErroGenerico = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();
                                await dialogoErroGenerico.ShowOk(strings.GetString("conectar_ErroGenerico"));
                                dialogoErroGenerico = null;
                                return;
                            }
                            break;
                        case ListarAtuadoresResult.ErroKernelOcupado:
                            await bt.Protocolo.DesativarTodasLeiturasAsync();
                            await bt.Protocolo.DesativarAtuadorAsync();
                            break;
                        case ListarAtuadoresResult.Ok:
                            // Sorts in place on a worker thread, comparing the localized
                            // descriptions rather than the raw string keys.
                            await Task.Run(() => retAtuadores.Value.Sort((l, r) => strings.GetString(l.Descricao).CompareTo(strings.GetString(r.Descricao))));
                            Atuadores = retAtuadores.Value;
                            return;
                        default:
                            precisaAtualizarLista = true;
                            Atuadores = null;
                            break;
                    }
                }
            }
            finally
            {
                Atualizando = false;
            }

        }

        public void NotifyDisconnected()
        {
            FecharDialogos();
        }

        /// <summary>
        /// Closes whichever dialog is open, preferring the error dialog, and clears both fields so
        /// a later call does nothing.
        /// </summary>
        private void FecharDialogos()
        {
            DialogoConfirmarPresenter dialog = dialogoErroGenerico ?? dialogoConfirmarMotorLigado;
            if (dialog != null)
            {
                dialog.Close();
                dialogoErroGenerico = dialogoConfirmarMotorLigado = null;
            }
        }

        public void NotifyReconnected()
        {
            // Refreshes only after a listing ended with an unhandled result. The call is not
            // awaited.
            if (precisaAtualizarLista)
            {
                precisaAtualizarLista = false;
                AtualizaAtuadores();
            }
        }

        public void NotifyClose()
        {
            if(atuadorAtivo != null)
            {
                // Runs the deactivation on a new thread and blocks until it finishes, so the
                // actuator is switched off before the dialogs close.
                AwaitableThread.RunNewThread(() =>
                {
                    var bt = Aplicativo.GetService<BluetoothService>();
                    bt.Protocolo.DesativarAtuadorAsync().Wait();
                    atuadorAtivo = null;
                }).Wait();
            }
            FecharDialogos();
        }
    }
}
