using System.Linq;

namespace Raven.ScannerDiesel.Core
{
    public static class StringExtensions
    {
        /// <summary>
        /// True for a non-empty text of decimal digits only, e.g. a numeric fault code.
        /// </summary>
        public static bool IsNumeric(this string Texto)
        {
            return !string.IsNullOrEmpty(Texto) && Texto.All(char.IsDigit);
        }
    }
}
