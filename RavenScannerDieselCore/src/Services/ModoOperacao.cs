/*
 * Four connection modes; Desconectado comes first, so it is the default, 0.
 */
namespace Raven.ScannerDiesel.Core.Services
{
    public enum ModoOperacao
    {
        Desconectado,
        Verificando,
        Normal, 
        Bootloader
    }

}
