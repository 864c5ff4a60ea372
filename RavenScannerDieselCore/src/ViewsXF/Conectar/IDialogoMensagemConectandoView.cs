/*
 * Marker interface over IXFDialogView, declaring no members of its own.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Conectar
{
    public interface IDialogoMensagemConectandoView : IXFDialogView
    {
    }
}
