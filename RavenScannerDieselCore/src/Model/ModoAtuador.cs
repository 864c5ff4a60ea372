/*
 * Engine-state modes for an actuator: TantoFaz 0, MotorLigado 1, MotorDesligado 2.
 */
namespace Raven.ScannerDiesel.Core.Model
{
    public enum ModoAtuador
    {
        TantoFaz = 0,
        MotorLigado = 1,
        MotorDesligado = 2
    }
}
