/*
 * Report screen states numbered 0 to 4, starting from Inicial.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public enum RelatorioGeralStatus
    {
        Inicial = 0,
        Gerando = 1,
        Excluindo = 2,
        ExibindoFalhas = 3,
        Compartilhando = 4
    }
}
