/*
 * Lets the user pick a generic model name and a year for a chosen manufacturer before the model
 * list opens. Show stores the manufacturer and type filter, builds the year list on a worker task
 * and the name list after it, then shows the view. Continue hands the manufacturer, name, year and
 * type filter to SelecionarModeloPresenter, and it is enabled only while both a name and a year
 * are selected. The list setters reset those selections. ShowBack redisplays the view with
 * whatever state the last Show left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using NLog;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Dados;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class SelecionarNomeModeloPresenter : BaseXFPresenter<ISelecionarNomeModeloView>
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(SelecionarNomeModeloPresenter).FullName);

        private UnitOfWork dataSession;

        public SelecionarNomeModeloPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            VoltarCommand = new AsyncDelegateCommand(OnVoltar);
            // Both selections are required. The two selection setters raise CanExecuteChanged so
            // this predicate is checked again.
            ContinuarCommand = new AsyncDelegateCommand(OnContinuar, () => ModeloSelecionado != null && AnoSelecionado != null);
        }

        Task OnContinuar()
        {
            int ano;

            // The years come from int.ToString, so parsing normally succeeds; a value that does
            // not parse is sent as 0.
            if (!int.TryParse(AnoSelecionado, out ano))
                ano = 0;

            return Aplicativo.GetPresenter<SelecionarModeloPresenter>().Show(Montadora, ModeloSelecionado, ano, tipoSistema);
        }

        private Task OnVoltar()
        {
            return Aplicativo.GetPresenter<SelecionarMontadoraPresenter>().Show();
        }

        public Task ShowBack()
        {
            return ShowView();
        }

        /// <summary>
        /// Set by Show. tipoSistema filters both lists and is forwarded by OnContinuar.
        /// </summary>
        FiltroTipoSistema tipoSistema;
        FiltroTipoSistema filtrosDisponiveis;
        public async Task Show(Montadora Montadora, FiltroTipoSistema TipoSistema, FiltroTipoSistema FiltrosDisponiveis)
        {
            this.Montadora = Montadora;
            this.tipoSistema = TipoSistema;
            this.filtrosDisponiveis = FiltrosDisponiveis;

            List<string> modelos = null;

            await Task.Run(() =>
            {
                // Groups models by generic name and spans each group from its lowest start year to
                // its highest end year. A group is kept when its first model's type passes the
                // filter. Each span becomes every year in it: 2010 to 2012 gives Range(2010, 3),
                // that is 2010, 2011 and 2012. The years are made distinct and sorted as strings,
                // which matches numeric order for four-digit years.
                modelos = Montadora.ListaModelos
                    .GroupBy(m => m.NomeGenerico)
                    .Select(g => new Modelo()
                    {
                        NomeGenerico = g.Key,
                        TipoSistema = g.First().TipoSistema,
                        AnoInicial = g.Min(a => a.AnoInicial),
                        AnoFinal = g.Max(a => a.AnoFinal)
                    })
                    .Where(m => Filtros.FiltrarTipoSistema(tipoSistema, m.TipoSistema))
                    .SelectMany(m => Enumerable.Range(m.AnoInicial, m.AnoFinal - m.AnoInicial + 1))
                    .Distinct()
                    .Select(a => a.ToString())
                    .OrderBy(a => a)
                    .ToList();
            });

            // Names are filtered model by model, not by group, and then made distinct and sorted.
            Modelos = Montadora.ListaModelos.Where(m => Filtros.FiltrarTipoSistema(tipoSistema, m.TipoSistema)).Select(m => m.NomeGenerico).Distinct().OrderBy(m => m).ToList();
            // Setting Anos also selects its first entry.
            Anos = modelos;

            await ShowView();
        }

        private Montadora _Montadora;
        public Montadora Montadora
        {
            get { return _Montadora; }
            set { ChangeProperty(ref _Montadora, value); }
        }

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

        private List<string> _Modelos;
        public List<string> Modelos
        {
            get { return _Modelos; }
            set
            {
                // Clears the selected name before the list changes, so a name from the previous
                // manufacturer cannot stay selected.
                ModeloSelecionado = null;
                ChangeProperty(ref _Modelos, value);
            }
        }

        private string _ModeloSelecionado;
        public string ModeloSelecionado
        {
            get { return _ModeloSelecionado; }
            set
            {
                ChangeProperty(ref _ModeloSelecionado, value);
                ContinuarCommand?.RaiseCanExecuteChanged();
            }
        }

        private List<string> _Anos;
        public List<string> Anos
        {
            get { return _Anos; }
            set
            {
                ChangeProperty(ref _Anos, value);

                // A null or empty list leaves no year selected, which keeps Continue disabled.
                // Otherwise the first year in the list is preselected.
                if (value == null || Anos.Count == 0)
                    AnoSelecionado = null;
                else
                    AnoSelecionado = Anos[0];
            }
        }

        private string _AnoSelecionado;
        public string AnoSelecionado
        {
            get { return _AnoSelecionado; }
            set
            {
                ChangeProperty(ref _AnoSelecionado, value);
                ContinuarCommand?.RaiseCanExecuteChanged();
            }
        }
    }
}
