using Raven.ScannerDiesel.Base.Events;
using Raven.ScannerDiesel.Base.Interfaces;
using Raven.ScannerDiesel.Business.Users;
using Raven.ScannerDiesel.Core.Presenter.Testes.Leituras;
using Raven.ScannerDiesel.Core.ViewsXF.Global;
using Raven.ScannerDiesel.Horizontal.CustomControls;
using Raven.ScannerDiesel.Resources.Language.Resources.Forms;
using Raven.ScannerDiesel.Source.CustomControls;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras
{
    /// <summary>
    /// The generic argument ties this dialog to DialogoGraficoLeituraPresenter; derived dialogs
    /// inherit that presenter type.
    /// </summary>
    public class DialogGraficoLeituraBase : XFDialogBase<DialogoGraficoLeituraPresenter>
    {
        /// <summary>
        /// Adds no setup; only the parameterless base constructor runs.
        /// </summary>
        public DialogGraficoLeituraBase()
        {
        }
    }
}
