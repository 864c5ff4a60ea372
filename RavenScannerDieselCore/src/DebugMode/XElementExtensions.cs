using System.Xml.Linq;

namespace Raven.ScannerDiesel.Core.DebugMode
{
    public static class XElementExtensions
    {
        /// <summary>
        /// The attribute's value, or null when the element has no such attribute.
        /// </summary>
        public static string GetAttribute(this XElement Elemento, string Nome)
        {
            return Elemento.Attribute(Nome)?.Value;
        }
    }
}
