/*
 * Wraps four POST calls to the diagnostic backend's autoauth endpoints. Each call sends the
 * scanner serial and the Staging flag along with its own fields. On HTTP 200 it fills the caller's
 * Result<T> holders and returns Sucesso. On HTTP 450 it keeps the raw error JSON in
 * LastAutoAuthErrorResponse and returns its errorCode cast to the call's enum. Any other status,
 * or any exception, gives ErroRequisicao. The IdToken that Login fills is what the other three
 * calls take, and the sessionID from ADInitiate feeds ADRequest.
 */
using NLog;
using Newtonsoft.Json.Linq;
using Raven.ScannerDiesel.Core.Presenter.Stellantis;
using System;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Services
{
	[ServiceMapping(typeof(ApiAutoAuth))]
	public class ApiAutoAuth : IService
	{
		private static readonly NLog.Logger logger = LogManager.GetLogger(typeof(ApiAutoAuth).FullName);
		/// <summary>
		/// Read from settings on every access, so a changed URL takes effect on the next call;
		/// endpoint names are appended directly, so the stored URL must already end with its
		/// separator.
		/// </summary>
		private string apiUri => app.GetService<SettingsService>().UrlApiDiagnostico;
		private Aplicativo app;

		/// <summary>
		/// Sent as "staging" in every request body of this class.
		/// </summary>
		public bool Staging { get; set; }

		/// <summary>
		/// Cleared at the start of every call, so it only describes the most recent call, and only
		/// when that call got a 450.
		/// </summary>
		public string LastAutoAuthErrorResponse { get; private set; }

		public ApiAutoAuth(Aplicativo Aplicativo)
		{
			app = Aplicativo;
		}

		/// <summary>
		/// IdToken is written unconditionally and must be non-null; ExpiresIn and RefreshToken
		/// default to null and are simply skipped when not supplied.
		/// </summary>
		public async Task<AutoAuthLoginResponse> Login(string Usuario, string Senha, Result<string> IdToken, Result<int> ExpiresIn = default, Result<string> RefreshToken = default)
		{
			try
			{
				LastAutoAuthErrorResponse = null;
				using (WebClientEx client = new WebClientEx())
				{
					HttpResponse response = await client.PostAsJsonAsync(apiUri + "autoauth/login", new
					{
						username = Usuario,
						password = Senha,
						serialScanner = Aplicativo.Instance.GetService<SettingsService>().SerialScanner,
						staging = Staging
					});
					if (response.StatusCode == 200)
					{
						JObject respObj = JObject.Parse(response.Content);
						IdToken.Value = respObj.Value<string>("IdToken");
						if (ExpiresIn != null)
						{
							ExpiresIn.Value = respObj.Value<int>("ExpiresIn");
						}
						if (RefreshToken != null)
						{
							RefreshToken.Value = respObj.Value<string>("RefreshToken");
						}
						return AutoAuthLoginResponse.Sucesso;
					}
					// 450 is the backend's error status; any integer in errorCode is cast, so a
					// value with no matching enum member still comes back as-is.
					if (response.StatusCode == 450)
					{
						JObject respObj2 = JObject.Parse(response.Content);
						LastAutoAuthErrorResponse = respObj2.ToString();
						return (AutoAuthLoginResponse)respObj2.Value<int>("errorCode");
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex, "Erro ao efetuar login");
			}
			// Reached for any status other than 200 or 450, and after any exception, including a
			// malformed JSON body.
			return AutoAuthLoginResponse.ErroRequisicao;
		}

		public async Task<AutoAuthLogoutResponse> Logout(string IdToken)
		{
			try
			{
				LastAutoAuthErrorResponse = null;
				using (WebClientEx client = new WebClientEx())
				{
					HttpResponse response = await client.PostAsJsonAsync(apiUri + "autoauth/logout", new
					{
						IdToken = IdToken,
						serialScanner = Aplicativo.Instance.GetService<SettingsService>().SerialScanner,
						staging = Staging
					});
					if (response.StatusCode == 200)
					{
						return AutoAuthLogoutResponse.Sucesso;
					}
					if (response.StatusCode == 450)
					{
						JObject respObj = JObject.Parse(response.Content);
						LastAutoAuthErrorResponse = respObj.ToString();
						return (AutoAuthLogoutResponse)respObj.Value<int>("errorCode");
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex, "Erro ao efetuar logout");
			}
			return AutoAuthLogoutResponse.ErroRequisicao;
		}

		/// <summary>
		/// The ecuPKIUUID argument goes out under the field name ecuPolicyID.
		/// </summary>
		public async Task<AutoAuthADInitiateResponse> ADInitiate(string IdToken, string ecuPKIUUID, string ecuSN, string vin, Result<string> oemBuffer, Result<string> sessionID)
		{
			try
			{
				LastAutoAuthErrorResponse = null;
				using (WebClientEx client = new WebClientEx())
				{
					HttpResponse response = await client.PostAsJsonAsync(apiUri + "autoauth/ADinitiate", new
					{
						IdToken = IdToken,
						ecuPolicyID = ecuPKIUUID,
						ecuSN = ecuSN,
						vin = vin,
						serialScanner = Aplicativo.Instance.GetService<SettingsService>().SerialScanner,
						staging = Staging
					});
					if (response.StatusCode == 200)
					{
						JObject respObj = JObject.Parse(response.Content);
						oemBuffer.Value = respObj.Value<string>("oemBuffer");
						sessionID.Value = respObj.Value<string>("sessionID");
						return AutoAuthADInitiateResponse.Sucesso;
					}
					if (response.StatusCode == 450)
					{
						JObject respObj2 = JObject.Parse(response.Content);
						LastAutoAuthErrorResponse = respObj2.ToString();
						return (AutoAuthADInitiateResponse)respObj2.Value<int>("errorCode");
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex, "Erro ao requisitar ADinitiate");
			}
			return AutoAuthADInitiateResponse.ErroRequisicao;
		}

		/// <summary>
		/// sessionIdResponse receives the sessionID the backend returns, which the caller may need
		/// instead of the one it sent.
		/// </summary>
		public async Task<AutoAuthADRequestResponse> ADRequest(string IdToken, string sessionID, string ecuChallenge, Result<string> sgwChallengeResponse, Result<string> sessionIdResponse)
		{
			try
			{
				LastAutoAuthErrorResponse = null;
				using (WebClientEx client = new WebClientEx())
				{
					HttpResponse response = await client.PostAsJsonAsync(apiUri + "autoauth/ADrequest", new
					{
						IdToken = IdToken,
						sessionID = sessionID,
						ecuChallenge = ecuChallenge,
						serialScanner = Aplicativo.Instance.GetService<SettingsService>().SerialScanner,
						staging = Staging
					});
					if (response.StatusCode == 200)
					{
						JObject respObj = JObject.Parse(response.Content);
						sgwChallengeResponse.Value = respObj.Value<string>("sgwChallengeResponse");
						sessionIdResponse.Value = respObj.Value<string>("sessionID");
						return AutoAuthADRequestResponse.Sucesso;
					}
					if (response.StatusCode == 450)
					{
						JObject respObj2 = JObject.Parse(response.Content);
						LastAutoAuthErrorResponse = respObj2.ToString();
						return (AutoAuthADRequestResponse)respObj2.Value<int>("errorCode");
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex, "Erro ao requisitar ADrequest");
			}
			return AutoAuthADRequestResponse.ErroRequisicao;
		}
	}
}
