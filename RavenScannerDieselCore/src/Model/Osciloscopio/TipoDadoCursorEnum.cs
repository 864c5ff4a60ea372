/*
 * Nine cursor readout kinds numbered 0 to 8: X and Y positions, their deltas, and frequency.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum TipoDadoCursorEnum
    {
        X1 = 0,
        X2 = 1,
        X1_Tensao = 2,
        X2_Tensao = 3,
        DeltaX = 4,
        Y1 = 5,
        Y2 = 6,
        DeltaY = 7,
        Frequencia = 8
    }
}
