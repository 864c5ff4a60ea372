/*
 * Builds lookup tables from a kernel enumeration file, line by line. Each table has two
 * dictionaries keyed on the same id, one for the enum name and one for the optional text, while
 * systems and reading or adjustment groups go to lists. A bad line is recorded in ErrosDeParse
 * with its file line number and parsing goes on; the computed properties below read the filled
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Raven.ScannerDiesel.DebugMode
{
    /// <summary>
    /// Reads a kernel enumeration file. Each line is "&lt;table&gt;;&lt;id&gt;;&lt;name&gt;[;&lt;text&gt;]"
    /// (table Sist, Lt, Atuador, Ajuste, ECU, Estado, TXT or Unit; a Sist id is the system code as
    /// sent), or "GrupoLeituras|GrupoAjustes;&lt;group&gt;;&lt;first&gt;-&lt;last&gt;[,...]". Blank lines and
    /// lines starting with '#' are skipped.
    /// </summary>
    public class KernelParser
    {
        private readonly List<string> erros = new List<string>();

        public IEnumerable<string> ErrosDeParse => erros;

        public List<SistemaDebug> Sistemas { get; } = new List<SistemaDebug>();

        public Dictionary<int, string> Ajustes { get; } = new Dictionary<int, string>();
        public Dictionary<int, string> Atuadores { get; } = new Dictionary<int, string>();
        public Dictionary<int, string> CodigoECU { get; } = new Dictionary<int, string>();
        public Dictionary<int, string> Estados { get; } = new Dictionary<int, string>();
        public Dictionary<int, string> Leituras { get; } = new Dictionary<int, string>();
        public Dictionary<int, string> Textos { get; } = new Dictionary<int, string>();
        public Dictionary<int, string> Unidades { get; } = new Dictionary<int, string>();

        public Dictionary<int, string> NomeEnumAjustes { get; } = new Dictionary<int, string>();
        public Dictionary<int, string> NomeEnumAtuadores { get; } = new Dictionary<int, string>();
        public Dictionary<int, string> NomeEnumCodigoECU { get; } = new Dictionary<int, string>();
        public Dictionary<int, string> NomeEnumEstados { get; } = new Dictionary<int, string>();
        public Dictionary<int, string> NomeEnumLeituras { get; } = new Dictionary<int, string>();
        public Dictionary<int, string> NomeEnumTextos { get; } = new Dictionary<int, string>();
        public Dictionary<int, string> NomeEnumUnidades { get; } = new Dictionary<int, string>();

        /// <summary>
        /// Copies of the ids in the dictionary's enumeration order, which Dictionary does not sort.
        /// </summary>
        public List<int> IDAjustes => NomeEnumAjustes.Keys.ToList();
        public List<int> IDAtuadores => NomeEnumAtuadores.Keys.ToList();
        public List<int> IDLeituras => NomeEnumLeituras.Keys.ToList();

        /// <summary>
        /// DefaultIfEmpty makes an empty table give 0 instead of throwing.
        /// </summary>
        public int IDCodigoECUMax => NomeEnumCodigoECU.Keys.DefaultIfEmpty().Max();
        public int IDEstadoMax => NomeEnumEstados.Keys.DefaultIfEmpty().Max();
        public int IDUnidadeMax => NomeEnumUnidades.Keys.DefaultIfEmpty().Max();

        public int IDUnidadeEstado => IdUnidade("Unit_Estado");
        public int IDUnidadeNibble => IdUnidade("Unit_Nibble");
        public int IDUnidadeBinario => IdUnidade("Unit_Binario");
        public int IDUnidadeAsciiInicial => IdUnidade("Unit_AsciiIni");
        public int IDUnidadeAsciiFinal => IdUnidade("Unit_AsciiFim");
        public int IDUnidadeHoraMinSeg => IdUnidade("Unit_HoraMinSeg");
        public int IDUnidadeDiaMesAno => IdUnidade("Unit_DiaMesAno");
        public int IDUnidadeDiaMesAno2 => IdUnidade("Unit_DiaMesAno2");
        public int IDUnidadeMilliVolts => IdUnidade("Unit_mV");
        public int IDUnidadeVolts => IdUnidade("Unit_V");

        public List<GrupoDebug> GrupoAjustes { get; } = new List<GrupoDebug>();
        public List<GrupoDebug> GrupoLeituras { get; } = new List<GrupoDebug>();

        /// <summary>
        /// A special unit missing from the file gets -1, which no unit id matches.
        /// </summary>
        private int IdUnidade(string Nome)
        {
            var par = NomeEnumUnidades.FirstOrDefault(u => u.Value == Nome);
            // A missing name yields the default pair, whose Value is null; testing Value rather
            // than Key tells a real unit with id 0 apart from a miss.
            return par.Value == null ? -1 : par.Key;
        }

        public bool Parse(string Path)
        {
            // The reader is disposed when the parse returns.
            using (var reader = new StreamReader(Path))
                return Parse(reader);
        }

        public bool Parse(TextReader Reader)
        {
            string linha;
            var numero = 0;
            while ((linha = Reader.ReadLine()) != null)
            {
                // The counter includes blank and comment lines, so error messages point at the
                // real line of the file.
                numero++;
                linha = linha.Trim();
                if (linha.Length == 0 || linha.StartsWith("#"))
                    continue;

                try
                {
                    // Fields are split on every ';', so a text holding one is cut there and the
                    // pieces after it are ignored.
                    ParseLinha(linha.Split(';'));
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
                {
                    // Missing fields, malformed or too large numbers and duplicate ids land here;
                    // other exception types propagate.
                    erros.Add($"Linha {numero}: {e.Message} ({linha})");
                }
            }

            // The error list lives on the instance, so errors from an earlier Parse call also make
            // this false.
            return !erros.Any();
        }

        private void ParseLinha(string[] campos)
        {
            var tabela = campos[0];
            if (tabela == "GrupoLeituras" || tabela == "GrupoAjustes")
            {
                var grupo = new GrupoDebug(campos[1]);
                // Empty pieces, as from a trailing comma, are skipped; "10-20,30-35" adds [10,20]
                // and [30,35].
                foreach (var range in campos[2].Split(',').Where(r => r.Length > 0))
                {
                    var limites = range.Split('-');
                    grupo.Ranges.Add(new[] { int.Parse(limites[0]), int.Parse(limites[1]) });
                }
                (tabela == "GrupoLeituras" ? GrupoLeituras : GrupoAjustes).Add(grupo);
                return;
            }

            // Every non-group line needs at least three fields; a shorter one throws
            // IndexOutOfRangeException here and is reported.
            var nome = campos[2];
            if (tabela == "Sist")
            {
                // The Sist id is kept as the string given, not parsed.
                Sistemas.Add(new SistemaDebug(nome, campos[1]));
                return;
            }

            Dictionary<int, string> nomes, textos;
            switch (tabela)
            {
                case "Lt": nomes = NomeEnumLeituras; textos = Leituras; break;
                case "Atuador": nomes = NomeEnumAtuadores; textos = Atuadores; break;
                case "Ajuste": nomes = NomeEnumAjustes; textos = Ajustes; break;
                case "ECU": nomes = NomeEnumCodigoECU; textos = CodigoECU; break;
                case "Estado": nomes = NomeEnumEstados; textos = Estados; break;
                case "TXT": nomes = NomeEnumTextos; textos = Textos; break;
                case "Unit": nomes = NomeEnumUnidades; textos = Unidades; break;
                default: throw new FormatException("Tabela desconhecida: " + tabela);
            }

            // Example: "Lt;12;A;B" stores A under 12 in NomeEnumLeituras and B under 12 in
            // Leituras; without the fourth field only the name is stored.
            var id = int.Parse(campos[1]);
            // A repeated id throws ArgumentException here before any text is stored, and the line
            // is reported.
            nomes.Add(id, nome);
            if (campos.Length > 3)
                textos.Add(id, campos[3]);
        }
    }
}
