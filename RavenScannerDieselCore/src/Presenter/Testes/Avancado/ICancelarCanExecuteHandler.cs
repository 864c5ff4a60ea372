/*
 * A single method that reports whether the cancel action may run right now.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado
{
    public interface ICancelarCanExecuteHandler
    {
        bool CancelarCanExecute();
    }
}
