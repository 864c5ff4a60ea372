/*
 * Platform kinds: PC is 0, TabletWindows is 1 and Android is 2.
 */
namespace Raven.ScannerDiesel.Core.Services
{
    public enum TipoSO
    {
        PC = 0,
        TabletWindows = 1,
        Android = 2
    }
}
