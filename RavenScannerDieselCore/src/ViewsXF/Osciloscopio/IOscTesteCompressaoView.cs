/*
 * View contract that adds one parameterless call to refresh the chart.
 */
using Raven.ScannerDiesel.Core.ViewsXF;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    public interface IOscTesteCompressaoView : IXFView
    {
        void AtualizarGrafico();
    }
}
