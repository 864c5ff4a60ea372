/*
 * Drives an advanced search in which the user narrows a list of systems through cascading pickers:
 * a filter picks a manufacturer list, and each selection setter triggers a refresh step for the
 * next level (model, year, type, system). Show first loads, in the background, the generic
 * manufacturer and the filters that SelecionarMontadoraPresenter reports, then shows the view.
 * View_Appearing then picks a valid filter, which fills Montadoras. Continuar is enabled only once
 * a system is selected and hands it to ConectarPresenter. Voltar returns to the manufacturer
 * selection screen.
 */
using DevExpress.Xpo;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Dados;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Xamarin.Forms;
using NLog;

namespace Raven.ScannerDiesel.Core.Presenter
{

    public partial class BuscaAvancadaPresenter : BaseXFPresenter<IBuscaAvancadaView>
    {
        #region Construtor
        public BuscaAvancadaPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            VoltarCommand = new AsyncDelegateCommand(OnVoltar);
            // The predicate is re-checked only when RaiseCanExecuteChanged is called, which the
            // SistemaSelecionado setter does after each change.
            ContinuarCommand = new AsyncDelegateCommand(OnContinuar, () => SistemaSelecionado != null);
            // Unit of work over the application's global data layer, held for the presenter's
            // lifetime; Show reads the generic manufacturer through it.
            dataSession = new UnitOfWork(Aplicativo.Database.GlobalDataLayer);

            View.Appearing += View_Appearing;
        }
        #endregion

        #region Propriedades
        private UnitOfWork dataSession;

        private static readonly Logger logger = LogManager.GetLogger(typeof(BuscaAvancadaPresenter).FullName);

        /// <summary>
        /// Loaded once by Show and reused at the head of most manufacturer lists; null until Show
        /// has run.
        /// </summary>
        private Montadora montadoraGenerico;

        private AsyncDelegateCommand _VoltarCommand;
        public AsyncDelegateCommand VoltarCommand
        {
            get { return _VoltarCommand; }
            set { ChangeProperty(ref _VoltarCommand, value); }
        }

        private AsyncDelegateCommand _ContinuarCommand;
        public AsyncDelegateCommand ContinuarCommand
        {
            get { return _ContinuarCommand; }
            set { ChangeProperty(ref _ContinuarCommand, value); }
        }

        private FiltroTipoSistema _FiltrosDisponiveis;
        public FiltroTipoSistema FiltrosDisponiveis
        {
            get { return _FiltrosDisponiveis; }
            set { ChangeProperty(ref _FiltrosDisponiveis, value); }
        }

        private FiltroTipoSistema _FiltroSelecionado;
        public FiltroTipoSistema FiltroSelecionado
        {
            get { return _FiltroSelecionado; }
            set
            {
                ChangeProperty(ref _FiltroSelecionado, value);

                // The manufacturer is cleared before the list is rebuilt, and this runs the
                // cascade step from the MontadoraSelecionada setter, so choices from a previous
                // filter never survive a filter change.
                MontadoraSelecionada = null;

                switch (value)
                {
                    case FiltroTipoSistema.Todos:
                        // Each list is copied before the generic entry is inserted at index 0, so
                        // the lists held by SelecionarMontadoraPresenter are not modified.
                        // Example: a filter with 5 manufacturers yields 6 entries, with the
                        // generic one first.
                        List<Montadora> todasMontadoras = new List<Montadora>(Aplicativo.GetPresenter<SelecionarMontadoraPresenter>().TodasMontadoras);
                        todasMontadoras.Insert(0, montadoraGenerico);
                        Montadoras = todasMontadoras;
                        break;

                    case FiltroTipoSistema.Otto:
                        List<Montadora> ottos = new List<Montadora>(Aplicativo.GetPresenter<SelecionarMontadoraPresenter>().MontadorasOtto);
                        ottos.Insert(0, montadoraGenerico);
                        Montadoras = ottos;
                        break;

                    case FiltroTipoSistema.Diesel:
                        List<Montadora> diesels = new List<Montadora>(Aplicativo.GetPresenter<SelecionarMontadoraPresenter>().MontadorasDieselLeve);
                        diesels.Insert(0, montadoraGenerico);
                        Montadoras = diesels;
                        break;

                    case FiltroTipoSistema.DieselPesado:
                        // Unlike the other cases, this list gets no generic entry and is assigned
                        // directly rather than copied. Any value outside these four cases leaves
                        // the previous Montadoras unchanged.
                        Montadoras = Aplicativo.GetPresenter<SelecionarMontadoraPresenter>().MontadorasDieselPesado;
                        break;
                }

                // A null list, or a list lacking the current manufacturer, forces the selection
                // back to null.
                if ((Montadoras == null) || (!Montadoras.Contains(MontadoraSelecionada)))
                {
                    MontadoraSelecionada = null;
                }
            }
        }

