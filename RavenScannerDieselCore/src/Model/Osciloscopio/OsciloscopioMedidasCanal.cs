/*
 * Pairs an oscilloscope channel number with a Medidas measurement; the constructor sets both, and
 * Valor stays null until assigned.
 */
using NLog;

namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public class OsciloscopioMedidasCanal
    {
        // Campos

        #region Public
        public int Canal { get; set; }
        public Medidas Medida { get; set; }
        public string Valor { get; set; }
        #endregion

        // Construtores

        public OsciloscopioMedidasCanal(int canal, Medidas medida)
        {
            Canal = canal;
            Medida = medida;
        }
    }
}
