/*
 * Shows an adjustment screen for a given adjustment, system, model and session, then either passes
 * those same four values on to the presenter that performs the adjustment or returns to the
 * advanced tests menu.
 */
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado;
using System;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado
{
    public class IniciarAjustePresenter : BaseXFPresenter<IIniciarAjusteView>
    {
        AsyncDelegateCommand _ContinuarCommand;
        public AsyncDelegateCommand ContinuarCommand
        {
            get { return _ContinuarCommand; }
            set { this.ChangeProperty(ref _ContinuarCommand, value); }
        }

        AsyncDelegateCommand _CancelarCommand;
        public AsyncDelegateCommand CancelarCommand
        {
            get { return _CancelarCommand; }
            set { this.ChangeProperty(ref _CancelarCommand, value); }
        }

        Model.Ajuste _Ajuste;
        public Model.Ajuste Ajuste
        {
            get { return _Ajuste; }
            set { this.ChangeProperty(ref _Ajuste, value); }
        }

        public IniciarAjustePresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
            CancelarCommand = new AsyncDelegateCommand(OnCancelar);
        }
        /// <summary>
        /// These three fields are read only by OnContinuar and keep their defaults (null or an
        /// empty Guid) until Show has run.
        /// </summary>
        Dados.Sistema sistema;
        Dados.Modelo modelo;
        Guid sessao;

        private Task OnCancelar()
        {
            return Aplicativo.GetPresenter<MenuTestesPresenter>().ShowBackAvancado();
        }

        Task OnContinuar()
        {
            return Aplicativo.GetPresenter<EfetuarAjustePresenter>().Show(Ajuste, sistema, modelo, sessao);
        }

        /// <summary>
        /// All arguments are stored before ShowView, so a continue issued from the view forwards
        /// the values from this call.
        /// </summary>
        public Task Show(Model.Ajuste Ajuste, Dados.Sistema Sistema, Dados.Modelo modelo, Guid sessao)
        {
            this.Ajuste = Ajuste;
            this.sistema = Sistema;
            this.modelo = modelo;
            this.sessao = sessao;
            return ShowView();
        }
    }
}
