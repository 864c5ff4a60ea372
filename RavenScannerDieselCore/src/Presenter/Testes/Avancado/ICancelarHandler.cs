/*
 * Exposes a read-only AsyncDelegateCommand for a cancel action.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado
{
    public interface ICancelarHandler
    {
        AsyncDelegateCommand CancelarCommand { get; }
    }
}
