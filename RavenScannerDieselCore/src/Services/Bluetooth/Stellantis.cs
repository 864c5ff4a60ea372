/*
 * Gets a certificate and a signed challenge response from the ApiStellantis service and sends them
 * to the Bluetooth device as hex-text commands. Login must run first: it stores the session id,
 * token and certificate bytes and announces the certificate length. EnviarDadosCert then sends
 * slices of that certificate. ProcessaChallenge reuses the session id and stores the bytes that
 * EnviarDadosChallenge slices. TrackResponse reports the ECU outcome with the stored session and
 * token.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Services.Bluetooth
{
    class Stellantis : IFirewall
    {
        BluetoothService bt;
        string sessionId;
        JObject token;
        /// <summary>
        /// Both stay null until Login or ProcessaChallenge succeeds, so the matching send method
        /// needs that call to have succeeded first.
        /// </summary>
        byte[] certResponse, challengeResponse;

        public bool UsarAmbienteTestes
        {
            get { return Aplicativo.Instance.GetService<ApiStellantis>().AmbienteDeTestes; }
            set { Aplicativo.Instance.GetService<ApiStellantis>().AmbienteDeTestes = value; }
        }

        public string LastError => Aplicativo.Instance.GetService<ApiStellantis>().LastError;

        public Stellantis(BluetoothService bt)
        {
            this.bt = bt;
        }

        public Task EnviarDadosCert(int inicio, int len)
        {
            bt.EnviarComando(ComandosBluetooth.Ajuste, "[SGW]LR_" + MontarResposta(certResponse, inicio, len));
            return Task.CompletedTask;
        }

        public Task EnviarDadosChallenge(int inicio, int len)
        {
            bt.EnviarComando(ComandosBluetooth.Ajuste, "[SGW]CR_" + MontarResposta(challengeResponse, inicio, len));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Clamps the slice to the array end. For example, with 10 bytes, inicio 8 and len 4, len
        /// becomes 2. The announced length and the bytes (two uppercase hex digits each) are joined
        /// by an underscore.
        /// </summary>
        string MontarResposta(byte[] dados, int inicio, int len)
        {
            if (inicio + len > dados.Length)
            {
                // Math.Max keeps len at 0 when inicio is past the end, so the result is an empty
                // slice.
                len = Math.Max(dados.Length - inicio, 0);
            }

            var builder = dados
                .Skip(inicio)
                .Take(len)
                .Aggregate(new StringBuilder(), (sb, n) => sb.Append(n.ToString("X2")));

            return $"{len.ToHexString(8)}_{builder}";
        }

        public async Task<FirewallResult> Login(string ecuPKIUUID, string ecuSN, string vin, string ecuCANID, string sgwSN, string ecuPolicyType)
        {
            var api = Aplicativo.Instance.GetService<ApiStellantis>();

            var token = await api.Login();

            if (token == null)
            {
                return FirewallResult.ErroLogin;
            }

            // The "sub" claim of the access token's payload is passed on to the certificate
            // request.
            var decodedToken = DecodeToken((string)token["access_token"]);

            var response = await api.GetLevel3Cert((string)decodedToken["sub"], token, vin, sgwSN, ecuCANID, ecuPKIUUID, ecuSN, ecuPolicyType);

            // On any non-200 code, no session state is changed and the caller gets Cancelar.
            if ((int)response.Code == 200)
            {
                var resp = JObject.Parse(response.Response);

                sessionId = (string)resp["sessionID"];
                // The token is kept only on success, because TrackResponse sends it back later.
                this.token = token;

                certResponse = Convert.FromBase64String((string)resp["certificate"]);

                bt.EnviarComando(ComandosBluetooth.Ajuste, "[SGW]L_OK_" + certResponse.Length.ToHexString(8));

                return FirewallResult.Ok;
            }

            return FirewallResult.Cancelar;
        }

        public async Task<FirewallResult> ProcessaChallenge(string Challenge)
        {
            var api = Aplicativo.Instance.GetService<ApiStellantis>();

            var response = await api.GetLevel3SignedChallenge(
                sessionId,
                Challenge);

            if ((int)response.Code == 200)
            {
                var resp = JObject.Parse(response.Response);

                challengeResponse = Convert.FromBase64String((string)resp["ecuChallengeResponse"]);

                bt.EnviarComando(ComandosBluetooth.Ajuste, "[SGW]C_OK_" + challengeResponse.Length.ToHexString(8));

                return FirewallResult.Ok;
            }

            return FirewallResult.Cancelar;
        }

        static JObject DecodeToken(string accessToken)
        {
            // The payload is the second dot-separated segment, in base64url form.
            var base64Payload = accessToken.Split('.')[1];
            var base64 = base64Payload.Replace('-', '+').Replace('_', '/');

            // Restores the padding that base64url drops. For example, a 22-character payload gets
            // "==". A remainder of 0 needs no padding.
            switch (base64.Length % 4)
            {
                case 2: base64 += "=="; break;
                case 3: base64 += "="; break;
            }

            var bytes = Convert.FromBase64String(base64);

            var text = Encoding.UTF8.GetString(bytes);

            return JObject.Parse(text);
        }

        public async Task TrackResponse(bool EcuResult, string EcuResponse)
        {
            var api = Aplicativo.Instance.GetService<ApiStellantis>();

            await api.TrackResponse( 
                sessionId,
                token,
                EcuResult,
                EcuResponse);

            // T_OK is sent once the tracking call finishes, and that call's result is not checked.
            bt.EnviarComando(ComandosBluetooth.Ajuste, "[SGW]T_OK");
        }
    }
}
