/*
 * Lists vehicle manufacturers for the state set in SettingsService, then moves on once the user
 * picks a manufacturer or a recent item. InicializarDadosAsync queries through the single
 * UnitOfWork on a worker task and fills four lists: all, Otto, light diesel and heavy diesel. It
 * also works out which filters have data, and the FiltroSelecionado setter swaps Montadoras
 * between those lists. ItemSelecionado holds either a Montadora or an ItemRecente, and Continue
 * stays disabled while it is null. Show must load the data before the view appears, because the
 * filter setter and the view read the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using NLog;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Presenter.Conectar;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Dados;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class SelecionarMontadoraPresenter : BaseXFPresenter<ISelecionarMontadoraView>
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(SelecionarMontadoraPresenter).FullName);

        /// <summary>
        /// One UnitOfWork per presenter on the global data layer. It is queried from the worker
        /// task in InicializarDadosAsync and from OnContinuar when a recent item is resolved.
        /// </summary>
        private UnitOfWork dataSession;

        public SelecionarMontadoraPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            dataSession = new UnitOfWork(Aplicativo.Database.GlobalDataLayer);
            // Runs the filter setter while the lists are still null, so Montadoras starts as null.
            // The Contains check in that setter is skipped here because no Montadora is selected
            // yet.
            FiltroSelecionado = FiltroTipoSistema.Todos;

            VoltarCommand = new AsyncDelegateCommand(OnVoltar);
            // Continue can run only while something is selected. The ItemSelecionado setter raises
            // CanExecuteChanged so the button state follows the selection.
            ContinuarCommand = new AsyncDelegateCommand(OnContinuar, () => ItemSelecionado != null);
            BuscaAvancadaCommand = new AsyncDelegateCommand(OnBuscaAvancada);

            // The advanced search is offered only when the app type is Scanner3, which is the same
            // case in which OnContinuar goes to the model-name screen.
            ExibirBuscaAvancada = Aplicativo.GetService<SettingsService>().App == TipoApp.Scanner3;
        }

        /// <summary>
        /// These four lists are filled by InicializarDadosAsync and are null before it runs. The
        /// FiltroSelecionado setter picks one of them for Montadoras.
        /// </summary>
        public List<Montadora> TodasMontadoras { get; private set; }
        public List<Montadora> MontadorasOtto { get; private set; }
        public List<Montadora> MontadorasDieselLeve { get; private set; }
        public List<Montadora> MontadorasDieselPesado { get; private set; }


        public Modelo ModeloDebug { get; private set; }

        private bool _ExibirBuscaAvancada;
        public bool ExibirBuscaAvancada
        {
            get { return _ExibirBuscaAvancada; }
            set { ChangeProperty(ref _ExibirBuscaAvancada, value); }
        }

        private AsyncDelegateCommand _ContinuarCommand;
        public AsyncDelegateCommand ContinuarCommand
        {
            get { return _ContinuarCommand; }
            set { ChangeProperty(ref _ContinuarCommand, value); }
        }
        private AsyncDelegateCommand _VoltarCommand;
        public AsyncDelegateCommand VoltarCommand
        {
            get { return _VoltarCommand; }
            set { ChangeProperty(ref _VoltarCommand, value); }
        }

        private System.Windows.Input.ICommand _BuscaAvancadaCommand;
        public System.Windows.Input.ICommand BuscaAvancadaCommand
        {
            get { return _BuscaAvancadaCommand; }
            set { ChangeProperty(ref _BuscaAvancadaCommand, value); }
        }


        private List<Montadora> _Montadoras;
        public List<Montadora> Montadoras
        {
            get { return _Montadoras; }
            set
            {
                ChangeProperty(ref _Montadoras, value);
            }
        }

        private List<ItemRecente> _ItensRecentes;
        public List<ItemRecente> ItensRecentes
        {
            get { return _ItensRecentes; }
            set { ChangeProperty(ref _ItensRecentes, value); }
        }

        private FiltroTipoSistema _FiltroSelecionado;
        public FiltroTipoSistema FiltroSelecionado
        {
            get { return _FiltroSelecionado; }
            set
            {
                ChangeProperty(ref _FiltroSelecionado, value);

                switch (value)
                {
                    case FiltroTipoSistema.Todos:
                        Montadoras = TodasMontadoras;
                        break;
                    case FiltroTipoSistema.Otto:
                        Montadoras = MontadorasOtto;
                        break;
                    case FiltroTipoSistema.Diesel:
                        Montadoras = MontadorasDieselLeve;
                        break;
                    case FiltroTipoSistema.DieselPesado:
                        Montadoras = MontadorasDieselPesado;
                        break;
                    case FiltroTipoSistema.Todos | FiltroTipoSistema.Otto:
                        break;
                    default:
                        break;
                }

                // Drops a selected manufacturer that is not in the new list, which also disables
                // Continue. For example, a heavy-diesel manufacturer is cleared when the Otto
                // filter is chosen. A selected ItemRecente survives any filter change.
                if (ItemSelecionado is Montadora && !Montadoras.Contains(ItemSelecionado))
                    ItemSelecionado = null;
            }
        }

        private FiltroTipoSistema _FiltrosDisponiveis;
        /// <summary>
        /// Bitmask of the filters that have at least one manufacturer. It is computed at the end of
        /// InicializarDadosAsync and passed on to the model-name screen.
        /// </summary>
        public FiltroTipoSistema FiltrosDisponiveis
        {
            get { return _FiltrosDisponiveis; }
            set { ChangeProperty(ref _FiltrosDisponiveis, value); }
        }

        private FiltroTipoSistema sistemasAtuais;

        private object _ItemSelecionado;
        /// <summary>
        /// Typed as object because it holds either a Montadora from Montadoras or an ItemRecente
        /// from ItensRecentes. OnContinuar branches on which of the two it is.
        /// </summary>
        public object ItemSelecionado
        {
            get { return _ItemSelecionado; }
            set
            {
                ChangeProperty(ref _ItemSelecionado, value);
                ContinuarCommand?.RaiseCanExecuteChanged();
            }
        }


        public object ISistemasRecentesPresenter { get; private set; }

        

        private Task OnBuscaAvancada()
        {
            return Aplicativo.GetPresenter<BuscaAvancadaPresenter>().Show();
        }

        private async Task OnContinuar()
        {
            // Each branch tests a different type, so at most one of them runs per call.
            if (ItemSelecionado is Montadora montadora)
            {
                // Scanner3 goes through the model-name and year screen, carrying the current
                // filter and the available filters. Other app types go straight to the model list.
                if (Aplicativo.GetService<SettingsService>().App == TipoApp.Scanner3)
                {
                    await Aplicativo.GetPresenter<SelecionarNomeModeloPresenter>().Show(montadora, FiltroSelecionado, FiltrosDisponiveis);
                }
                else
                {
                    await Aplicativo.GetPresenter<SelecionarModeloPresenter>().Show(montadora);
                }
            }

            if (ItemSelecionado is ItemRecente recente)
            {
                // Finds the stored Modelo whose name, start year, end year and motor all equal
                // those of the recent entry. If none matches, nothing happens and the screen
                // stays.
                var modelo = dataSession.FindObject<Modelo>(
                    (Modelo.Fields.Nome == recente.Modelo) &
                    (Modelo.Fields.AnoInicial == recente.AnoInicial) &
                    (Modelo.Fields.AnoFinal == recente.AnoFinal) &
                    (Modelo.Fields.Motor == recente.Motor)
                );

                if (modelo != null)
                {
                    // Opens the system dialog for that model. Only a returned Sistema leads to the
                    // connect screen; any other result ends the command here.
                    if (await DialogoSelecionarSistemaPresenter.SelecionarSistemaAsync(modelo, true) is Sistema sistema)
                        await Aplicativo.GetPresenter<ConectarPresenter>().Show(modelo, sistema);
                }
            }
        }

        private Task OnVoltar()
        {
            return Aplicativo.GetPresenter<MenuPrincipalPresenter>().Show();
        }


        /// <summary>
        /// Loads the manufacturers first, then the recent list from ISistemasRecentesService, and
        /// only then shows the view, so the bindings see filled lists.
        /// </summary>
        public async Task Show()
        {
            await InicializarDadosAsync();
            ItensRecentes = Aplicativo.GetService<ISistemasRecentesService>().CarregarLista();
            await ShowView();
        }

        public async Task InicializarDadosAsync()
        {
            await Task.Run(() =>
            {
                // Keeps only manufacturers whose Estadual equals the configured Estado. They are
                // ordered by Tipo descending and then by name, so the full list comes grouped by
                // type.
                var montadorasOrdenadas = dataSession.Query<Montadora>()
                    .Where(m => m.Estadual == Aplicativo.GetService<SettingsService>().Estado)
                    .OrderByDescending(m => m.Tipo)
                    .ThenBy(m => m.Nome);

                TodasMontadoras = montadorasOrdenadas.ToList();
                // Each type list is its own query with the same state filter and is sorted by name
                // alone. The light-diesel list takes Diesel, DieselLeve and DieselNOx together.
                MontadorasOtto = dataSession.Query<Montadora>().Where(m => m.Tipo == TipoSistema.Otto && m.Estadual == Aplicativo.GetService<SettingsService>().Estado).OrderBy(m => m.Nome).ToList();
                MontadorasDieselLeve = dataSession.Query<Montadora>().Where(m => (m.Tipo == TipoSistema.Diesel || m.Tipo == TipoSistema.DieselLeve || m.Tipo == TipoSistema.DieselNOx)  && m.Estadual == Aplicativo.GetService<SettingsService>().Estado).OrderBy(m => m.Nome).ToList();
                MontadorasDieselPesado = dataSession.Query<Montadora>().Where(m => m.Tipo == TipoSistema.DieselPesado  && m.Estadual == Aplicativo.GetService<SettingsService>().Estado).OrderBy(m => m.Nome).ToList();
            });

            // Back on the calling context, the visible list is reset to the full list.
            Montadoras = TodasMontadoras;
            FiltrosDisponiveis = FiltroTipoSistema.Todos | (MontadorasOtto.Any() ? FiltroTipoSistema.Otto : 0)
                | (MontadorasDieselLeve.Any() ? FiltroTipoSistema.Diesel : 0) | (MontadorasDieselPesado.Any() ? FiltroTipoSistema.DieselPesado : 0);
        }
    }
}
