/*
 * Answer from the code-entry dialog: Ok is 0 and Cancelar is 1.
 */
namespace Raven.ScannerDiesel.Core.Presenter.AtualizacaoLiberacao
{
    public enum RespostaDialogoInformarCodigo
    {
        Ok = 0,
        Cancelar = 1
    }
}