        private List<Montadora> _Montadoras;
        public List<Montadora> Montadoras
        {
            get { return _Montadoras; }
            set { ChangeProperty(ref _Montadoras, value); }
        }

        private Montadora _MontadoraSelecionada;
        public Montadora MontadoraSelecionada
        {
            get { return _MontadoraSelecionada; }
            // Each selection setter stores the value and then calls the refresh for the next
            // level, so changing one level cascades downward through model, year, type and system.
            set { ChangeProperty(ref _MontadoraSelecionada, value); AtualizarModelos(); }
        }

        private List<string> _Modelos;
        public List<string> Modelos
        {
            get { return _Modelos; }
            set { ChangeProperty(ref _Modelos, value); }
        }

        private string _ModeloSelecionado;
        public string ModeloSelecionado
        {
            get { return _ModeloSelecionado; }
            set { ChangeProperty(ref _ModeloSelecionado, value); AtualizarAnos(); }
        }

        private List<string> _Anos;
        public List<string> Anos
        {
            get { return _Anos; }
            set { ChangeProperty(ref _Anos, value); }
        }

        private string _AnoSelecionado;
        public string AnoSelecionado
        {
            get { return _AnoSelecionado; }
            set { ChangeProperty(ref _AnoSelecionado, value); AtualizarTipos(); }
        }

        private List<TipoSistema> _Tipos;
        public List<TipoSistema> Tipos
        {
            get { return _Tipos; }
            set { ChangeProperty(ref _Tipos, value); }
        }

        private TipoSistema _TipoSelecionado;
        public TipoSistema TipoSelecionado
        {
            get { return _TipoSelecionado; }
            set { ChangeProperty(ref _TipoSelecionado, value); AtualizarSistemas(); }
        }

        private List<Sistema> _Sistemas;
        public List<Sistema> Sistemas
        {
            get { return _Sistemas; }
            set { ChangeProperty(ref _Sistemas, value); }
        }

        private Sistema _SistemaSelecionado;
        public Sistema SistemaSelecionado
        {
            get { return _SistemaSelecionado; }
            set
            {
                ChangeProperty(ref _SistemaSelecionado, value);
                // Null-conditional because the command property may not be set when this setter
                // runs.
                ContinuarCommand?.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region OnAppearing
        private void View_Appearing(object sender, EventArgs e)
        {
            if (FiltroSelecionado == 0 || !FiltrosDisponiveis.HasFlag(FiltroSelecionado))
            {
                FiltroSelecionado = FiltroTipoSistema.Todos;
            }
        }
        #endregion

        #region Show
        public async Task Show()
        {
            // Runs on a worker thread, so ShowView below starts only after the generic
            // manufacturer and the filters are ready.
            await Task.Run(() =>
            {
                // The null guard makes the lookup and the bracket wrapping run once. Example: a
                // name X becomes [X] on the first Show and is not wrapped again on later calls.
                if (montadoraGenerico == null)
                {
                    montadoraGenerico = dataSession.FindObject<Montadora>(Montadora.Fields.Logo == "generico_obd");
                    montadoraGenerico.Nome = $"[{montadoraGenerico.Nome}]";
                }

                // Preenche atributos de acordo com as montadoras disponíveis no SP
                SelecionarMontadoraPresenter selecionarMontadoraPresenter = Aplicativo.GetPresenter<SelecionarMontadoraPresenter>();

                // The available filters are copied from SelecionarMontadoraPresenter, which
                // View_Appearing uses to validate the current filter.
                FiltrosDisponiveis = selecionarMontadoraPresenter.FiltrosDisponiveis;
            });
            
            await ShowView();
        }
        #endregion

        #region Eventos
        private Task OnContinuar()
        {
            // The selected system is the only data passed on; the null and false arguments are
            // fixed.
            return Aplicativo.GetPresenter<Presenter.Conectar.ConectarPresenter>().Show(null, SistemaSelecionado, false);
        }

        private Task OnVoltar()
        {
            return Aplicativo.GetPresenter<Presenter.SelecionarMontadoraPresenter>().Show();
        }
        #endregion
    }
}
