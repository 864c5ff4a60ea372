/*
 * Report outcome for a system: ErroConectar 0, FalhasEncontradas 1, SemFalhas 2.
 */
namespace Raven.ScannerDiesel.Core.Model.RelatorioGeral
{
    public enum StatusSistema
    {
        ErroConectar = 0,
        FalhasEncontradas = 1,
        SemFalhas = 2
    }
}
