/*
 * Declares no members; every member comes from the IXFDialogView contract it extends.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Conectar
{
    public interface IDialogoVisualizarConectorView : IXFDialogView
    {
    }
}
