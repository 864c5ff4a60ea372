/*
 * Three invoice kinds numbered 0 to 2: Mensalidade, AtivacaoSistema and AtivacaoExtraSistema.
 */
namespace Raven.ScannerDiesel.Core.Model.CentralDoCliente
{
    public enum TipoFatura
    {
        Mensalidade = 0,
        AtivacaoSistema = 1,
        AtivacaoExtraSistema = 2
    }
}
