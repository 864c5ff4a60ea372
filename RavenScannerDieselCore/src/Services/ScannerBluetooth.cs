/*
 * Results for listing and pairing scanners. Ok is 0 in both, but BluetoothDesativado is 1 in one
 * enum and 2 in the other.
 */
namespace Raven.ScannerDiesel.Core.Services
{
    public enum ListarScannersResult
    {
        Ok = 0,
        BluetoothDesativado = 1,
        LocalizacaoDesativada = 2,
        Erro = 3
    }

    public enum ParearScannerResult
    {
        Ok = 0,
        FalhaAoParear = 1,
        BluetoothDesativado = 2
    }

}
