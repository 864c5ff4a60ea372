/*
 * Loads, per diagnostic system, the code-to-text tables for failures and symptoms from binary
 * resource files and answers lookups by code. CarregarFalhas must run before the indexer returns
 * anything. It reads each file linked to the system and fills three local dictionaries, then
 * publishes them as read-only views. A repeat call for the same system Oid keeps the current
 * tables.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using DevExpress.Xpo;
using NLog;
using Raven.ScannerDiesel.Dados;

namespace Raven.ScannerDiesel.Core.Services
{
    [ServiceMapping(typeof(FalhasService))]
    public class FalhasService : IService
    {
        private static readonly Logger logger =
            LogManager.GetLogger(typeof(FalhasService).FullName);

        private readonly Aplicativo app;

        /// <summary>
        /// Starts at -1 so that the first load for a system whose Oid is not -1 is not skipped.
        /// </summary>
        private int OidSistemaAtual { get; set; } = -1;

        public ReadOnlyDictionary<string, string> Falhas { get; private set; }

        /// <summary>
        /// Holds the same failure texts as Falhas, keyed by the integer value of each numeric code.
        /// </summary>
        public ReadOnlyDictionary<int, string> FalhasNum { get; private set; }

        public ReadOnlyDictionary<string, string> Sintomas { get; private set; }

        public FalhasService(Aplicativo app)
        {
            this.app = app;
        }

        /// <summary>
        /// Looks up the exact string key first, then falls back to the numeric table, so "0042"
        /// finds an entry stored as "42" when IsNumeric accepts it. Returns null before any load
        /// and for unknown codes.
        /// </summary>
        public string this[string Codigo]
        {
            get
            {
                if (Falhas == null || FalhasNum == null)
                    return null;

                if (Falhas.TryGetValue(Codigo, out string falha))
                    return falha;

                if (Codigo.IsNumeric() && FalhasNum.TryGetValue(int.Parse(Codigo), out falha))
                    return falha;

                return null;
            }
        }

        public void CarregarFalhas(Sistema sistema)
        {
            if (sistema.Oid == OidSistemaAtual)
                return;

            OidSistemaAtual = sistema.Oid;

            var res = app.GetService<ResourcesService>();

            Dictionary<string, string> falhas = new Dictionary<string, string>();
            Dictionary<int, string> falhasNum = new Dictionary<int, string>();
            Dictionary<string, string> sintomas = new Dictionary<string, string>();

            using (var uow = new UnitOfWork())
            {
                // Files are visited from highest Posicao to lowest and later writes replace
                // earlier ones, so for a code present in several files the file with the lowest
                // Posicao wins.
                foreach (var arqFalha in sistema.ArquivosSistemas.OrderByDescending(arq => arq.Posicao).Select(arq => arq.ArquivosDeFalhas))
                {
                    var eSintoma = arqFalha.Sintomas;

                    using (var reader = res.GetResourceStream("Defeitos\\" + arqFalha.Nome))
                    {
                        // A file absent from the resources is skipped, and the remaining files
                        // still load.
                        if (reader == null)
                            continue;

                        using (var br = new BinaryReader(reader, System.Text.Encoding.UTF8))
                        {
                            // The layout is one version byte, a 32-bit item count, then that many
                            // pairs of length-prefixed UTF-8 strings, code first.
                            var version = br.ReadByte(); //versao
                            var nitens = br.ReadInt32();

                            for (int i = 0; i < nitens; i++)
                            {
                                var codigo = br.ReadString();
                                var falha = br.ReadString();

                                if (eSintoma)
                                {
                                    sintomas[codigo] = falha;
                                }
                                else
                                {
                                    falhas[codigo] = falha;
                                    // A numeric code also gets an int key, so lookups by the
                                    // indexer ignore leading zeros.
                                    if (codigo.IsNumeric())
                                        falhasNum[int.Parse(codigo)] = falha;
                                }
                            }
                        }
                    }
                }
            }

            // The published tables are replaced only after all files have been read.
            this.Falhas = new ReadOnlyDictionary<string, string>(falhas);
            this.FalhasNum = new ReadOnlyDictionary<int, string>(falhasNum);
            this.Sintomas = new ReadOnlyDictionary<string, string>(sintomas);
        }
    }
}
