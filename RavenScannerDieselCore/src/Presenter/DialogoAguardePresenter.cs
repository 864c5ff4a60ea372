/*
 * Wraps the wait dialog view: Show opens it through ShowView with false, and Close removes it
 * through CloseView.
 */
using Raven.ScannerDiesel.Core.ViewsXF;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class DialogoAguardePresenter : BaseXFDialogPresenter<IDialogoAguardeView>
    {
        public DialogoAguardePresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
        }

        public Task Show()
        {
            return ShowView(false);
        }

        public Task Close()
        {
            return CloseView();
        }
    }
}
