/*
 * Nenhum is 0. The Mover members are 1 to 4 and the Alvo members are 5 to 8, and each group covers
 * both cursors on amplitude and on time.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum CursorBotao
    {
        Nenhum = 0,
        MoverCursor1Amplitude = 1,
        MoverCursor2Amplitude = 2,
        MoverCursor1Tempo = 3,
        MoverCursor2Tempo = 4,
        AlvoCursor1Amplitude = 5,
        AlvoCursor2Amplitude = 6,
        AlvoCursor1Tempo = 7,
        AlvoCursor2Tempo = 8
    }
}
