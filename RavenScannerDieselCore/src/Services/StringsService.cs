/*
 * Holds the app's interface texts as an identifier-to-text map and formats them on request. Reload
 * fills the map from a packed binary resource, or from a default XML resource when that is absent.
 * In debug mode it then layers every XML file under the Lang data folder on top. XML entries are
 * filtered to the android platform and this app. Lookups return the identifier itself when a text
 * is missing, and SetOverride lets debug runs replace entries at run time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using NLog;

namespace Raven.ScannerDiesel.Core.Services
{
    [ServiceMapping(typeof(IStringsService))]
    public class StringsService : IStringsService, IService
    {
        private static readonly Logger logger =
            LogManager.GetLogger(typeof(StringsService).FullName);

        /// <summary>
        /// These are the platform and app values that sist and app filters in the XML must match
        /// for a string to be kept.
        /// </summary>
        private const string Sistema = "android";
        private const string App = "scannerdiesel";

        private Dictionary<string, string> strings;
        /// <summary>
        /// Set only after a binary load, so after an XML fallback a later Reload rebuilds the map
        /// from scratch.
        /// </summary>
        private bool loaded;

        public StringsService()
        {
            Reload();
        }

        public void Reload()
        {
            if (loaded)
                return;

            logger.Debug("Carregando arquivo de textos");
            // A new map is built on each load, discarding earlier entries, including overrides.
            strings = new Dictionary<string, string>();

            var res = Aplicativo.Instance.GetService<ResourcesService>();
            using (var streamOBB = res.GetResourceStream(@"lang\ptbr"))
            {
                if (streamOBB == null)
                {
                    //se não achar, apenas carrega o padrão
                    logger.Debug("Arquivos obb ausentes, fallback para arquivo padrão");
                    using (var defStream = res.GetResourceStream(@"lang\default"))
                    using (var reader = new XmlTextReader(defStream))
                    {
                        LoadXml(reader);
                    }
                }
                else
                {
                    // The binary form is a run of length-prefixed key/value string pairs read
                    // until the stream ends. Add throws if a key repeats.
                    using (var br = new BinaryReader(streamOBB))
                    {
                        while (br.BaseStream.Position < br.BaseStream.Length)
                        {
                            strings.Add(br.ReadString(), br.ReadString());
                        }
                    }
                    loaded = true;
                }
            }

            logger.Debug("Finalizado carregamento dos textos");

            // Files are read in the order GetFiles returns them, and later files overwrite earlier
            // keys. A file that fails to parse is logged and skipped, and the keys it had already
            // set stay in place.
            if (Aplicativo.Instance.DebugMode)
            {
                var langFolder = Path.Combine(res.ResourceDataPath, "Lang");
                if (Directory.Exists(langFolder))
                {
                    var files = Directory.GetFiles(langFolder, "*.xml", SearchOption.AllDirectories);
                    foreach (var file in files)
                    {
                        try
                        {
                            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                            using (var reader = new XmlTextReader(stream))
                            {
                                LoadXml(reader);
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Warn(ex, "Erro ao carregar o arquivo '{0}'", file);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the XML forward-only. A condition element sets sist/app filters that apply to the
        /// string elements after it, until a condition end tag clears both. A string element is
        /// kept only if it has a name attribute and both those filters and its own sist/app
        /// attributes, when present, match this platform and app.
        /// </summary>
        private void LoadXml(XmlTextReader reader)
        {
            // DTDs are skipped and external references are not resolved.
            reader.DtdProcessing = DtdProcessing.Ignore;
            reader.XmlResolver = null;

            string sist = null, app = null;
            bool skipRead = false;
            // skipRead lets the loop process the node the reader already stands on, instead of
            // calling Read and passing over it.
            while (skipRead || reader.Read())
            {
                skipRead = false;
                switch (reader.NodeType)
                {
                    case XmlNodeType.EndElement:
                    {
                        if (reader.Name == "condition")
                        {
                            sist = app = null;
                        }
                        break;
                    }
                    case XmlNodeType.Element:
                    {
                        if (reader.Name == "condition")
                        {
                            sist = reader.GetAttribute("sist");
                            app = reader.GetAttribute("app");
                        }

                        if (reader.Name == "string" &&
                            (sist == null || sist == Sistema) &&
                            (app == null || app == App) &&
                            (!reader.MoveToAttribute("sist") || reader.Value == Sistema) &&
                            (!reader.MoveToAttribute("app") || reader.Value == App) && reader.MoveToAttribute("name"))
                        {
                            var name = reader.Value;

                            // The MoveToAttribute calls left the reader on an attribute, and
                            // reading the content needs it back on the element.
                            reader.MoveToElement();
                            var valor = UnescapeString(reader.ReadElementContentAsString());
                            // The reader is already on the next node.
                            skipRead = true;

                            // A later definition of a name replaces an earlier one, whether it
                            // comes from the same file or another.
                            strings[name] = valor;
                        }

                        break;
                    }
                }
            }
        }

        public string GetString(string Identificador)
        {
            return GetString(Identificador, out _);
        }

        /// <summary>
        /// Desconhecido reports whether the identifier was missing, since in that case the returned
        /// text is just the identifier.
        /// </summary>
        public string GetString(string Identificador, out bool Desconhecido)
        {
            if (!strings.TryGetValue(Identificador, out var valor))
            {
                Desconhecido = true;
                return Identificador;
            }
            Desconhecido = false;
            return valor;
        }

        /// <summary>
        /// Unknown identifiers come back unformatted. A known text with malformed placeholders
        /// makes string.Format throw FormatException.
        /// </summary>
        public string GetString(string Identificador, params object[] Argumentos)
        {
            if (!strings.TryGetValue(Identificador, out var valor))
                return Identificador;

            return string.Format(valor, Argumentos);
        }

        public void SetOverride(Dictionary<string, string> newStrings)
        {
            // Outside debug mode, overrides are ignored.
            if (!Aplicativo.Instance.DebugMode)
                return;

            foreach (var pair in newStrings)
            {
                strings[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Decodes backslash escapes: \\ becomes a backslash, \n becomes CRLF, \' becomes a quote
        /// and \%% becomes one percent sign, so "50\%% a\nb" becomes "50% a", CRLF, "b". Any other
        /// escape keeps the backslash, and a lone trailing backslash is dropped.
        /// </summary>
        private static string UnescapeString(string Texto)
        {
            if (Texto == null)
                return null;

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Texto.Length; i++)
            {
                var ch = Texto[i];
                if (ch == '\\')
                {
                    if (Texto.Length > i + 1)
                    {
                        var next = Texto[i + 1];
                        //Barra
                        if (next == '\\')
                            sb.Append('\\');
                        //New Line
                        else if (next == 'n')
                            sb.Append("\r\n");
                        //Aspas simples
                        else if (next == '\'')
                            sb.Append("'");
                        else if (next == '%')
                        {
                            // The \% form consumes three characters: this i++, the shared i++
                            // below and the loop step together move past all of them.
                            if (Texto.Length > i + 2)
                            {
                                next = Texto[i + 2];
                                //Porcento
                                if (next == '%')
                                    sb.Append("%");
                                i++;
                            }
                        }
                        else
                        {
                            //Nao escapar
                            sb.Append(ch);
                            // continue skips the shared i++, so the character after the backslash
                            // is handled on the next pass.
                            continue;
                        }

                        i++;
                    }
                }
                else
                    sb.Append(ch);
            }

            return sb.ToString();
        }
    }
}
