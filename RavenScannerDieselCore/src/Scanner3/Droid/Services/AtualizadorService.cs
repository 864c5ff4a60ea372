/*
 * Checks for a newer app version in two stages. VerificaAtualizacao reads the store page's current
 * version. Only when that differs from the running assembly version does it call
 * VerificaAtualizacaoSite, which reads appVersion.json from the update URL and is the only step
 * that sets Versao and Data. AbrirGooglePlay opens the store listing in the Play Store app, or
 * through the store URL when that app is absent.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using Raven;
using Raven.ScannerDiesel;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Services;

namespace Scanner3.Droid.Services
{
	[ServiceMapping(typeof(IAtualizadorService))]
	public class AtualizadorService : IAtualizadorService
	{
		private readonly string packageName = Android.App.Application.Context.PackageName;
		private static readonly Logger logger = LogManager.GetLogger(typeof(AtualizadorService).FullName);

		public string Versao { get; private set; }
		public string Data { get; private set; }

		public async Task<StatusAtualizacao> VerificaAtualizacao(bool Beta)
		{
			try {
				var url = Aplicativo.Instance.GetService<SettingsService>().UrlLoja + "?id=" + packageName + "&hl=en";
				using (var request = new HttpRequestMessage(HttpMethod.Get, url)) {
					using (var handler = new HttpClientHandler()) {
						using (var client = new HttpClient(handler)) {
							using (HttpResponseMessage responseMsg = await client.SendAsync(request)) {
								if (!responseMsg.IsSuccessStatusCode) {
									return StatusAtualizacao.ErroVerificacao;
								}

								try {
									var rawHtml = responseMsg.Content == null ? null : await responseMsg.Content.ReadAsStringAsync();
									// The first group holds the text after the Current Version
									// label; with no match the method falls through to Atualizado.
									// A null body makes Regex.Match throw, which ends as
									// ErroVerificacao.
									var match = Regex.Match(rawHtml, @"<div[^>]*>Current Version</div><span[^>]*><div[^>]*><span[^>]*>(.*?)<");
									var versionNumGroup = match.Groups[1];

									if (versionNumGroup.Success) {
										var versionBase = Version.Parse(versionNumGroup.Value.Trim());
										var version = typeof(Aplicativo).Assembly.GetName().Version;
										// Any difference defers to the site check, not only a
										// newer store version: a store value of 1.2.3 parses with
										// no revision and so differs from an assembly version of
										// 1.2.3.0.
										if (versionBase != version)
											return await VerificaAtualizacaoSite(Beta);
									}
								} catch (Exception) {
									return StatusAtualizacao.ErroVerificacao;
								}
							}
						}
					}
				}

				return StatusAtualizacao.Atualizado;
			} catch (Exception e) {
				logger.Warn(e, "Erro ao verificar atualização");
				return StatusAtualizacao.ErroVerificacao;
			}
		}
		public async Task<StatusAtualizacao> VerificaAtualizacaoSite(bool Beta)
		{
			SettingsService settings = Aplicativo.Instance.GetService<SettingsService>();

			var url = new Uri(new Uri(settings.UpdateUrl), "appVersion.json");

			try {
				var wc = new ResumableWebClient();
				string strVersion = await wc.DownloadStringTaskAsync(url.ToString());

				JObject json = JObject.Parse(strVersion);

				// Expects android.beta or android.atualizacao objects holding versao and data
				// strings, and a beta check falls back to atualizacao when beta is absent. A
				// missing key throws, and the catch below reports it as ErroVerificacao.
				JToken jtApp = json["android"][Beta ? "beta" : "atualizacao"];

				if (jtApp == null && Beta)
					jtApp = json["android"]["atualizacao"];

				this.Versao = jtApp.Value<string>("versao");
				this.Data = jtApp.Value<string>("data");

				if (String.IsNullOrWhiteSpace(this.Versao) || String.IsNullOrWhiteSpace(this.Data))
					return StatusAtualizacao.ErroVerificacao;

				Version VersaoAtual = typeof(Aplicativo).Assembly.GetName().Version;

				if (Version.Parse(this.Versao) > VersaoAtual)
					return StatusAtualizacao.AtualizacaoDisponivel;
				else
					return StatusAtualizacao.Atualizado;
			} catch {
				return StatusAtualizacao.ErroVerificacao;
			}
		}

		public void AbrirGooglePlay()
		{
			try {
				Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse($@"market://details?id={packageName}"));
				intent.SetPackage("com.android.vending");
				// NewTask is required because the activity is started from the application context
				// rather than from an activity.
				intent.SetFlags(ActivityFlags.NewTask);
				global::Android.App.Application.Context.StartActivity(intent);
			} catch (ActivityNotFoundException) {
				// Without the Play Store app, the same listing opens through the store URL in
				// whatever app handles it.
				Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse($@"{Aplicativo.Instance.GetService<SettingsService>().UrlLoja}?id={packageName}"));
				global::Android.App.Application.Context.StartActivity(intent);
			}
		}
	}
}
