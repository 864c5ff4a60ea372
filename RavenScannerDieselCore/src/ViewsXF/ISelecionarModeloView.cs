/*
 * Declares no members; the screen contract is inherited entirely from IXFView.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public interface ISelecionarModeloView : IXFView
    {
    }
}
