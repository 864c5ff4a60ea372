/*
 * Test menu functions, with Nenhum as the first member and so the default value of zero.
 */
using Raven.ScannerDiesel.Core.ViewsXF;


namespace Raven.ScannerDiesel.Core.ViewsXF.Testes
{
    public enum FuncaoMenuTestes
    {
        Nenhum,
        Leitura,
        Falha,
        CodigoECU,
        Atuador,
        Avancado,
        Relatorio
    }

}
