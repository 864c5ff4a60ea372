/*
 * Internal contract that hands a command text and its argument text to a screen presenter.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas
{
    internal interface ITelaBasePresenter
    {
        void ProcessarComando(string Comando, string Argumentos);
    }
}
