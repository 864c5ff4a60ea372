/*
 * Obtains a Stellantis OAuth token and brokers level-3 diagnostic authorization through the
 * diagnostic backend. Login first tries the refresh token stored in settings. Failing that, it
 * shows LoginUrl on the UI thread through LoginStellantisPresenter, exchanges the returned
 * authorization code via the backend, and stores the new refresh token. The token JObject is then
 * handed to GetLevel3Cert and TrackResponse. Those calls read from it the field named by the
 * current environment's UserToken. AmbienteDeTestes picks the test or production ApiData, which
 * drives LoginUrl, that token field and the flag sent to the backend, so set it before Login.
 */
using NLog;
using Newtonsoft.Json.Linq;
using Raven.ScannerDiesel.Core.Presenter.Stellantis;
using System.Net;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Services
{
	[ServiceMapping(typeof(ApiStellantis))]
	public class ApiStellantis : IService
	{
		/// <summary>
		/// Pairs the HTTP status with the body's "result" string; a Code of 0 with a null Response
		/// means the request threw.
		/// </summary>
		public class ApiResponse
		{
			public HttpStatusCode Code { get; private set; }

			public string Response { get; private set; }

			public ApiResponse(HttpStatusCode code, string response)
			{
				Code = code;
				Response = response;
			}
		}

		private class ApiData
		{
			public string ClientID { get; private set; }

			public string Identifier { get; private set; }

			public string RedirectUri { get; private set; }

			public string ApiUrl { get; private set; }

			public string UserToken { get; private set; }

			public ApiData(string clientID, string identifier, string redirectUri, string apiUrl, string userToken)
			{
				ClientID = clientID;
				Identifier = identifier;
				RedirectUri = redirectUri;
				ApiUrl = apiUrl;
				UserToken = userToken;
			}
		}

		private static readonly NLog.Logger logger = LogManager.GetLogger(typeof(ApiStellantis).FullName);

		private string apiUri => app.GetService<SettingsService>().UrlApiDiagnostico;

		private Aplicativo app;

		/// <summary>
		/// The test environment reads the user token from the "id_token" field, while production
		/// below reads "access_token".
		/// </summary>
		private ApiData testEnv = new ApiData("YOUR_TEST_CLIENT_ID", "YOUR_TEST_RESOURCE_IDENTIFIER", "fca-app://test.ext.authdiag.fcagcv.com", "sts-dev.fiat.com", "id_token");

		private ApiData prodEnv = new ApiData("YOUR_PROD_CLIENT_ID", "YOUR_PROD_RESOURCE_IDENTIFIER", "fca-app://ext.authdiag.fcagcv.com", "sts.fiatgroup.com", "access_token");

		private ApiData currentEnv;

		private bool _ambienteDeTestes;

		/// <summary>
		/// Built from currentEnv on each access; the values are concatenated into the query as they
		/// stand.
		/// </summary>
		public string LoginUrl => "https://" + currentEnv.ApiUrl + "/adfs/oauth2/authorize?response_type=code&resource=" + currentEnv.Identifier + "&client_id=" + currentEnv.ClientID + "&redirect_uri=" + currentEnv.RedirectUri;

		public bool AmbienteDeTestes
		{
			get
			{
				return _ambienteDeTestes;
			}
			set
			{
				_ambienteDeTestes = value;
				// Switching environments also changes which token field later calls read, so a
				// token obtained under the other environment may not have the expected field.
				currentEnv = (value ? testEnv : prodEnv);
			}
		}

		public string LastError { get; private set; }

		public ApiStellantis(Aplicativo Aplicativo)
		{
			app = Aplicativo;
			// Production is the default until AmbienteDeTestes is set.
			currentEnv = prodEnv;
		}

		public async Task<JObject> Login()
		{
			LastError = null;
			SettingsService settings = app.GetService<SettingsService>();
			// Any failure of the refresh path, thrown or null, is swallowed so that the
			// interactive login runs instead.
			if (settings.Stellantis_RefreshToken != null)
			{
				try
				{
					JObject token = await RefreshToken(settings.Stellantis_RefreshToken);
					if (token != null)
					{
						return token;
					}
				}
				catch
				{
				}
			}
			// Reset again so an error left by a failed refresh does not leak into the interactive
			// attempt.
			LastError = null;
			string authorizationCode = null;
			// The delegate invokes complete only after ShowLogin has produced the code, so
			// authorizationCode is assigned before it is checked below.
			await Aplicativo.Instance.RunOnUIThreadAsync(async delegate(System.Action complete)
			{
				authorizationCode = await Aplicativo.Instance.GetPresenter<LoginStellantisPresenter>().ShowLogin(LoginUrl);
				complete();
			});
			// A null code from the login page ends the flow with null and leaves the stored
			// refresh token untouched.
			if (authorizationCode != null)
			{
				JObject token2 = await GetToken(authorizationCode);
				if (token2 != null)
				{
					settings.Stellantis_RefreshToken = token2.Value<string>("refresh_token");
				}
				return token2;
			}
			return null;
		}

		private async Task<JObject> RefreshToken(string RefreshToken)
		{
			LastError = null;
			try
			{
				using (WebClientEx client = new WebClientEx())
				{
					HttpResponse response = await client.PostAsJsonAsync(apiUri + "stellantis/refresh", new
					{
						serialScanner = Aplicativo.Instance.GetService<SettingsService>().SerialScanner,
						ambienteDeTestes = AmbienteDeTestes,
						refreshToken = RefreshToken
					});
					if (response.StatusCode == 200)
					{
						// The backend's "token" field holds the OAuth token as a JSON string,
						// hence the second parse.
						return JObject.Parse(JObject.Parse(response.Content).Value<string>("token"));
					}
					// The raw body of any non-200 reply becomes LastError and the method returns
					// null.
					LastError = response.Content;
				}
			}
			catch (System.Exception ex)
			{
				logger.Error(ex, "Erro ao atualizar o token");
			}
			return null;
		}

		private async Task<JObject> GetToken(string code)
		{
			LastError = null;
			try
			{
				using (WebClientEx client = new WebClientEx())
				{
					HttpResponse response = await client.PostAsJsonAsync(apiUri + "stellantis/token", new
					{
						serialScanner = Aplicativo.Instance.GetService<SettingsService>().SerialScanner,
						ambienteDeTestes = AmbienteDeTestes,
						code = code
					});
					if (response.StatusCode == 200)
					{
						JObject respObj = JObject.Parse(response.Content);
						return JObject.Parse(respObj.Value<string>("token"));
					}
					LastError = response.Content;
				}
			}
			catch (System.Exception ex)
			{
				logger.Error(ex, "Erro ao atualizar o token");
			}
			return null;
		}

		/// <summary>
		/// token must be non-null; only its field named by currentEnv.UserToken is sent.
		/// </summary>
		public async Task<ApiResponse> GetLevel3Cert(string UserId, JObject token, string VIN, string SgwSN, string EcuCANID, string EcuCertStoreUUID, string EcuSN, string EcuPolicyType)
		{
			LastError = null;
			try
			{
				using (WebClientEx client = new WebClientEx())
				{
					HttpResponse response = await client.PostAsJsonAsync(apiUri + "stellantis/GetLevel3AuthDiagCert", new
					{
						serialScanner = Aplicativo.Instance.GetService<SettingsService>().SerialScanner,
						ambienteDeTestes = AmbienteDeTestes,
						VIN = VIN,
						SgwSN = SgwSN,
						ecuCANID = EcuCANID,
						ecuCertStoreUUID = EcuCertStoreUUID,
						ecuSN = EcuSN,
						ecuPolicyType = EcuPolicyType,
						UserId = UserId,
						token = token.Value<string>(currentEnv.UserToken)
					});
					// The body is parsed before the status is checked, so a non-JSON error body
					// throws and yields the status-0 response from the catch.
					JObject respObj = JObject.Parse(response.Content);
					if (response.StatusCode != 200)
					{
						LastError = response.Content;
					}
					return new ApiResponse((HttpStatusCode)response.StatusCode, respObj.Value<string>("result"));
				}
			}
			catch (System.Exception ex)
			{
				logger.Error(ex, "Erro ao executar GetLEvel3Cert");
				return new ApiResponse((HttpStatusCode)0, null);
			}
		}

		/// <summary>
		/// Unlike GetLevel3Cert, this call sends no user token, only the session and ECU challenge.
		/// </summary>
		public async Task<ApiResponse> GetLevel3SignedChallenge(string SessionId, string EcuChallenge)
		{
			LastError = null;
			try
			{
				using (WebClientEx client = new WebClientEx())
				{
					HttpResponse response = await client.PostAsJsonAsync(apiUri + "stellantis/GetLevel3SignedChallenge", new
					{
						serialScanner = Aplicativo.Instance.GetService<SettingsService>().SerialScanner,
						ambienteDeTestes = AmbienteDeTestes,
						sessionID = SessionId,
						ecuChallenge = EcuChallenge
					});
					JObject respObj = JObject.Parse(response.Content);
					if (response.StatusCode != 200)
					{
						LastError = response.Content;
					}
					return new ApiResponse((HttpStatusCode)response.StatusCode, respObj.Value<string>("result"));
				}
			}
			catch (System.Exception ex)
			{
				logger.Error(ex, "Erro ao executar GetLevel3SignedChallenge");
				return new ApiResponse((HttpStatusCode)0, null);
			}
		}

		/// <summary>
		/// The backend reply is ignored; failures are only logged and never reported to the caller.
		/// </summary>
		public async Task TrackResponse(string SessionId, JObject token, bool EcuResult, string EcuResponse)
		{
			LastError = null;
			try
			{
				using (WebClientEx client = new WebClientEx())
				{
					await client.PostAsJsonAsync(apiUri + "stellantis/TrackResponse", new
					{
						serialScanner = Aplicativo.Instance.GetService<SettingsService>().SerialScanner,
						ambienteDeTestes = AmbienteDeTestes,
						sessionID = SessionId,
						token = token.Value<string>(currentEnv.UserToken),
						result = EcuResult,
						EcuResponse = EcuResponse
					});
				}
			}
			catch (System.Exception ex)
			{
				logger.Error(ex, "Erro ao executar GetLevel3SignedChallenge");
			}
		}
	}
}
