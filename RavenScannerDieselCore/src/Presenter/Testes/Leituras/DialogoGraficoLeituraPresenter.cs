/*
 * Shows a dialog that charts live readings received over Bluetooth in four fixed chart slots. Show
 * registers a handler for URCLt messages, fills the slots from the given readings and enables
 * reporting of every reading and extra reading through the protocol before opening the view. Each
 * incoming message is parsed from hex text into an identifier and a value, and the value goes to
 * the slot of the matching reading unless the dialog is paused. Close unregisters the handler and
 * then closes the view.
 */
using NLog;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Leituras
{
    public class DialogoGraficoLeituraPresenter : BaseXFDialogPresenter<IDialogoGraficoLeituraView>
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(DialogoGraficoLeituraPresenter).FullName);

        // leituras do presenter
        List<Leitura> Leituras = null, LeiturasExtras = null;

        #region Commands

        private AsyncDelegateCommand _VoltarCommand = null;
        public AsyncDelegateCommand VoltarCommand
        {
            get { return _VoltarCommand; }
            set { ChangeProperty(ref _VoltarCommand, value); }
        }

        private AsyncDelegateCommand _PausarCommand = null;
        public AsyncDelegateCommand PausarCommand
        {
            get { return _PausarCommand; }
            set { ChangeProperty(ref _PausarCommand, value); }
        }

        private AsyncDelegateCommand _ResetarValoresCommand = null;
        public AsyncDelegateCommand ResetarValoresCommand
        {
            get { return _ResetarValoresCommand; }
            set { ChangeProperty(ref _ResetarValoresCommand, value); }
        }

        #endregion

        #region Binds

        private ObservableCollection<ItemGraficoLeitura> _Items;
        public ObservableCollection<ItemGraficoLeitura> Items
        {
            get { return _Items; }
            set { ChangeProperty(ref _Items, value); }
        }

        private bool _Pausado;
        public bool Pausado
        {
            get { return _Pausado; }
            set { ChangeProperty(ref _Pausado, value); }
        }

        #endregion

        public DialogoGraficoLeituraPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            VoltarCommand = new AsyncDelegateCommand(OnVoltar);
            PausarCommand = new AsyncDelegateCommand(OnPausar);
            ResetarValoresCommand = new AsyncDelegateCommand(OnResetar);

            // Four slots created once; Show writes reading i into slot i.
            Items = new ObservableCollection<ItemGraficoLeitura>
            {
                new ItemGraficoLeitura(),
                new ItemGraficoLeitura(),
                new ItemGraficoLeitura(),
                new ItemGraficoLeitura()
            };
        }

        /// <summary>
        /// Only the minimum and maximum of each slot are cleared.
        /// </summary>
        private Task OnResetar()
        {
            foreach (var i in Items)
            {
                i.ValorMinimo = null;
                i.ValorMaximo = null;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// While paused, OnLeitura drops incoming values instead of keeping them.
        /// </summary>
        private Task OnPausar()
        {
            Pausado = !Pausado;
            return Task.CompletedTask;
        }

        private Task OnVoltar()
        {
            return Close();
        }

        public Task Close()
        {
            // Removes the same OnLeitura handler that Show added, so later URCLt messages no
            // longer reach this presenter once it closes.
            Aplicativo.GetService<BluetoothService>().RemoveHandler(ComandosBluetooth.URCLt, OnLeitura);
            return CloseView();
        }

        internal void ReiniciaLeitura()
        {
        }

        internal Task Show(List<Leitura> Leituras, List<Leitura> LeiturasExtras)
        {
            // The handler is added before AtivaLeituras runs, so reports sent after the readings
            // are enabled are received.
            Aplicativo.GetService<BluetoothService>().AddHandler(ComandosBluetooth.URCLt, OnLeitura);
            this.Leituras = Leituras;
            this.LeiturasExtras = LeiturasExtras;

            // Slot 0 is always shown and the others only if the list is long enough; with two
            // readings, slots 0 and 1 are shown.
            Items[0].Exibir = true;
            Items[1].Exibir = Leituras.Count > 1;
            Items[2].Exibir = Leituras.Count > 2;
            Items[3].Exibir = Leituras.Count > 3;

            var strings = Aplicativo.GetService<IStringsService>();

            for (var i = 0; i < Leituras.Count; i++)
            {
                Items[i].Titulo = strings.GetString(Leituras[i].Descricao);
                Items[i].CasasDecimais = Leituras[i].CasasDecimais;
                Items[i].Unidade = Leituras[i].Unidade;
                Items[i].AtualizaAnnotations(Leituras[i].ValorMinimo, Leituras[i].ValorMaximo, Leituras[i].Identificador);
            }

            // Show clears any pause left over from an earlier opening, so the dialog starts live.
            Pausado = false;

            // Not awaited, so the view opens while the configuration commands are still being
            // sent.
            AtivaLeituras();

            return ShowView(true);
        }


        private void OnLeitura(ComandosBluetooth Comando, string ComandoStr, string Argumentos, Java.Nio.ByteBuffer Dados)
        {
            if (Pausado)
                return;

            // The first 4 hex characters are the identifier and the next 8 are the value;
            // "000A0000012C" gives identifier 10 and value 300, and values from 80000000 upward
            // come out negative.
            var i_ident = Convert.ToInt32(Argumentos.Substring(0, 4), 16);
            // Identifiers that are not in Leituras, such as extra readings, are ignored.
            var idx = Leituras.FindIndex(l => l.Identificador == i_ident);
            if (idx == -1)
                return;

            var i_val = Convert.ToInt32(Argumentos.Substring(4, 8), 16);

            Items[idx].AtualizaValor(i_val);
        }

        private async void AtivaLeituras()
        {
            logger.Trace("Entrando em AtivaLeituras");
            var bt = Aplicativo.GetService<BluetoothService>();
            // Each command is awaited before the next, so they are sent one at a time and in list
            // order.
            foreach (var l in Leituras)
                await bt.Protocolo.CfgLeituraAsync(l.Identificador, true, false);

            if (LeiturasExtras?.Count > 0)
            {
                foreach (var l in LeiturasExtras)
                    await bt.Protocolo.CfgLeituraAsync(l.Identificador, true, false);
            }
            logger.Trace("Saindo de AtivaLeituras");
        }
    }
}
