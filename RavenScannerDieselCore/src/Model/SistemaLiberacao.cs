/*
 * Four licensable system kinds numbered 0 to 3, one of which is Osciloscopio.
 */
namespace Raven.ScannerDiesel.Core.Model
{
    public enum SistemaLiberacao
    {
        Otto = 0,
        DieselLeve = 1,
        DieselPesado = 2,
        Osciloscopio = 3
    }
}
