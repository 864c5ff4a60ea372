/*
 * Results for ping, scanner ID and version queries. PingResult uses -1 for Timeout, 0 for ErroBT
 * and 1 to 4 for the reported mode.
 */
namespace Raven.ScannerDiesel.Core.Services.Bluetooth
{
    public enum PingResult
    {
        Timeout = -1,
        ErroBT = 0,
        Normal = 1,
        Bootloader = 2,
        Sistema = 3,
        Osciloscopio = 4
    }

    public enum ScannerIDResult
    {
        ErroBT = 0,
        Ok = 1
    }   

    public enum VersaoScannerResult
    {
        ErroBT = 0,
        Ok = 1
    }


}
