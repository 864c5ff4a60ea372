/*
 * Asks the user to confirm an auto-calibration and hands the answer back as a bool instead of
 * through a property. ShowAsync sets the title and returns the task from ShowViewForResult. Each
 * of the two commands writes Resultado and then closes the view, so the caller gets whichever
 * value was written last. Calibrar yields true and Cancelar yields false.
 */
#region Imports

using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Helpers;

#endregion

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio
{
    public class OscDialogoAutoCalibracaoPresenter : BaseXFDialogPresenter<IOscDialogoAutoCalibracaoView, bool>
    {
        #region Attributes & Properties

        private const string guardKey = "guard";
        
        private string _Titulo;
        public string Titulo
        {
            get
            {
                return _Titulo;
            }
            set
            {
                ChangeProperty(ref _Titulo, value);
            }
        }

        private AsyncDelegateCommand _CalibrarCommand;
        public AsyncDelegateCommand CalibrarCommand
        {
            get
            {
                return _CalibrarCommand;
            }
            set
            {
                ChangeProperty(ref _CalibrarCommand, value);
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

        public OscDialogoAutoCalibracaoPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            CalibrarCommand = new AsyncDelegateCommand(OnCalibrar);
            CancelarCommand = new AsyncDelegateCommand(OnCancelar);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The returned task carries the Resultado set by whichever command closed the view.
        /// </summary>
        public Task<bool> ShowAsync(string titulo)
        {
            Titulo = titulo;

            return ShowViewForResult();
        }       

        #endregion

        #region Private Methods
                
        private Task OnCalibrar()
        {
            // Resultado is written before CloseView so that the value is already in place by the
            // time the view closes.
            Resultado = true;
            CloseView();

            return Task.CompletedTask;
        }
        private Task OnCancelar()
        {
            // Cancelling reports false in the same way, also before closing.
            Resultado = false;
            CloseView();

            return Task.CompletedTask;
        }
        #endregion
    }
}
