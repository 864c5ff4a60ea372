/*
 * Oscilloscope view contract with a chart-refresh call, plus an enum of four reference list kinds.
 */
using Raven.ScannerDiesel.Core.ViewsXF;


namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    public interface IOsciloscopioView : IXFView
    {
        void AtualizarGrafico();
    }

    public enum ListaReferencia
    {
        Marca,
        Modelo,
        ReferenciaLocal,
        Online
    }
}
