/*
 * Specializes XFDialogBase for DialogoGraficoLeituraPresenter and adds no members of its own.
 */
using Raven.ScannerDiesel.Core.Presenter.Testes.Leituras;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras
{
    public class DialogGraficoLeituraBase : XFDialogBase<DialogoGraficoLeituraPresenter>
    {
        /// <summary>
        /// The body is empty, so construction does only what the parameterless base constructor
        /// does.
        /// </summary>
        public DialogGraficoLeituraBase()
        {
        }
    }
}
