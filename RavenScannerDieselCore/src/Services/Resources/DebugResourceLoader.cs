/*
 * Resolves named resources from a debug folder on external storage, then from a "ScannerDiesel"
 * subfolder, and finally through the base class's OBB helpers. Stream, size and extraction all use
 * this same three-step lookup. The name "lang\ptbr" is handled separately: every XML file under
 * the base path is parsed and filtered, and the result is returned as an in-memory stream of
 * length-prefixed name/text string pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Raven.ScannerDiesel.Core.Services.Resources
{
    public class DebugResourceLoader : ResourceLoaderBase, IResourceLoader
    {
        private static readonly string BasePath = "/sdcard/Android/data/raven.scannerdiesel/debugresources";

        private const string TipoScanner = "ScannerDiesel";
        private static readonly string obbPath = ((Android.Content.Context)((Scanner3.Droid.AplicativoAndroid)(Aplicativo.Instance)).MainActivity).ObbDir.AbsolutePath;
        public override string ResourceDataPath => obbPath;

        public System.IO.Stream GetResourceStream(string ResourceName)
		{
			if (ResourceName == @"lang\ptbr")
			{
				MemoryStream ms = new MemoryStream();
				// leaveOpen is true, so closing the writer leaves the MemoryStream usable; the
				// stream is then rewound to position 0 for the caller.
				using (BinaryWriter bw = new BinaryWriter(ms, Encoding.UTF8, true))
				{
					foreach (string LangFileName in GetLangResourceNames())
					{
						// Each relative name re-enters this method, so it goes through the normal
						// folder and OBB lookup.
						LoadLangXml(GetResourceStream(LangFileName), bw);
					}
					bw.Flush();
					bw.Close();
				}
				ms.Seek(0, SeekOrigin.Begin);
				return ms;
			}

			ResourceName = ResourceName.Replace("\\", "/");
			string ResourcePath = Path.Combine(BasePath, ResourceName);
            if (!File.Exists(ResourcePath))
            {
                // The fallback inserts the scanner type before the file name, so "lang/a.xml"
                // becomes BasePath/lang/ScannerDiesel/a.xml.
                ResourcePath = Path.Combine(Path.GetDirectoryName(ResourcePath), TipoScanner, Path.GetFileName(ResourcePath));
                if (!File.Exists(ResourcePath))
                {
                    return GetStreamFromObb(ResourceName);
                }
            }
            return new FileStream(ResourcePath, FileMode.Open, FileAccess.Read);
		}

		public long GetResourceSize(string ResourceName)
		{
			ResourceName = ResourceName.Replace("\\", "/");
            string ResourcePath = Path.Combine(BasePath, ResourceName);
            if (!File.Exists(ResourcePath))
            {
                ResourcePath = Path.Combine(Path.GetDirectoryName(ResourcePath), TipoScanner, Path.GetFileName(ResourcePath));
                if (!File.Exists(ResourcePath))
                {
                    return GetFileSizeFromObb(ResourceName);
                }
            }
            FileInfo fi = new FileInfo(ResourcePath);
			return fi.Length;
		}

		public List<string> GetLangResourceNames()
		{
			string baseLangPath = Path.Combine(BasePath);
            // Removing the base path and its separator yields relative names such as "lang/a.xml",
            // which GetResourceStream resolves back to files.
            return Directory.EnumerateFiles(baseLangPath, "*.xml", SearchOption.AllDirectories)
                .Select(s => s.Substring(baseLangPath.Length + 1)).ToList();
		}

		public bool ExtractResource(string ResourceName, string DestFilename)
		{
			ResourceName = ResourceName.Replace("\\", "/");
			string ResourcePath = Path.Combine(BasePath, ResourceName);
            if (!File.Exists(ResourcePath))
            {
                ResourcePath = Path.Combine(Path.GetDirectoryName(ResourcePath), TipoScanner, Path.GetFileName(ResourcePath));
                if (!File.Exists(ResourcePath))
                {
                    return ExtractFileFromObb(ResourceName, DestFilename);
                }
            }
			File.Copy(ResourcePath, DestFilename, true);
			return true;
		}

		private void LoadLangXml(Stream LangStream, BinaryWriter bw)
		{
			// The app value is compared with the "app" attributes on condition and string
			// elements.
			string app = Aplicativo.Instance.GetService<SettingsService>().App == TipoApp.Scanner3 ? "scanner3" : "scannerdiesel";
			string sist = "android";
			string condSist = null;
			string condApp = null;
			using (var xmlReader = new XmlTextReader(LangStream))
			{
				xmlReader.XmlResolver = null;
				bool skipRead = false;
				// ReadElementContentAsString already advances the reader past the element, so
				// calling Read again would skip a node; skipRead prevents that.
				while (skipRead || xmlReader.Read())
				{
					skipRead = false;
					if (xmlReader.NodeType == XmlNodeType.Element)
					{
						// A condition's sist/app filters apply to every string element until the
						// next condition end tag, which clears both filters.
						if (xmlReader.Name == "condition")
						{
							condSist = xmlReader.GetAttribute("sist");
							condApp = xmlReader.GetAttribute("app");
						}
						if (xmlReader.Name == "string")
						{
							if (condSist == null || condSist == sist)
							{
								if (condApp == null || condApp == app)
								{
									// A string element's own sist or app attribute, when present,
									// must also match.
									if (!xmlReader.MoveToAttribute("sist") || xmlReader.Value == sist)
									{
										if (!xmlReader.MoveToAttribute("app") || xmlReader.Value == app)
										{
											if (xmlReader.MoveToAttribute("name"))
											{
												var id = xmlReader.Value;
												xmlReader.MoveToElement();
												var text = UnescapeString(xmlReader.ReadElementContentAsString());
												// The reader is already on the next node.
												skipRead = true;
												bw.Write(id);
												bw.Write(text);
											}
										}
									}
								}
							}
						}
					}
					else if (xmlReader.NodeType == XmlNodeType.EndElement)
					{
						if (xmlReader.Name == "condition")
						{
							condSist = null;
							condApp = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Escape sequences are translated: \\ becomes \, \n becomes CRLF, \' becomes ', and \%%
		/// becomes %. With any other following character, the backslash is kept; for example "\t"
		/// stays "\t". A lone trailing backslash is dropped.
		/// </summary>
		private static string UnescapeString(string Texto)
		{
			if (Texto == null)
				return null;

			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < Texto.Length; i++)
			{
				char ch = Texto[i];
				if (ch == '\\')
				{
					if (Texto.Length > i + 1)
					{
						var nextCh = Texto[i + 1];
						if (nextCh == '\\')
						{
							sb.Append('\\');
							i++;
						}
						else if (nextCh == 'n')
						{
							sb.Append("\r\n");
							i++;
						}
						else if (nextCh == '\'')
						{
							sb.Append("'");
							i++;
						}
						else if (nextCh == '%')
						{
							// "\%x" consumes all three characters and appends nothing, and a
							// trailing "\%" is dropped as well.
							if (Texto.Length > i + 2)
							{
								nextCh = Texto[i + 2];
								if (nextCh == '%')
								{
									sb.Append("%");
								}
								i++;
							}
							i++;
						}
						else
							sb.Append(ch);
					}
				}
				else
				{
					sb.Append(ch);
				}
			}

			return sb.ToString();
		}
	}
}
