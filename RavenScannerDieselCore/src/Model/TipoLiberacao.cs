/*
 * License kinds stored as a byte, numbered 0 to 8. MaxTipo shares the value 8 with Outros and
 * marks the highest value.
 */
namespace Raven.ScannerDiesel.Core.Model
{
    public enum TipoLiberacao : byte
    {
        NaoLiberado = 0,
        Habilitado = 1,
        Temporario = 2,
        TemporarioExtra = 3,
        Extra = 4,
        Demonstracao = 5,
        DemonstracaoVendedor = 6,
        Desenvolvimento = 7,
        Outros = 8,
        MaxTipo = 8
    }
}
