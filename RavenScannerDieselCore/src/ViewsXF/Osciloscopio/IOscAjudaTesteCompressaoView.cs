/*
 * Declares no members; the screen contract is inherited entirely from IXFView.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    public interface IOscAjudaTesteCompressaoView : IXFView
    {
    }
}
