/*
 * Nine measurement kinds numbered 0 to 8, from Maximo and Minimo through DutyPlus and DutyLess.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum Medidas
    {
        Maximo = 0,
        Minimo = 1,
        RMS = 2,
        TensaoPP = 3,
        Media = 4,
        Frequencia = 5,
        Periodo = 6,
        DutyPlus = 7,
        DutyLess = 8
    }
}
