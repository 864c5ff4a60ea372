/*
 * Shows the splash view through the base ShowView and keeps no state of its own.
 */
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.ViewsXF;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class SplashScreenPresenter : BaseXFPresenter<ISplashScreenView>
    {
        public SplashScreenPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
        }

        public Task Show()
        {
            return ShowView();
        }
    }
}
