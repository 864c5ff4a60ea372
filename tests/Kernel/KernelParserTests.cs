/*
 * Feeds KernelParser an enumeration text that holds two bad lines and checks that Parse reports
 * failure while still taking the good lines around them.
 */
using System.IO;
using System.Linq;
using Raven.ScannerDiesel.DebugMode;
using Xunit;

namespace Tests.Kernel
{
    public class KernelParserTests
    {
        [Fact]
        public void ArquivoDeEnumeracoesComErrosELidoAteOFim()
        {
            var parser = new KernelParser();
            var arquivo = "# teste\nSist;0A01;Sist_X\nLt;x;Lt_Rot\nUnidade;1;Unit_V\nUnit;4;Unit_Estado;Estado\nGrupoLeituras;ROTACAO;1-9,20-20\n";

            Assert.False(parser.Parse(new StringReader(arquivo)));
            Assert.Equal(2, parser.ErrosDeParse.Count());
            Assert.StartsWith("Linha 3:", parser.ErrosDeParse.First());
            Assert.Equal("0A01", parser.Sistemas.Single().Codigo);
            Assert.Equal(4, parser.IDUnidadeEstado);
            Assert.Equal(-1, parser.IDUnidadeVolts);
            Assert.Equal("Estado", parser.Unidades[4]);
            // Ranges[1] is the second range, "20-20", kept as its start and end.
            Assert.Equal(new[] { 20, 20 }, parser.GrupoLeituras.Single().Ranges[1]);
        }
    }
}
