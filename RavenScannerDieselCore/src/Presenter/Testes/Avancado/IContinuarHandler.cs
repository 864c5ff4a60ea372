/*
 * Exposes a read-only AsyncDelegateCommand for a continue action.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado
{
    public interface IContinuarHandler
    {
        AsyncDelegateCommand ContinuarCommand { get; }
    }
}
