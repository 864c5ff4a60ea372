/*
 * Fault states numbered 0 to 3: Passado, Presente, Intermitente, Resolvido.
 */
namespace Raven.ScannerDiesel.Core.Simulador
{
    public enum TipoFalha
    {
        Passado = 0,
        Presente = 1,
        Intermitente = 2,
        Resolvido = 3
    }
}
