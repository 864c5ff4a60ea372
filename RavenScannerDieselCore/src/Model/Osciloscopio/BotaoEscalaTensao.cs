/*
 * Nine voltage scales in rising order, 0 (50 mV) to 8 (20 V), followed by Off at 9 and AutoRange
 * at 10.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum BotaoEscalaTensao
    {
        EscalaTensao50mV = 0,
        EscalaTensao100mV = 1,
        EscalaTensao200mV = 2,
        EscalaTensao500mV = 3,
        EscalaTensao1V = 4,
        EscalaTensao2V = 5,
        EscalaTensao5V = 6,
        EscalaTensao10V = 7,
        EscalaTensao20V = 8,
        EscalaTensaoOff = 9,
        EscalaTensaoAutoRange = 10
    }
}
