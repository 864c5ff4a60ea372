/*
 * Declares an asynchronous login and challenge exchange that reports FirewallResult, calls that
 * send certificate or challenge data by start index and length, a call that records the ECU's
 * result and response, a LastError text and a test-environment switch.
 */
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Services.Bluetooth
{
    public interface IFirewall
    {
        bool UsarAmbienteTestes { get; set; }

        string LastError { get; }

        Task<FirewallResult> Login(string ecuPKIUUID, string ecuSN, string vin, string ecuCANID, string sgwSN, string ecuPolityType);

        Task<FirewallResult> ProcessaChallenge(string Challenge);

        Task EnviarDadosCert(int inicio, int len);

        Task EnviarDadosChallenge(int inicio, int len);

        Task TrackResponse(bool EcuResult, string EcuResponse);
    }
}
