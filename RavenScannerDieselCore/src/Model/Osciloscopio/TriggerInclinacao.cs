/*
 * Trigger slope: Subida (rising) is 0 and Descida (falling) is 1.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum TriggerInclinacao
    {
        Subida = 0,
        Descida = 1
    }
}
