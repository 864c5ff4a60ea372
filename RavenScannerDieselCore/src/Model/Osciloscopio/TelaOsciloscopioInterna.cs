/*
 * Inner screens: Nenhum at 0, or the pulse-trigger screen at 1.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum TelaOsciloscopioInterna
    {
        Nenhum = 0,
        TriggerTipoPulso = 1       
    }
}
