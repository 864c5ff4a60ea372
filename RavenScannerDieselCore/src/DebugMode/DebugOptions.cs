/*
 * Reads debug settings from the application's debug XML document, and only while
 * Aplicativo.Instance.DebugMode is set; otherwise every accessor yields null or false. Boolean
 * flags and ProxyAddress come from attributes of the debug/options element. The FCA byte arrays
 * come from the text of elements at fixed XPath paths, with whitespace stripped and the text
 * parsed as hex. Nothing is cached, so every property access queries the document again.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Raven.ScannerDiesel.Core.DebugMode
{
    public static class DebugOptions
    {
        public static bool SimularBluetooth => CheckOption("simularBluetooth");
        public static bool SimularConexaoGateway => CheckOption("simularSGW");
        public static bool AbrirConectar => CheckOption("abrirConectar");        
        public static bool SimularFCA => CheckOption("simularFCA");
        public static bool CarregarFirmware => CheckOption("carregarFirmware");

        public static byte[] CertificadoFCA => GetBytes(GetKeyValue("debug/fca/cert"));
        public static byte[] ChallengeFCA => GetBytes(GetKeyValue("debug/fca/challenge"));

        public static string ProxyAddress => GetOption("proxyAddress");

        public static string GetOption(string option)
        {
            if (Aplicativo.Instance.DebugMode)
            {
                XDocument configuracaoDebug = Aplicativo.Instance.DebugKeyDoc;
                XElement configuracaoDebugRoot = configuracaoDebug.XPathSelectElement(@"debug/options");
                if (configuracaoDebugRoot != null)
                    return configuracaoDebugRoot.GetAttribute(option);               
            }

            return null;
        }

        public static bool CheckOption(string option)
        {
            // The comparison is exact and case-sensitive, so "True", "1" or a missing attribute
            // all give false.
            return GetOption(option) == "true";
        }

        public static string GetKeyValue(string key)
        {
            if (Aplicativo.Instance.DebugMode)
            {
                XDocument configuracaoDebug = Aplicativo.Instance.DebugKeyDoc;
                XElement configuracaoDebugRoot = configuracaoDebug.XPathSelectElement(key);
                if (configuracaoDebugRoot != null)
                    return configuracaoDebugRoot.Value?.Replace(" ", "")?.Replace("\r", "")?.Replace("\n", "")?.Replace("\t", "");
            }

            return null;
        }

        private static byte[] GetBytes(string hex) 
        {
            // Blank or odd-length text returns null instead of throwing, because an odd length
            // would leave a half byte.
            if (string.IsNullOrWhiteSpace(hex) || ((hex.Length % 2) != 0))
                return null;

            // Takes each even index as the start of a two-character pair, so "0AFF" gives { 0x0A,
            // 0xFF }; any non-hex pair makes Convert.ToByte throw a FormatException.
            return Enumerable.Range(0, hex.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(hex.Substring(x, 2), 16)).ToArray();
        }
    }
}
