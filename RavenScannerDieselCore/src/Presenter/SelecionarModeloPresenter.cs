/*
 * Lets the user pick a vehicle model from Modelos and moves on to choosing a system and
 * connecting. Continuar is enabled only while a model is selected. Voltar goes back to the
 * previous screen, which depends on the configured app type.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Presenter.Conectar;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Dados;
using DevExpress.Xpo;
using System.Collections.Generic;
using NLog;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public partial class SelecionarModeloPresenter : BaseXFPresenter<ISelecionarModeloView>
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(SelecionarModeloPresenter).FullName);

        UnitOfWork dataSession;

        private Montadora _Montadora;
        public Montadora Montadora
        {
            get { return _Montadora; }
            set { ChangeProperty(ref _Montadora, value); }
        }

        private List<Modelo> _Modelos;
        public List<Modelo> Modelos
        {
            get { return _Modelos; }
            set { ChangeProperty(ref _Modelos, value); }
        }

        private Modelo _ModeloSelecionado;
        public Modelo ModeloSelecionado
        {
            get { return _ModeloSelecionado; }
            set
            {
                ChangeProperty(ref _ModeloSelecionado, value);
                // The null-conditional call covers the setter running before the constructor has
                // created the command.
                ContinuarCommand?.RaiseCanExecuteChanged();
            }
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

        public SelecionarModeloPresenter(Aplicativo Aplicativo) 
            : base(Aplicativo)
        {
            VoltarCommand = new AsyncDelegateCommand(OnVoltar);
            ContinuarCommand = new AsyncDelegateCommand(OnContinuar,
                () => { return ModeloSelecionado != null; });
        }

        /// <summary>
        /// The selected model is copied before the await so the model passed on stays the same even
        /// if the selection changes while the system dialog is open; a null system means nothing
        /// was chosen and the screen stays as it is.
        /// </summary>
        private async Task OnContinuar()
        {
            var modelo = ModeloSelecionado;
            var sistema = await DialogoSelecionarSistemaPresenter.SelecionarSistemaAsync(modelo, false);
            if (sistema != null)
            {
                Aplicativo.GetPresenter<ConectarPresenter>().Show(modelo, sistema, false);
            }
        }

        /// <summary>
        /// With the Scanner3 app, back leads to the model-name screen, using its back-navigation
        /// entry; otherwise it leads to the manufacturer list.
        /// </summary>
        private Task OnVoltar()
        {
            if (Aplicativo.GetService<SettingsService>().App == TipoApp.Scanner3)
            {
                return Aplicativo.GetPresenter<SelecionarNomeModeloPresenter>().ShowBack();
            }
            else
            {
                return Aplicativo.GetPresenter<SelecionarMontadoraPresenter>().Show();
            }
        }

        public Task ShowBack()
        {
            return ShowView();
        }

		/// <summary>
		/// Shortcut that forwards to the four-argument overload with null, 0 and the filter that
		/// includes all system types.
		/// </summary>
		public Task Show(Montadora montadora)
		{
            return Show(montadora, null, 0, FiltroTipoSistema.Todos);
		}
	}
}
