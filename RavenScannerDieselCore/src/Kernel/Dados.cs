/*
 * Holds one firmware kernel table and the static choice between tables. SetDados installs a legacy
 * table and a current table. Instance picks the legacy table while ModoLegado is set and one
 * exists; otherwise it uses the current table, falling back to the table loaded lazily from the
 * embedded resource. Instance methods turn numeric ids into string keys built from Prefixo, or
 * into group keys and enum names, and test membership in the ECU log and lambda probe id lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.DebugMode;

namespace Raven.ScannerDiesel.Core.Kernel
{
    /// <summary>
    /// The kernel table: maps the firmware's enum names (Sist_*, Lt_*, Unit_*, Estado_*, TXT_*,
    /// Ajuste_*, Atuador_*, ECU_*) to ids, and ids to string keys "&lt;Prefixo&gt;&lt;table&gt;_&lt;id&gt;".
    /// The table shipped with the app is the enumeration file Kernel/Dados.txt.
    /// </summary>
    public class Dados
    {
        /// <summary>
        /// The default Lazy mode is thread-safe, so Carregar runs at most once, on the first read
        /// of DadosScanner while atual is null. If Carregar throws, later reads rethrow the cached
        /// exception.
        /// </summary>
        private static readonly Lazy<Dados> tabelaPadrao = new Lazy<Dados>(Carregar);
        private static Dados legado;
        private static Dados atual;

        /// <summary>
        /// Set from FirmwareVersion.HardwareLegado; selects the legacy table when there is one.
        /// </summary>
        public static bool ModoLegado { get; set; }

        /// <summary>
        /// The table of the current (non-legacy) hardware.
        /// </summary>
        public static Dados DadosScanner => atual ?? tabelaPadrao.Value;

        /// <summary>
        /// Example: with ModoLegado true but no legacy table given to SetDados, this returns
        /// DadosScanner.
        /// </summary>
        public static Dados Instance => ModoLegado && legado != null ? legado : DadosScanner;

        /// <summary>
        /// Either argument may be null. A null Atual sends DadosScanner back to the embedded table,
        /// and a null Legado makes Instance ignore ModoLegado.
        /// </summary>
        public static void SetDados(Dados Legado, Dados Atual)
        {
            legado = Legado;
            atual = Atual;
        }

        private readonly Dictionary<string, string> sistemas;
        private readonly int[] idAjustes;
        private readonly List<Grupo> grupoAjustes;
        private readonly int[] idAtuadores;
        private readonly int[] idLeituras;
        private readonly List<Grupo> grupoLeituras;
        private readonly int[] ecuLog;
        private readonly int[] sondaLambda;

        public string Prefixo { get; }
        public int IDCodigoECUMax { get; }
        public int IDEstadoMax { get; }
        /// <summary>
        /// Unit ids have a fixed lower bound of 0; IDUnidadeMax is the table-specific upper bound.
        /// </summary>
        public int IDUnidadeMin => 0;
        public int IDUnidadeMax { get; }
        public int IDUnidadeEstado { get; }
        public int IDUnidadeNibble { get; }
        public int IDUnidadeBinario { get; }
        public int IDUnidadeAsciiInicial { get; }
        public int IDUnidadeAsciiFinal { get; }
        public int IDUnidadeHoraMinSeg { get; }
        public int IDUnidadeDiaMesAno { get; }
        public int IDUnidadeDiaMesAno2 { get; }
        public int IDUnidadeMilliVolts { get; }
        public int IDUnidadeVolts { get; }
        /// <summary>
        /// The state range uses 0 and IDEstadoMax as its bounds.
        /// </summary>
        public int EstadoValidoMin => 0;
        public int EstadoValidoMax => IDEstadoMax;

        public Dictionary<string, int> EnumLeituras { get; }
        public Dictionary<string, int> EnumAtuadores { get; }
        public Dictionary<string, int> EnumAjustes { get; }
        public Dictionary<string, int> EnumUnidades { get; }
        public Dictionary<string, int> EnumCodigoECU { get; }
        public Dictionary<string, int> EnumEstados { get; }
        public Dictionary<string, int> EnumTextos { get; }

        public Dados(string Prefixo, Dictionary<string, string> Sistemas, int[] IDAjustes, List<Grupo> GrupoAjustes, int[] IDAtuadores,
                     int IDCodigoECUMax, int IDEstadoMax, int[] IDLeituras, List<Grupo> GrupoLeituras, int IDUnidadeMax,
                     int IDUnidadeEstado, int IDUnidadeNibble, int IDUnidadeBinario, int IDUnidadeAsciiInicial, int IDUnidadeAsciiFinal,
                     int IDUnidadeHoraMinSeg, int IDUnidadeDiaMesAno, int IDUnidadeDiaMesAno2, int IDUnidadeMilliVolts, int IDUnidadeVolts,
                     Dictionary<string, int> EnumLeituras, Dictionary<string, int> EnumAtuadores, Dictionary<string, int> EnumAjustes,
                     Dictionary<string, int> EnumUnidades, Dictionary<string, int> EnumCodigoECU, int[] IDsCodigoECULog,
                     Dictionary<string, int> EnumEstados, Dictionary<string, int> EnumTextos, int[] IDsSondaLambda)
        {
            this.Prefixo = Prefixo;
            sistemas = Sistemas;
            idAjustes = IDAjustes;
            grupoAjustes = GrupoAjustes;
            idAtuadores = IDAtuadores;
            this.IDCodigoECUMax = IDCodigoECUMax;
            this.IDEstadoMax = IDEstadoMax;
            idLeituras = IDLeituras;
            grupoLeituras = GrupoLeituras;
            this.IDUnidadeMax = IDUnidadeMax;
            this.IDUnidadeEstado = IDUnidadeEstado;
            this.IDUnidadeNibble = IDUnidadeNibble;
            this.IDUnidadeBinario = IDUnidadeBinario;
            this.IDUnidadeAsciiInicial = IDUnidadeAsciiInicial;
            this.IDUnidadeAsciiFinal = IDUnidadeAsciiFinal;
            this.IDUnidadeHoraMinSeg = IDUnidadeHoraMinSeg;
            this.IDUnidadeDiaMesAno = IDUnidadeDiaMesAno;
            this.IDUnidadeDiaMesAno2 = IDUnidadeDiaMesAno2;
            this.IDUnidadeMilliVolts = IDUnidadeMilliVolts;
            this.IDUnidadeVolts = IDUnidadeVolts;
            this.EnumLeituras = EnumLeituras;
            this.EnumAtuadores = EnumAtuadores;
            this.EnumAjustes = EnumAjustes;
            this.EnumUnidades = EnumUnidades;
            this.EnumCodigoECU = EnumCodigoECU;
            ecuLog = IDsCodigoECULog;
            this.EnumEstados = EnumEstados;
            this.EnumTextos = EnumTextos;
            sondaLambda = IDsSondaLambda;
        }

        /// <summary>
        /// Null for a system the table does not know.
        /// </summary>
        public string GetCodigoSistema(string NomeEnum)
        {
            // A null name returns null without touching the dictionary, because
            // Dictionary.TryGetValue throws on a null key.
            return NomeEnum != null && sistemas.TryGetValue(NomeEnum, out var codigo) ? codigo : null;
        }

        public string GetDescricaoLeitura(int Identificador)
        {
            // Only ids in the table's reading list get a prefixed key; every unknown id shares one
            // unprefixed key. Example: with Prefixo "scanner_" and 12 in the list, the result is
            // "scanner_leituras_descricao_12".
            return idLeituras.Contains(Identificador) ? Prefixo + "leituras_descricao_" + Identificador : "leituras_descricaoDesconhecido";
        }

        /// <summary>
        /// Unlike readings, actuator, adjustment and ECU code keys are built for any id, with no
        /// membership check.
        /// </summary>
        public string GetDescricaoAtuador(int Identificador) => Prefixo + "atuador_descricao_" + Identificador;

        public string GetDescricaoAjuste(int Identificador) => Prefixo + "ajustes_descricao_" + Identificador;

        public string GetDescricaoECU(int Identificador) => Prefixo + "codigoECU_" + Identificador;

        /// <summary>
        /// A reading outside every group counts as the last group (DIVERSOS and the like come
        /// after the named ones).
        /// </summary>
        public int GetPrioridadeGrupoLeitura(int Identificador)
        {
            // The index of the first group containing the id is its sort priority. Example: with
            // three groups and the id in none of them, the priority is 3, which sorts it after all
            // of them.
            var indice = grupoLeituras.FindIndex(g => g.Contains(Identificador));
            return indice < 0 ? grupoLeituras.Count : indice;
        }

        public string GetGrupoLeitura(int Identificador)
        {
            // Uses the same first-match rule as the priority. Ungrouped readings get the fixed
            // miscellaneous key, which has no prefix.
            return grupoLeituras.FirstOrDefault(g => g.Contains(Identificador))?.Key ?? "leituras_grupoDiversos";
        }

        public string GetGrupoAjuste(int Identificador)
        {
            // Ungrouped adjustments fall into the tests group key, which has no prefix.
            return grupoAjustes.FirstOrDefault(g => g.Contains(Identificador))?.Key ?? "ajuste_grupoTestes";
        }

        public string GetNomeEnumAjuste(int Identificador) => NomeEnum(EnumAjustes, Identificador);

        public string GetNomeEnumECU(int Identificador) => NomeEnum(EnumCodigoECU, Identificador);

        public string GetNomeEnumLeitura(int Identificador) => NomeEnum(EnumLeituras, Identificador);

        /// <summary>
        /// Both checks are linear scans of the id arrays via LINQ Contains.
        /// </summary>
        public bool VerificaCodigoECULog(int Identificador) => ecuLog.Contains(Identificador);

        public bool VerificaSondaLambda(int Identificador) => sondaLambda.Contains(Identificador);

        /// <summary>
        /// An id with no name is returned as its number, so logs still carry it.
        /// </summary>
        private static string NomeEnum(Dictionary<string, int> Tabela, int Identificador)
        {
            // Reverse lookup by linear scan; if several names share the id, the first one in the
            // dictionary's enumeration order wins.
            foreach (var par in Tabela)
                if (par.Value == Identificador)
                    return par.Key;
            // Example: id 57 with no name gives "57".
            return Identificador.ToString();
        }

        /// <summary>
        /// Builds the shipped table from the embedded enumeration file, as debug mode builds one
        /// from a loaded file.
        /// </summary>
        private static Dados Carregar()
        {
            var parser = new KernelParser();
            // The resource name must match the manifest name exactly. GetManifestResourceStream
            // returns null for an unknown name, and StreamReader then throws
            // ArgumentNullException.
            using (var reader = new StreamReader(typeof(Dados).Assembly.GetManifestResourceStream("Kernel.Dados.txt")))
            {
                // Parse errors are joined one per line into the exception, which the Lazy field
                // then rethrows on each access.
                if (!parser.Parse(reader))
                    throw new InvalidDataException(string.Join(Environment.NewLine, parser.ErrosDeParse));
            }

            // Tables built here use "scanner_" as Prefixo, so keys read like
            // "scanner_codigoECU_5".
            return DebugKernelParser.CriarDados(parser, "scanner_");
        }
    }
}
