/*
 * Cursor mode: Desligado at 0, then time or amplitude cursors.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum CursorTipo
    {
        Desligado = 0,
        Tempo = 1,
        Amplitude = 2
    }
}
