/*
 * Read-only access to a scanner's integer serial number and its address text.
 */
namespace Raven.ScannerDiesel.Core.Services
{
    public interface IScanner
    {
        int Serial { get; }

        string Address { get; }
    }
}
