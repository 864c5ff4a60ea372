/*
 * Two location kinds: Painel is 0 and Motor is 1.
 */
namespace Raven.ScannerDiesel.Core.Model.Conectar
{
    public enum TipoLocal
    {
        Painel = 0,
        Motor = 1
    }
}
