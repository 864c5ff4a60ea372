/*
 * Shows the system's readings in groups and keeps their live values coming. Show registers
 * OnLeitura for the scanner's Lt messages, opens the view and lists the readings through a retry
 * loop. As the view reports readings scrolling in and out of sight, each is switched on or off in
 * the scanner, and the confirmed ones are tracked in ativas; up to four selected readings stay on
 * for the graph dialog. Favourites are stored in the settings by id, and NotifyClose removes the
 * handler and switches everything off.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Java.Nio;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras;
using Raven.ScannerDiesel.Dados;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Leituras
{
    /// <summary>
    /// Presenter of the live readings: lists the system's readings by group, keeps the ones in
    /// sight switched on in the scanner and updates their values as the scanner sends them.
    /// </summary>
    public class LeiturasPresenter : BaseXFSubViewPresenter<ILeiturasView>, INotifyDiconected, INotifyReconnected, INotifyClose
    {
        /// <summary>
        /// The graph dialog has four slots.
        /// </summary>
        private const int MaximoSelecionadas = 4;

        /// <summary>
        /// Busy flag shown by the view while AtualizaLeituras runs.
        /// </summary>
        private bool _Atualizando;
        public bool Atualizando { get => _Atualizando; set => ChangeProperty(ref _Atualizando, value); }

        private ObservableCollection<GrupoLeitura> _Leituras;
        public ObservableCollection<GrupoLeitura> Leituras { get => _Leituras; set => ChangeProperty(ref _Leituras, value); }

        private bool _ExibindoLeiturasFavoritas;
        public bool ExibindoLeiturasFavoritas { get => _ExibindoLeiturasFavoritas; set => ChangeProperty(ref _ExibindoLeiturasFavoritas, value); }

        public AsyncDelegateCommand LeiturasFavoritasCommand { get; }
        public AsyncDelegateCommand LeiturasSelecionadasCommand { get; }
        public AsyncDelegateCommand VisualizarGraficosCommand { get; }

        private Sistema sistema;
        /// <summary>
        /// The last list the scanner sent; OnLeitura writes incoming values into these same
        /// objects.
        /// </summary>
        private List<Leitura> todas = new List<Leitura>();
        /// <summary>
        /// Readings picked for the graph, at most MaximoSelecionadas; DesativarAsync leaves them on
        /// when they leave sight.
        /// </summary>
        private readonly List<Leitura> selecionadas = new List<Leitura>();
        /// <summary>
        /// Readings the scanner confirmed as switched on; a failed switch is not recorded, so it is
        /// tried again the next time the reading appears.
        /// </summary>
        private readonly HashSet<Leitura> ativas = new HashSet<Leitura>();
        private DialogoConfirmarPresenter dialogoErroGenerico;

        protected override ISubViewHost Host => Aplicativo.GetPresenter<MenuTestesPresenter>().View;

        public LeiturasPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            LeiturasFavoritasCommand = new AsyncDelegateCommand(OnLeiturasFavoritas);
            // Both commands open the graph dialog and are enabled once at least one reading is
            // selected.
            LeiturasSelecionadasCommand = new AsyncDelegateCommand(OnVisualizarGraficos, () => selecionadas.Count > 0);
            VisualizarGraficosCommand = new AsyncDelegateCommand(OnVisualizarGraficos, () => selecionadas.Count > 0);

            // View events are subscribed once, here, for the presenter's whole life.
            View.LeiturasVisiveisAlteradas += View_LeiturasVisiveisAlteradas;
            View.SelecionarLeitura += View_SelecionarLeitura;
            View.SelecionarLeituraFavorita += View_SelecionarLeituraFavorita;
        }

        public async Task Show(Sistema Sistema)
        {
            if (!AsyncLock())
                return;

            try
            {
                sistema = Sistema;
                ExibindoLeiturasFavoritas = false;
                // State from a previous system is dropped before the new list is read.
                selecionadas.Clear();
                ativas.Clear();
                Leituras = null;
                // The handler goes in before the list is read; NotifyClose takes it out.
                Aplicativo.GetService<BluetoothService>().AddHandler(ComandosBluetooth.URCLt, OnLeitura);
                await ShowView();
                await AtualizaLeituras();
            }
            finally
            {
                AsyncRelease();
            }
        }

        private async Task AtualizaLeituras()
        {
            Atualizando = true;
            try
            {
                var bt = Aplicativo.GetService<BluetoothService>();
                var leituras = new Result<List<Leitura>>();
                while (bt.ModoOperacao == ModoOperacao.Normal)
                {
                    // The reading list lands in the first Result holder; the second holder is not
                    // read here.
                    switch (await bt.Protocolo.ListarLeiturasAsync(leituras, new Result<List<int>>()))
                    {
                        case ListarLeiturasResult.Ok:
                            // Favourite flags come from the ids kept in the settings and are set
                            // before grouping.
                            var favoritas = Aplicativo.GetService<SettingsService>().LeiturasFavoritas;
                            foreach (var leitura in leituras.Value)
                                leitura.Favorita = favoritas.Contains(leitura.Identificador);
                            todas = leituras.Value;
                            Agrupar();
                            return;
                        case ListarLeiturasResult.ErroKernelOcupado:
                            // With the kernel freed, the loop asks again.
                            await bt.Protocolo.DesativarTodasLeiturasAsync();
                            await bt.Protocolo.DesativarAtuadorAsync();
                            break;
                        case ListarLeiturasResult.ErroSistemaNaoConectado:
                            // A successful reconnect leaves the switch and the loop asks again; a
                            // failed one falls through to the error dialog.
                            if (await bt.Protocolo.ReconectarAsync(sistema))
                                break;
                            goto case ListarLeiturasResult.ErroBT;
                        case ListarLeiturasResult.ErroBT:
                            // Kept in the field while open so NotifyDisconnected can close it.
                            dialogoErroGenerico = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();
                            await dialogoErroGenerico.ShowOk(Aplicativo.GetService<IStringsService>().GetString("conectar_ErroGenerico"));
                            dialogoErroGenerico = null;
                            return;
                        // Any other result ends the read silently and leaves Leituras as it was.
                        default:
                            return;
                    }
                }
            }
            finally
            {
                Atualizando = false;
            }
        }

        /// <summary>
        /// Groups in the kernel's priority order (the main group first), readings by description
        /// within a group; with the favourites filter only the favourite readings are shown.
        /// </summary>
        private void Agrupar()
        {
            var strings = Aplicativo.GetService<IStringsService>();
            // Groups are keyed on priority and name together, and OrderBy is stable, so groups of
            // equal priority keep the order they first appear in. Readings are sorted by their
            // translated description, so their order follows the app's language.
            Leituras = new ObservableCollection<GrupoLeitura>(
                todas.Where(l => !ExibindoLeiturasFavoritas || l.Favorita)
                     .GroupBy(l => new { l.PrioridadeGrupo, l.Grupo })
                     .OrderBy(g => g.Key.PrioridadeGrupo)
                     .Select(g => new GrupoLeitura(g.Key.Grupo, g.OrderBy(l => strings.GetString(l.Descricao)))));
        }

        /// <summary>
        /// Example: arguments "001A000000FF" give id 0x1A = 26 and value 0xFF = 255.
        /// Convert.ToInt32 reads the eight digits as a signed 32-bit value, so values from 80000000
        /// up come out negative. A value for an id not in the list is dropped.
        /// </summary>
        private void OnLeitura(ComandosBluetooth Comando, string ComandoStr, string Argumentos, ByteBuffer Dados)
        {
            // Lt=<id, 4 hex><value, 8 hex>
            var identificador = Convert.ToInt32(Argumentos.Substring(0, 4), 16);
            var leitura = todas.FirstOrDefault(l => l.Identificador == identificador);
            if (leitura != null)
                leitura.Valor = Convert.ToInt32(Argumentos.Substring(4, 8), 16);
        }

        /// <summary>
        /// The scanner sends only the readings switched on, so those that scroll into sight are
        /// switched on and those that leave it off.
        /// </summary>
        private async void View_LeiturasVisiveisAlteradas(List<Leitura> Adicionadas, List<Leitura> Removidas)
        {
            var protocolo = Aplicativo.GetService<BluetoothService>().Protocolo;
            // Readings leaving sight are switched off before the new ones go on.
            await DesativarAsync(Removidas);
            // Readings already confirmed on are skipped, and only an Ok answer adds one to ativas.
            foreach (var leitura in Adicionadas.Where(l => !ativas.Contains(l)))
            {
                if (await protocolo.CfgLeituraAsync(leitura.Identificador, true, false) == CfgLeituraResult.Ok)
                    ativas.Add(leitura);
            }
        }

        private bool View_SelecionarLeitura(Leitura Leitura, bool Selecionada)
        {
            // Returning false refuses the change: with four selected, a fifth selection leaves the
            // list at four. Unselecting a reading not in the list still returns true.
            if (Selecionada && selecionadas.Count >= MaximoSelecionadas)
                return false;

            if (Selecionada)
                selecionadas.Add(Leitura);
            else
                selecionadas.Remove(Leitura);
            LeiturasSelecionadasCommand.RaiseCanExecuteChanged();
            VisualizarGraficosCommand.RaiseCanExecuteChanged();
            return true;
        }

        private bool View_SelecionarLeituraFavorita(Leitura Leitura, bool Favorita)
        {
            var settings = Aplicativo.GetService<SettingsService>();
            // The id is removed first and added back only when marked, so the stored list never
            // holds it twice; the whole list is then written back to the settings.
            var favoritas = settings.LeiturasFavoritas.Where(id => id != Leitura.Identificador).ToList();
            if (Favorita)
                favoritas.Add(Leitura.Identificador);
            settings.LeiturasFavoritas = favoritas;
            Leitura.Favorita = Favorita;
            return true;
        }

        /// <summary>
        /// Switches off the readings given, except the selected ones.
        /// </summary>
        private async Task DesativarAsync(IEnumerable<Leitura> Leituras)
        {
            var protocolo = Aplicativo.GetService<BluetoothService>().Protocolo;
            // The filter is copied with ToList because OnLeiturasFavoritas passes ativas itself,
            // which this loop changes; only an Ok answer removes a reading from ativas.
            foreach (var leitura in Leituras.Where(l => !selecionadas.Contains(l)).ToList())
            {
                if (await protocolo.CfgLeituraAsync(leitura.Identificador, false, false) == CfgLeituraResult.Ok)
                    ativas.Remove(leitura);
            }
        }

        /// <summary>
        /// The view reports every reading on screen in the new list as added, so those switched on
        /// for the old list are switched off first.
        /// </summary>
        private async Task OnLeiturasFavoritas()
        {
            ExibindoLeiturasFavoritas = !ExibindoLeiturasFavoritas;
            // Selected readings stay on, since DesativarAsync skips them.
            await DesativarAsync(ativas);
            Agrupar();
        }

        private Task OnVisualizarGraficos()
        {
            // The graph gets copies: the selected readings, and separately the other readings
            // still switched on.
            return Aplicativo.GetPresenter<DialogoGraficoLeituraPresenter>().Show(selecionadas.ToList(), ativas.Except(selecionadas).ToList());
        }

        public void NotifyClose()
        {
            // The handler is removed first so late Lt messages no longer reach todas.
            Aplicativo.GetService<BluetoothService>().RemoveHandler(ComandosBluetooth.URCLt, OnLeitura);
            ativas.Clear();
            // Not awaited: the scanner stops sending while the next screen opens.
            Aplicativo.GetService<BluetoothService>().Protocolo.DesativarTodasLeiturasAsync();
        }

        public void NotifyDisconnected()
        {
            Leituras = null;
            // Emptying ativas means every reading in sight is switched on again after reconnecting
            // instead of being skipped as already on.
            ativas.Clear();

            var dialog = dialogoErroGenerico;
            if (dialog != null)
            {
                dialog.Close();
                dialogoErroGenerico = null;
            }
        }

        public void NotifyReconnected()
        {
            // The list is read again and the task is not awaited.
            AtualizaLeituras();
        }
    }
}
