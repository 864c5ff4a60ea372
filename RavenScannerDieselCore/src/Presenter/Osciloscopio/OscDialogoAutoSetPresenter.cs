/*
 * Offers a choice between the Generico and Pinca auto-set options and records the pick in Tipo
 * rather than returning it. Show passes its flag straight to ShowView. Each command sets Tipo
 * before closing the view, so a caller reads Tipo once the dialog is gone; cancelling records
 * Nenhum.
 */
#region Imports

using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Helpers;

#endregion

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio
{
    public class OscDialogoAutoSetPresenter : BaseXFDialogPresenter<IOscDialogoAutoSetView>
    {
        #region Attributes & Properties        
        /// <summary>
        /// Holds the last choice. Show does not reset it, so it keeps the previous pick until one
        /// of the commands runs again.
        /// </summary>
        private AutoSetTipo _Tipo;
        public AutoSetTipo Tipo
        {
            get
            {
                return _Tipo;
            }
            set
            {
                ChangeProperty(ref _Tipo, value);
            }
        }
        private AsyncDelegateCommand _GenericoCommand;
        public AsyncDelegateCommand GenericoCommand
        {
            get
            {
                return _GenericoCommand;
            }
            set
            {
                ChangeProperty(ref _GenericoCommand, value);
            }
        }

        private AsyncDelegateCommand _PincaCommand;
        public AsyncDelegateCommand PincaCommand
        {
            get
            {
                return _PincaCommand;
            }
            set
            {
                ChangeProperty(ref _PincaCommand, value);
            }
        }

        private AsyncDelegateCommand _CancelarCommand;
        public AsyncDelegateCommand CancelarCommand
        {
            get
            {
                return _CancelarCommand;
            }
            set
            {
                ChangeProperty(ref _CancelarCommand, value);
            }
        }

        #endregion

        #region Constructor

        public OscDialogoAutoSetPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            GenericoCommand = new AsyncDelegateCommand(OnGenerico);
            PincaCommand = new AsyncDelegateCommand(OnPinca);
            CancelarCommand = new AsyncDelegateCommand(OnCancelar);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns ShowView's task. This dialog has no result type, so the choice is read from Tipo
        /// afterwards.
        /// </summary>
        public Task Show(bool WaitForClose)
        {
            return ShowView(WaitForClose);
        }
        #endregion

        #region Private Methods
        
        private Task OnGenerico()
        {
            // Tipo is set before CloseView so that it is already current when the view closes.
            Tipo = AutoSetTipo.Generico;
            CloseView();
            return Task.CompletedTask;
        }

        private Task OnPinca()
        {
            Tipo = AutoSetTipo.Pinca;
            CloseView();
            return Task.CompletedTask;
        }

        private Task OnCancelar()
        {
            // Cancelling writes Nenhum rather than leaving the previous choice, so a caller can
            // tell that no auto-set was chosen.
            Tipo = AutoSetTipo.Nenhum;
            CloseView();
            return Task.CompletedTask;
        }
        #endregion
    }
}
