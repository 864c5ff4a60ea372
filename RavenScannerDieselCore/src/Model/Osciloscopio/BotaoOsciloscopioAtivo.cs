/*
 * Ten oscilloscope button choices numbered 0 to 9, where Nenhum means no button.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum BotaoOsciloscopioAtivo
    {
        Nenhum = 0,
        Trigger = 1,
        Tempo = 2,
        Ch1 = 3,
        Ch2 = 4,
        Ch3 = 5,
        Cursor = 6,
        Configuracaoes = 7,
        Referencia = 8,
        Regua = 9
    }
}
