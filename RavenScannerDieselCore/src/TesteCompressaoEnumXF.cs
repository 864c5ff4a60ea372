/*
 * Matches TesteCompressaoEnum member for member and value for value, so casting through int
 * converts each value to the member with the same name.
 */
namespace Raven.ScannerDiesel.Core
{
    public enum TesteCompressaoEnumXF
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
