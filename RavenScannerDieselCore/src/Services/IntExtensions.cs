namespace Raven.ScannerDiesel.Core
{
    public static class IntExtensions
    {
        /// <summary>
        /// Upper-case hex in a field of maxCaracteres digits: zero-padded, and a longer value
        /// (e.g. a negative number) keeps its low digits, so -5 with 4 gives "FFFB".
        /// </summary>
        public static string ToHexString(this int Valor, int maxCaracteres)
        {
            var hex = Valor.ToString("X" + maxCaracteres);
            return hex.Length > maxCaracteres ? hex.Substring(hex.Length - maxCaracteres) : hex;
        }
    }
}
