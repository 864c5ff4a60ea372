/*
 * Report methods queue text lines with a bold flag. EndReport splits them into pages of 48 lines,
 * builds the PDF objects, writes them with a cross-reference table and trailer, and disposes the
 * stream. Subclasses add sections through the protected helpers. Strings is read from
 * Aplicativo.Instance at construction, so an application instance must exist before a report is
 * created.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;

namespace Raven.ScannerDiesel.Core.Presenter
{
    /// <summary>
    /// A fault report as a plain PDF document: lines of text on A4 pages, written to the stream
    /// and closed by EndReport.
    /// </summary>
    public abstract class RelatorioPdf
    {
        private const int LinhasPorPagina = 48;
        private readonly Stream saida;
        private readonly List<(string Texto, bool Negrito)> linhas = new List<(string, bool)>();

        protected IStringsService Strings { get; } = Aplicativo.Instance.GetService<IStringsService>();

        protected RelatorioPdf(Stream Saida)
        {
            saida = Saida;
        }

        protected void Linha(string Texto = "", bool Negrito = false)
        {
            // Null is stored as an empty string so Escapar never receives null.
            linhas.Add((Texto ?? "", Negrito));
        }

        public void WriteDadosOficina(string Nome, string Endereco, string Cidade, string Estado, string Telefone)
        {
            Linha(Nome, true);
            Linha(Endereco);
            // Blank parts are dropped: a city with no state gives just the city, with no " - ".
            Linha(string.Join(" - ", new[] { Cidade, Estado }.Where(s => !string.IsNullOrWhiteSpace(s))));
            Linha(Telefone);
            Linha();
        }

        protected void WriteVeiculo(string Montadora, string Motor, string Ano, string Placa, string KM)
        {
            Linha(string.Join(" ", new[] { Montadora, Motor, Ano }.Where(s => !string.IsNullOrWhiteSpace(s))), true);
            Linha(Strings.GetString("relatorio_placa") + ": " + Placa + "    " + Strings.GetString("relatorio_km") + ": " + KM);
        }

        protected void WriteListaFalhas(IEnumerable<Falha> Falhas)
        {
            // Carriage returns are removed and line feeds become spaces, because each fault must
            // fit a single Tj line.
            foreach (var falha in Falhas)
                Linha(falha.CodigoExibicao + "  " + (falha.Descricao ?? "").Replace("\r", "").Replace('\n', ' ') + "  (" + Strings.GetString("falhas_situacao_" + falha.Situacao) + ")");
        }

        public void EndReport()
        {
            var paginas = linhas.Select((l, i) => (l, i)).GroupBy(p => p.i / LinhasPorPagina, p => p.l).Select(g => g.ToList()).ToList();
            // An empty report still gets one blank page, so the document always has at least one
            // page.
            if (paginas.Count == 0)
                paginas.Add(new List<(string, bool)>());

            // Objects: 1 catalog, 2 page tree, 3 and 4 fonts, then a page and its content each.
            var objetos = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", paginas.Select((p, i) => (5 + i * 2) + " 0 R")) + "] /Count " + paginas.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding /WinAnsiEncoding >>"
            };
            foreach (var pagina in paginas)
            {
                var conteudo = new StringBuilder("BT 14 TL 40 800 Td\n");
                foreach (var (texto, negrito) in pagina)
                    conteudo.Append(negrito ? "/F2" : "/F1").Append(" 10 Tf (").Append(Escapar(texto)).Append(") Tj T*\n");
                conteudo.Append("ET");
                // Object numbers are 1-based positions. For the first page objetos.Count is 4, so
                // the page is object 5 and its content is object 6, matching the Kids entries 5 +
                // i*2.
                var numero = objetos.Count + 1;
                objetos.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R /F2 4 0 R >> >> /Contents " + (numero + 1) + " 0 R >>");
                // Length counts Latin-1 bytes, the same encoding Escrever uses, so the declared
                // length matches the bytes written.
                objetos.Add("<< /Length " + Encoding.Latin1.GetByteCount(conteudo.ToString()) + " >>\nstream\n" + conteudo + "\nendstream");
            }

            // The stream is disposed once writing ends, so EndReport is meant to be called once
            // per instance.
            using (saida)
            {
                var posicoes = new List<long>();
                Escrever("%PDF-1.4\n");
                for (var i = 0; i < objetos.Count; i++)
                {
                    // Each object's byte offset is recorded before the object is written, for its
                    // xref entry.
                    posicoes.Add(saida.Position);
                    Escrever((i + 1) + " 0 obj\n" + objetos[i] + "\nendobj\n");
                }
                var xref = saida.Position;
                // Entry 0 heads the free list. Each offset is padded to 10 digits, so offset 9
                // becomes "0000000009 00000 n " followed by a line feed.
                Escrever("xref\n0 " + (objetos.Count + 1) + "\n0000000000 65535 f \n" + string.Concat(posicoes.Select(p => p.ToString("D10", CultureInfo.InvariantCulture) + " 00000 n \n")));
                Escrever("trailer\n<< /Size " + (objetos.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            }
        }

        private void Escrever(string Texto)
        {
            // Uses the same encoding as the Length computation, so the Position offsets and the
            // declared lengths agree.
            var bytes = Encoding.Latin1.GetBytes(Texto);
            saida.Write(bytes, 0, bytes.Length);
        }

        private static string Escapar(string Texto)
        {
            // Backslashes are doubled first, so the backslashes added before parentheses are not
            // doubled again.
            return Texto.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }
    }

    /// <summary>
    /// The general report: the faults of every system type of the vehicle.
    /// </summary>
    public class RelatorioGeralFalhas : RelatorioPdf
    {
        public RelatorioGeralFalhas(Stream Saida) : base(Saida)
        {
        }

        public void WriteIdentificacaoVeiculo(string Montadora, string Motor, string Ano, string Placa, string KM)
        {
            WriteVeiculo(Montadora, Motor, Ano, Placa, KM);
            Linha();
        }

        /// <summary>
        /// Conectou is false when no system of the type answered, so its faults are unknown.
        /// </summary>
        public void WriteFalhas(List<Falha> Falhas, string Tipo, bool Conectou)
        {
            Linha(Tipo, true);
            // A failed connection takes precedence even when faults are passed; an empty or null
            // list gives the no-faults line.
            if (!Conectou)
                Linha(Strings.GetString("relatorioGeral_erroConectar"));
            else if (Falhas == null || Falhas.Count == 0)
                Linha(Strings.GetString("relatorioGeral_nenhumaFalhaDetectada"));
            else
                WriteListaFalhas(Falhas);
            Linha();
        }
    }
}
