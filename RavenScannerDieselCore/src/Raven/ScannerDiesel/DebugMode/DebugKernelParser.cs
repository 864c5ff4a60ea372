/*
 * Parses a kernel enumeration file through KernelParser and turns the result into runtime data for
 * the scanner in debug mode. If parsing fails and the parser reports errors, each error is logged
 * and shown together in one long Android toast. On success, the Configura methods run in sequence:
 * one fills the static Sistemas list, and the rest fill one shared dictionary of text overrides
 * with keys that begin with "scanner_". That dictionary is handed to IStringsService, and then a
 * Dados object built from the same parser is installed. Nothing is applied unless Parse returned
 * true.
 */
using NLog;

using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Raven.ScannerDiesel.DebugMode
{
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    public static class DebugKernelParser
    {
        /// <summary>
        /// The logger is named after KernelParser's full type name, so messages from this class are
        /// logged under that name.
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger(typeof(KernelParser).FullName);

        public static bool AtivarModoDebug { get; private set; }

        /// <summary>
        /// Stays null until the first successful load. Each later successful load appends more
        /// entries, and nothing in this class clears the list.
        /// </summary>
        public static List<SistemaDebug> Sistemas { get; private set; }

        public static void LoadKernel(string KernelPath)
        {
            var parser = new KernelParser();

            // If the file does not exist, Parse is never called and result stays false.
            var result = false;
            if (File.Exists(KernelPath))
                result = parser.Parse(KernelPath);

            // The error branch runs only when parsing failed and the parser recorded at least one
            // error. A failure with no recorded errors, such as a missing file, falls to the else
            // branch, which applies nothing because result is false.
            if (!result && parser.ErrosDeParse.Any())
            {
                logger.Error("Ocorreu um erro ao ler o arquivo de enumerações");

                var msgErro = new System.Text.StringBuilder();

                // Inside this branch the outer condition already holds, so this check is always
                // true here.
                if (parser.ErrosDeParse.Any())
                {
                    msgErro.AppendLine("Ocorreu um erro ao carregar o arquivo de enumerações");
                    msgErro.AppendLine();

                    foreach (var erro in parser.ErrosDeParse)
                    {
                        logger.Error(erro);
                        msgErro.AppendLine(erro);
                    }
                }

                // The toast needs the main activity as its context, so Aplicativo.Instance is cast
                // through object to the Android application type to reach it.
                Android.Widget.Toast.MakeText(((Scanner3.Droid.AplicativoAndroid)(object)Aplicativo.Instance).MainActivity, msgErro.ToString(), Android.Widget.ToastLength.Long).Show();
            }
            else
            {
                // All the Configura calls below add to this one dictionary with Dictionary.Add.
                // Their key prefixes must therefore keep keys unique across categories, or Add
                // throws.
                var dicAjustes = new Dictionary<string, string>();
                if (result)
                {
                    // System names take the display prefix "Enum: ", not the "scanner_" prefix
                    // used for the string keys.
                    ConfiguraSistemas(parser, "Enum: ");
                    ConfiguraAjustes(parser, dicAjustes, "scanner_");
                    ConfiguraAtuadores(parser, dicAjustes, "scanner_");
                    ConfiguraCodigoECU(parser, dicAjustes, "scanner_");
                    ConfiguraEstados(parser, dicAjustes, "scanner_");
                    ConfiguraLeituras(parser, dicAjustes, "scanner_");
                    ConfiguraTextos(parser, dicAjustes, "scanner_");
                    ConfiguraUnidades(parser, dicAjustes, "scanner_");

                    // The string overrides are registered before Dados is set, so both come from
                    // the same parse.
                    Aplicativo.Instance.GetService<IStringsService>().SetOverride(dicAjustes);
                    Dados.SetDados(null, CriarDados(parser, "scanner_"));
                }
            }
        }

        internal static Dados CriarDados(KernelParser parser, string prefixo)
        {
            // The pattern is unanchored, so IsMatch succeeds if a name contains "Tensao" followed
            // later by either "Son…Lam" or "Lamb". For example, "TensaoSondaLambda" matches, while
            // "TensaoBateria" does not.
            var regex = new Regex(".*?Tensao.*?(?:(?:Son.*?Lam)|(?:Lamb)).*?");

            // Each NomeEnum map is inverted from id→name to name→id for lookup by name, and
            // ToDictionary throws if two ids share a name. The ECU codes whose names start with
            // "ECU_LOG_" are passed as an array of ids. The last argument holds the ids of
            // readings whose names match the regex above.
            var result = new Dados(prefixo,
                                    CriarDictionaryDeSistemas(parser.Sistemas),
                                    parser.IDAjustes.ToArray(),
                                    CriarGrupoAjustes(parser),
                                    parser.IDAtuadores.ToArray(),
                                    parser.IDCodigoECUMax,
                                    parser.IDEstadoMax,
                                    parser.IDLeituras.ToArray(),
                                    CriarGrupoLeituras(parser),
                                    parser.IDUnidadeMax,
                                    parser.IDUnidadeEstado,
                                    parser.IDUnidadeNibble,
                                    parser.IDUnidadeBinario,
                                    parser.IDUnidadeAsciiInicial,
                                    parser.IDUnidadeAsciiFinal,
                                    parser.IDUnidadeHoraMinSeg,
                                    parser.IDUnidadeDiaMesAno,
                                    parser.IDUnidadeDiaMesAno2,
                                    parser.IDUnidadeMilliVolts,
                                    parser.IDUnidadeVolts,
                                    parser.NomeEnumLeituras.ToDictionary(i => i.Value, i => i.Key),
                                    parser.NomeEnumAtuadores.ToDictionary(i => i.Value, i => i.Key),
                                    parser.NomeEnumAjustes.ToDictionary(i => i.Value, i => i.Key),
                                    parser.NomeEnumUnidades.ToDictionary(i => i.Value, i => i.Key),
                                    parser.NomeEnumCodigoECU.ToDictionary(i => i.Value, i => i.Key),
                                    parser.NomeEnumCodigoECU.Where(c => c.Value.StartsWith("ECU_LOG_")).Select(c => c.Key).ToArray(),
                                    parser.NomeEnumEstados.ToDictionary(i => i.Value, i => i.Key),
                                    parser.NomeEnumTextos.ToDictionary(i => i.Value, i => i.Key),
                                    parser.NomeEnumLeituras.Where(l => regex.IsMatch(l.Value)).Select(l => l.Key).ToArray());

            return result;
        }

        /// <summary>
        /// Maps each system name to its code. A repeated name makes Add throw.
        /// </summary>
        private static Dictionary<string, string> CriarDictionaryDeSistemas(List<SistemaDebug> Sistemas)
        {
            var result = new Dictionary<string, string>();
            foreach (var sistema in Sistemas)
                result.Add(sistema.Nome, sistema.Codigo);

            return result;
        }

        /// <summary>
        /// Builds the four adjustment groups in a fixed order, each paired with a string key.
        /// Single throws if a named group is absent or appears more than once, so the kernel file
        /// must contain exactly one group of each name.
        /// </summary>
        private static List<Grupo> CriarGrupoAjustes(KernelParser kernel)
        {
            var result = new List<Grupo>();

            AdicionarGrupo(result, kernel.GrupoAjustes.Single(g => g.Nome == "Ajustes"), "ajuste_grupoAjustes");

            AdicionarGrupo(result, kernel.GrupoAjustes.Single(g => g.Nome == "Procedimentos"), "ajuste_grupoProcedimentos");

            AdicionarGrupo(result, kernel.GrupoAjustes.Single(g => g.Nome == "Programações"), "ajuste_grupoProgramacoes");

            AdicionarGrupo(result, kernel.GrupoAjustes.Single(g => g.Nome == "Testes"), "ajuste_grupoTestes");

            return result;
        }

        /// <summary>
        /// Builds 21 reading groups in a fixed order, matched by exact upper-case name. As with the
        /// adjustment groups, each name must appear exactly once in the parser's GrupoLeituras, or
        /// Single throws.
        /// </summary>
        private static List<Grupo> CriarGrupoLeituras(KernelParser kernel)
        {
            var result = new List<Grupo>();

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "PRINCIPAL"), "leituras_grupoPrincipal");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "ROTACAO"), "leituras_grupoRotacao");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "TENSAO"), "leituras_grupoTensao");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "CORRENTE"), "leituras_grupoCorrente");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "VELOCIDADE"), "leituras_grupoVelocidade");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "TEMPERATURA"), "leituras_grupoTemperatura");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "PRESSAO"), "leituras_grupoPressao");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "NIVEL"), "leituras_grupoNivel");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "TORQUE"), "leituras_grupoTorque");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "CONSUMO"), "leituras_grupoConsumo");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "TOTAL"), "leituras_grupoTotal");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "POSICAO"), "leituras_grupoPosicao");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "TEMPO"), "leituras_grupoTempo");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "ESTADO"), "leituras_grupoEstado");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "INTERRUPTOR"), "leituras_grupoInterruptor");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "DIVERSOS"), "leituras_grupoDiversos");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "INDICADORES"), "leituras_grupoIndicadores");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "FLUXO"), "leituras_grupoFluxo");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "MASSA"), "leituras_grupoMassa");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "COMPONENTES"), "leituras_grupoComponentes");

            AdicionarGrupo(result, kernel.GrupoLeituras.Single(g => g.Nome == "RESISTENCIA"), "leituras_grupoResistencia");

            return result;
        }

        private static void AdicionarGrupo(List<Grupo> Dest, GrupoDebug grupo, string Key)
        {
            // Copies the group's ranges into an array and pairs them with the string key that
            // names the group.
            Dest.Add(new Grupo(grupo.Ranges.ToArray(), Key));
        }

        private static void ConfiguraSistemas(KernelParser kernel, string Prefixo)
        {
            if (Sistemas == null)
                Sistemas = new List<SistemaDebug>();

            // Systems are added sorted by name, with the prefix in front of each name. For
            // example, a system named "ABS" becomes "Enum: ABS", and its code is kept unchanged.
            Sistemas.AddRange(kernel.Sistemas.OrderBy(s => s.Nome).Select(s => new SistemaDebug(Prefixo + s.Nome, s.Codigo)));
        }

        /// <summary>
        /// Each adjustment description is keyed by prefix plus category plus id. With prefix
        /// "scanner_" and id 12, the key is "scanner_ajustes_descricao_12".
        /// </summary>
        private static void ConfiguraAjustes(KernelParser kernel, Dictionary<string, string> res, string prefixo)
        {
            foreach (var ajuste in kernel.Ajustes)
                res.Add(prefixo + "ajustes_descricao_" + ajuste.Key.ToString(), ajuste.Value);
        }

        private static void ConfiguraAtuadores(KernelParser kernel, Dictionary<string, string> res, string prefixo)
        {
            // Actuator descriptions use the category part "atuador_descricao_", so id 3 gives
            // "scanner_atuador_descricao_3".
            foreach (var ajuste in kernel.Atuadores)
                res.Add(prefixo + "atuador_descricao_" + ajuste.Key.ToString(), ajuste.Value);
        }

        private static void ConfiguraCodigoECU(KernelParser kernel, Dictionary<string, string> res, string prefixo)
        {
            // ECU code texts are keyed as "scanner_codigoECU_" plus the code id.
            foreach (var ajuste in kernel.CodigoECU)
                res.Add(prefixo + "codigoECU_" + ajuste.Key.ToString(), ajuste.Value);
        }

        private static void ConfiguraEstados(KernelParser kernel, Dictionary<string, string> res, string prefixo)
        {
            // State texts are keyed as "scanner_estados_" plus the state id.
            foreach (var ajuste in kernel.Estados)
                res.Add(prefixo + "estados_" + ajuste.Key.ToString(), ajuste.Value);
        }

        private static void ConfiguraLeituras(KernelParser kernel, Dictionary<string, string> res, string prefixo)
        {
            // Reading descriptions are keyed as "scanner_leituras_descricao_" plus the reading id.
            foreach (var ajuste in kernel.Leituras)
                res.Add(prefixo + "leituras_descricao_" + ajuste.Key.ToString(), ajuste.Value);
        }

        private static void ConfiguraTextos(KernelParser kernel, Dictionary<string, string> res, string prefixo)
        {
            foreach (var ajuste in kernel.Textos)
                res.Add(prefixo + "textos_" + ajuste.Key.ToString(), ajuste.Value.Replace(@"\r\n", "\r\n"));
        }

        private static void ConfiguraUnidades(KernelParser kernel, Dictionary<string, string> res, string prefixo)
        {
            // Unit texts are keyed as "scanner_unidades_" plus the unit id. This is the last
            // category added before the dictionary is passed to the strings service.
            foreach (var ajuste in kernel.Unidades)
                res.Add(prefixo + "unidades_" + ajuste.Key.ToString(), ajuste.Value);
        }
    }
}
