/*
 * Four screen states numbered 0 to 3: Aguarde, the two errors, and ExibirDados.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public enum CentralDoClientStatus
    {
        Aguarde = 0,
        ErroInternet = 1,
        ErroSincronizacao = 2,
        ExibirDados = 3
    }
}
