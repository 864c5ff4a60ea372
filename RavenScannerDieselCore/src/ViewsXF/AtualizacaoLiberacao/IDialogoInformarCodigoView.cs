/*
 * Marker interface over IXFDialogView, declaring no members of its own.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao
{
    public interface IDialogoInformarCodigoView : IXFDialogView
    {
    }
}
