/*
 * Nine oscilloscope screens numbered 0 to 8. They are numbered differently from
 * BotaoOsciloscopioAtivo, so convert between the two by name.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum TelaOsciloscopio
    {
        Nenhum = 0,
        Canal1 = 1,
        Canal2 = 2,
        Canal3 = 3,
        Cursor = 4,
        Trigger = 5,
        Configuracoes = 6,
        Referencia = 7,
        Regua = 8
    }
}
