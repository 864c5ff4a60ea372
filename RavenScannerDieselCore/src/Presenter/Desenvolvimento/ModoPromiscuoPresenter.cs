/*
 * Runs a development screen that lists the readings reported over Bluetooth, lets the user stream
 * one of them, and sends a numeric promiscuous-mode value. Show registers handlers for two kinds
 * of unsolicited messages, keeps the debug system, starts loading the reading list and then
 * displays the view. Incoming reading messages update the matching Leitura in place, and a
 * disconnect message starts a reconnect loop on the UI thread. Fechar removes both handlers, turns
 * readings off and calls ConectarPromiscuoAsync if a system is still connected, then returns to
 * the main menu.
 */
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF.Desenvolvimento;
using Raven.ScannerDiesel.DebugMode;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter.Desenvolvimento
{
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    public class ModoPromiscuoPresenter : BaseXFPresenter<IModoPromiscuoView>
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger(typeof(ModoPromiscuoPresenter).FullName);

        #region Properties
        AsyncDelegateCommand _VoltarCommand;
        public AsyncDelegateCommand VoltarCommand { get { return _VoltarCommand; } set { ChangeProperty(ref _VoltarCommand, value); } }

        AsyncDelegateCommand<Leitura> _LeituraSelecionadaCommand;
        public AsyncDelegateCommand<Leitura> LeituraSelecionadaCommand { get { return _LeituraSelecionadaCommand; } set {
                ChangeProperty(ref _LeituraSelecionadaCommand, value);
            } }

        List<Leitura> _Leituras;
        public List<Leitura> Leituras { get { return _Leituras; } set { ChangeProperty(ref _Leituras, value); } }

        string _ValorPromiscuo;
        public string ValorPromiscuo { get { return _ValorPromiscuo; } set { ChangeProperty(ref _ValorPromiscuo, value); } }

        AsyncDelegateCommand _SetPromiscuoCommand;
        public AsyncDelegateCommand SetPromiscuoCommand { get { return _SetPromiscuoCommand; } set { ChangeProperty(ref _SetPromiscuoCommand, value); } }

        #endregion

        /// <summary>
        /// A count of one makes selection handling run one at a time, so the disable-then-enable
        /// steps from two quick taps cannot interleave.
        /// </summary>
        System.Threading.SemaphoreSlim leituraSemaphore = new System.Threading.SemaphoreSlim(1);

        public ModoPromiscuoPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            VoltarCommand = new AsyncDelegateCommand(OnVoltar);
            LeituraSelecionadaCommand = new AsyncDelegateCommand<Leitura>(OnLeituraSelecionada);
            SetPromiscuoCommand = new AsyncDelegateCommand(OnSetPromiscuo);
        }

        private async Task OnSetPromiscuo()
        {
            // Text that does not parse as an integer is ignored and nothing is sent.
            if (!int.TryParse(ValorPromiscuo, out int v)) { return; }
            var bt = Aplicativo.GetService<BluetoothService>();
            await bt.Protocolo.PromiscuoSet(v);
        }

        private async Task OnLeituraSelecionada(Leitura LeituraSelecionada)
        {
            await leituraSemaphore.WaitAsync();

            var bt = Aplicativo.GetService<BluetoothService>();
            // Every reading is turned off first, so at most one stays active after a selection,
            // and a null selection just clears them all.
            await bt.Protocolo.DesativarTodasLeiturasAsync();
            
            if (LeituraSelecionada != null)
            {
                await bt.Protocolo.CfgLeituraAsync(LeituraSelecionada.Identificador, true, false);
            }

            leituraSemaphore.Release();
        }

        Task OnVoltar()
        {
            return Fechar();
        }


        SistemaDebug sistema;
        public Task Show(SistemaDebug Sistema)
        {
            var bt = Aplicativo.GetService<BluetoothService>();
            // Both handlers must be removed again in Fechar, or they keep firing after the screen
            // closes.
            bt.AddHandler(ComandosBluetooth.URC, Bluetooth_URC);
            bt.AddHandler(ComandosBluetooth.URCLt, Bluetooth_NovaLeitura);
            sistema = Sistema;
            // Seeds the entry with a default, so sending works before the user types anything.
            ValorPromiscuo = "80";
            AtualizaSistemas();
            return ShowView();
        }

        private void Bluetooth_NovaLeitura(ComandosBluetooth Comando, string ComandoStr, string Argumentos, Java.Nio.ByteBuffer Dados)
        {
            //LEITURA
            int id = Convert.ToInt32(Argumentos.Substring(0, 4), 16);
            int valor = Convert.ToInt32(Argumentos.Substring(4, 8), 16);

            if (Leituras != null)
            {
                // SingleOrDefault throws if the list holds the same identifier twice, which is the
                // case AtualizaSistemas reports as repeated IDs.
                var l = Leituras.Where(p => p.Identificador == id).SingleOrDefault();
                if (l != null)
                {
                    l.Valor = valor;
                }
            }
        }

        private void Bluetooth_URC(ComandosBluetooth Comando, string ComandoStr, string Argumentos, Java.Nio.ByteBuffer Dados)
        {
            // Only the two disconnect notices start a reconnect, and every other URC argument is
            // ignored.
            if ((Argumentos != "BtDesconectou") && (Argumentos != "Desconectou")) { return; }
           
            logger.Debug("Conexão perdida ({0})", Argumentos);
            // Marshalled to the UI thread because the reconnect loop shows a dialog.
            Aplicativo.RunOnUIThread(() => ReconectarAsync());
        }

        private async void ReconectarAsync()
        {
            var dlgReconectar = Aplicativo.GetPresenter<Testes.DialogoReconectarPresenter>();
            await dlgReconectar.Show();
            try
            {               
                var bt = Aplicativo.GetService<BluetoothService>();

                // Polls about once a second until the user gives up from the dialog. While the
                // service is not in Normal mode, it waits another second and does not try to
                // reconnect.
                while (!dlgReconectar.UsuarioDesconectou)
                {
                    await Task.Delay(1000);

                    if (bt.ModoOperacao != ModoOperacao.Normal) 
                    {
                        await Task.Delay(1000);
                        continue;
                    }

                    var modoPromiscuo = await bt.Protocolo.ReconectarPromiscuoAsync(sistema.Codigo);
                    // A successful reconnect ends the loop with the screen still open. If the user
                    // disconnected meanwhile, the loop falls through to Fechar instead.
                    if (modoPromiscuo && !dlgReconectar.UsuarioDesconectou) {
                        return; 
                    }
                }
                await Fechar();
            }
            finally
            {
                // Closes the dialog on every exit path, including the early return and any
                // exception.
                dlgReconectar.Close();
            }
        }

        async Task Fechar()
        {
            var bt = Aplicativo.GetService<BluetoothService>();
            bt.RemoveHandler(ComandosBluetooth.URC, Bluetooth_URC);
            bt.RemoveHandler(ComandosBluetooth.URCLt, Bluetooth_NovaLeitura);


            // The protocol calls are skipped when no system is connected, and navigation to the
            // menu still happens.
            if (bt.SistemaConectado)
            {
                await bt.Protocolo.DesativarTodasLeiturasAsync();
                var tmpFuncoes = new Result<FuncoesSuportadas>();
                await bt.Protocolo.ConectarPromiscuoAsync(tmpFuncoes);
            }

            Aplicativo.GetPresenter<MenuPrincipalPresenter>().Show();
        }

        async void AtualizaSistemas()
        {
            var bt = Aplicativo.GetService<BluetoothService>();
            var strings = Aplicativo.GetService<IStringsService>();
            var tmpLeituras = new Result<List<Leitura>>();
            var tmpIdsRepetidos = new Result<List<int>>();

            // Retries only while the service stays in Normal mode. Results not handled by the
            // switch simply loop again.
            while (bt.ModoOperacao == ModoOperacao.Normal)
            {
                var result = await bt.Protocolo.ListarLeiturasAsync(tmpLeituras, tmpIdsRepetidos);
                switch (result)
                {
                    case ListarLeiturasResult.ErroSistemaNaoConectado:
                        // When the connection has dropped, it tries to reconnect with the stored
                        // system code. It gives up with an error dialog only if that fails and the
                        // mode is still Normal.
                        var reconectou = await bt.Protocolo.ReconectarPromiscuoAsync(sistema.Codigo);
                        if (!reconectou && bt.ModoOperacao == ModoOperacao.Normal)
                        {
                            await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_ErroGenerico"));
                            return;
                        }
                        break;
                    case ListarLeiturasResult.ErroKernelOcupado:
                        // A busy kernel is freed by turning off readings and the actuator, and
                        // then the listing is retried.
                        await bt.Protocolo.DesativarTodasLeiturasAsync();
                        await bt.Protocolo.DesativarAtuadorAsync();
                        break;
                    case ListarLeiturasResult.Ok:
                        Leituras = tmpLeituras.Value;
                        if (tmpIdsRepetidos.Value.Count > 0)
                        {
                            // The repeated numeric identifiers are turned into names through Dados
                            // before they are shown in the warning.
                            var tmpIdsRepetidosConverted = tmpIdsRepetidos.Value.Select(x => Dados.Instance.GetNomeEnumLeitura(x)).ToList();
                            await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk("Existem Leituras repetidas!\nIDs repeditos: " + string.Join(", ", tmpIdsRepetidosConverted));
                        }
                        return;
                }
            }
            
            // Reached only after the mode leaves Normal, so the view shows no list.
            Leituras = null;
        }

    }
}
