/*
 * Converts settings values to and from JSON text through Json.NET with its default settings.
 */
using Newtonsoft.Json;

namespace Raven.ScannerDiesel.Core.Utils
{
    /// <summary>
    /// Settings values kept as JSON text.
    /// </summary>
    public static class SerializacaoExtensions
    {
        public static string Serialize(this object Valor)
        {
            return JsonConvert.SerializeObject(Valor);
        }

        /// <summary>
        /// Reads text written by Serialize back as T.
        /// </summary>
        public static T Deserialize<T>(this string Texto)
        {
            return JsonConvert.DeserializeObject<T>(Texto);
        }
    }
}
