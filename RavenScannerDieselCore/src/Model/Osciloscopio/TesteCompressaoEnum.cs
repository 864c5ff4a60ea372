/*
 * Compression-test status codes: 0 and 1 give progress and completion, 2 to 9 name scale or
 * AutoSet adjustments, and 10 is ErroPincaInvertida.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum TesteCompressaoEnum
    {
        Processando = 0,
        Finalizado = 1,
        SubirEscalaTempo = 2,
        DescerEscalaTempo = 3,
        SubirEscalaCh1 = 4,
        DescerEscalaCh1 = 5,
        SubirEscalaCh2 = 6,
        DescerEscalaCh2 = 7,
        ExecutarAutoSet3 = 8,
        ExecutarAutoSet4 = 9,
        ErroPincaInvertida = 10
    }
}
