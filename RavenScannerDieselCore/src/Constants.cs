/*
 * Holds one shared integer constant, IdentificadorLeituraRotacao, whose value is zero.
 */
namespace Raven.ScannerDiesel.Core
{
    public static class Constants
    {
        public const int IdentificadorLeituraRotacao = 0;
    }
}
