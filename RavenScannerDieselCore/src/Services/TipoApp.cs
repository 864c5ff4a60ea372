/*
 * App variants: ScannerDiesel is 0, Scanner3 is 1 and Otto is 2.
 */
namespace Raven.ScannerDiesel.Core.Services
{
    public enum TipoApp
    {
        ScannerDiesel = 0,
        Scanner3 = 1,
        Otto = 2
    }
}
