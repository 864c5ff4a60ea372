/*
 * Shows the license text in a dialog and returns whether the user accepted it. The constructor
 * reads the Data\licenca.htm resource as UTF-8 into Html for display and builds both commands.
 * OkCommand can run only while Concordar is true. The Concordar setter raises CanExecuteChanged
 * again so the view rechecks it. Ok closes the view with true, while Cancelar closes it without
 * passing a result.
 */
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class DialogoLicencaPresenter : BaseXFDialogPresenter<IDialogoLicencaView, bool>
    {
        public DialogoLicencaPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            // Both the stream and the reader are disposed once ReadToEnd has copied the whole file
            // into a string.
            using (var str = Aplicativo.GetService<ResourcesService>().GetResourceStream("Data\\licenca.htm"))
            {
                using (var rd = new System.IO.StreamReader(str, Encoding.UTF8))
                {
                    Html = new HtmlWebViewSource() { Html = rd.ReadToEnd() };
                }
            }
            CancelarCommand = new AsyncDelegateCommand(OnCancelar);
            OkCommand = new AsyncDelegateCommand(OnOk, () => Concordar);

        }

        private HtmlWebViewSource _Html;
        public HtmlWebViewSource Html
        {
            get => _Html;
            set => ChangeProperty(ref _Html, value);
        }

        private bool _Concordar;
        public bool Concordar
        {
            get => _Concordar;
            // The null-conditional call skips the raise while OkCommand is unset.
            set { ChangeProperty(ref _Concordar, value); OkCommand?.RaiseCanExecuteChanged(); }
        }

        private AsyncDelegateCommand _CancelarCommand;
        public AsyncDelegateCommand CancelarCommand
        {
            get => _CancelarCommand;
            set => ChangeProperty(ref _CancelarCommand, value);
        }

        private AsyncDelegateCommand _OkCommand;
        public AsyncDelegateCommand OkCommand
        {
            get => _OkCommand;
            set => ChangeProperty(ref _OkCommand, value);
        }

        public Task<bool> Show()
        {
            return ShowViewForResult();
        }

        private Task OnOk()
        {
            return CloseView(true);
        }

        private Task OnCancelar()
        {
            // No result argument is passed here, unlike OnOk, which passes true.
            return CloseView();
        }
    }
}
