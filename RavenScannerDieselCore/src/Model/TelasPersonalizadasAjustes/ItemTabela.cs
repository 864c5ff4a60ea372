/*
 * A cell placed by Linha and Coluna with its text already formatted. The constructor only copies
 * the three arguments, and all of them stay settable afterwards.
 */
namespace Raven.ScannerDiesel.Core.Model.TelasPersonalizadasAjustes
{
    public class ItemTabela
    {
        public int Linha { get; set; }
        public int Coluna { get; set; }
        public string ValorFormatado { get; set; }

        public ItemTabela(int Linha, int Coluna, string ValorFormatado)
        {
            this.Linha = Linha;
            this.Coluna = Coluna;
            this.ValorFormatado = ValorFormatado;
        }
    }
}
