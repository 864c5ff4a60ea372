/*
 * Declares no members; every member comes from the IXFDialogView contract it extends.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    public interface IOscDialogoMedidasView : IXFDialogView
    {
    }
}
