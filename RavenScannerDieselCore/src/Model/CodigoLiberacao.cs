using System;
using System.Linq;
using Newtonsoft.Json;

namespace Raven.ScannerDiesel.Core.Model
{
    /// <summary>
    /// Representa um código de liberação da ferramenta.
    /// </summary>
    public class CodigoLiberacao
    {
        /// <summary>
        /// Obtém o valor do código de liberação como array de bytes.
        /// </summary>
        public byte[] Codigo { get; set; }

        /// <summary>
        /// Obtém a validade do código.
        /// </summary>
        public DateTime Validade { get; set; }

        /// <summary>
        /// Obtém o código gerado em formato hexadecimal.
        /// </summary>
        [JsonIgnore]
        public string CodigoFormatado
        {
            // Writes each byte as two uppercase hex digits. For example, {0x0A, 0xFF} becomes
            // "0AFF". An empty array gives an empty string, and a null Codigo throws.
            get { return Codigo.Aggregate("", (c, n) => c + n.ToString("X2")); }
        }

        /// <summary>
        /// Obtém o número de dias que serão adicionados á validade do código de liberação.
        /// </summary>
        public int DiasExtras { get; set; }

        /// <summary>
        /// Obtém ou define o sistema ao qual esse código pertence.
        /// </summary>
        public SistemaLiberacao Sistema { get; set; }
    }
}
