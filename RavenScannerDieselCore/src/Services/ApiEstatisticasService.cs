/*
 * Reports app statistics to a remote HTTP service and checks that service's availability. Every
 * call rebuilds the base URL from SettingsService and creates its own WebClient. Each Notifica
 * method posts one record's fields as a form, decodes the reply with the client's encoding, parses
 * it as JSON and returns its "ok" flag. Any exception is swallowed, so callers only see false, or
 * null for the date check. Fields common to all reports, like Scanner and TipoSO, come from
 * SettingsService at send time rather than from the record.
 */
using Android.OS;
using Newtonsoft.Json.Linq;
using Raven.ScannerDiesel.Dados.Estatisticas;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Services
{
    [ServiceMapping(typeof(ApiEstatisticasService))]
    public class ApiEstatisticasService : IService
    {
        /// <summary>
        /// Read on every access, so a changed URL in SettingsService applies to the next call
        /// without rebuilding this service.
        /// </summary>
        private string UrlEstatisticas => app.GetService<SettingsService>().UrlEstatisticas;

        // Fields
        private Aplicativo app;

        /// <summary>
        /// Keeps only the application reference; SettingsService is looked up inside each call
        /// rather than cached here.
        /// </summary>
        public ApiEstatisticasService(Aplicativo Aplicativo)
        {
            app = Aplicativo;
        }

        /// <summary>
        /// Blocking GET to /verificar. Returns the server's "ok" value, so false can mean the
        /// server answered false or that the request, decoding or JSON parsing failed.
        /// </summary>
        public bool VerificaInternet()
        {
            try
            {
                WebClient webClient = new WebClient();
                // Synchronous download, so this blocks the calling thread until the server replies
                // or the request fails.
                byte[] response = webClient.DownloadData($"{UrlEstatisticas}/verificar");

                string str = webClient.Encoding.GetString(response);

                var jobj = JObject.Parse(str);

                return jobj["ok"].Value<bool>();
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Same /verificar endpoint as VerificaInternet, but awaited, and it reads the "Data"
        /// string instead of "ok". Returns null on any failure, including a missing field or a date
        /// in another layout.
        /// </summary>
        public async Task<DateTime?> VerificarDataAsync()
        {
            try
            {
                WebClient webClient = new WebClient();
                 
                byte[] response = await webClient.DownloadDataTaskAsync($"{UrlEstatisticas}/verificar");

                string str = webClient.Encoding.GetString(response);
                var jobj = JObject.Parse(str);

                //02/05/2019 21:13:19
                var data = jobj["Data"].Value<string>();

                // Day comes first and hours use the 24-hour clock. With a null provider the
                // current culture applies, so the "/" and ":" in the pattern must match that
                // culture's date and time separators.
                return DateTime.ParseExact(data, "dd/MM/yyyy HH:mm:ss", null);
            }
            catch {}

            return null;
        }

        /// <summary>
        /// Sends one adjustment error record to /notificaerroajuste. The return value is only the
        /// server's "ok" flag; any exception yields false.
        /// </summary>
        public bool NotificaErroAjuste(ErroAjuste erro)
        {
            try
            {
                WebClient webClient = new WebClient();
                SettingsService settings = app.GetService<SettingsService>();
                NameValueCollection queryString = new NameValueCollection();

                queryString.Add("ID", erro.Oid.ToString());
                queryString.Add("Serial", erro.Serial.ToString());
                queryString.Add("Versao", erro.VersaoApp);
                // Full timestamp with day first. The separators come from the current culture, as
                // with the parse in VerificarDataAsync.
                queryString.Add("Data", erro.Data.ToString("dd/MM/yyyy HH:mm:ss"));
                // DataOnline is sent in its default ToString form, not in a fixed pattern like
                // Data.
                queryString.Add("DataOnline", erro.DataOnline.ToString());
                queryString.Add("Sistema", erro.Sistema);
                queryString.Add("DataAtualizacao", erro.DataAtualizacao.ToString("dd/MM/yyyy"));
                queryString.Add("Ajuste", erro.Ajuste);
                queryString.Add("Dados", erro.Dados);
                // The setting is cast to int, so the server receives its numeric value rather than
                // a name.
                queryString.Add("Scanner", ((int)settings.App).ToString());
                queryString.Add("InstallID", settings.InstallID.ToString());
                queryString.Add("TipoSO", ((int)settings.Sistema).ToString());

                // UploadValues posts the collection as form fields and blocks until the response
                // body is returned.
                var responseArray = webClient.UploadValues($"{UrlEstatisticas}/notificaerroajuste", queryString);

                string str = webClient.Encoding.GetString(responseArray);
                var jobj = JObject.Parse(str);

                return jobj["ok"].Value<bool>();
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Same flow as NotificaErroAjuste, posted to /notificaerro, with the error text and the
        /// device model added.
        /// </summary>
        public bool NotificaErro(ErroPrograma erro)
        {
            try
            {
                WebClient webClient = new WebClient();
                SettingsService settings = app.GetService<SettingsService>();
                // Device model as reported by Android, read at send time.
                string modelo = Build.Model;
                NameValueCollection queryString = new NameValueCollection();
                queryString.Add("ID", erro.Oid.ToString());
                queryString.Add("Serial", erro.Serial.ToString());
                queryString.Add("Versao", erro.VersaoApp);
                queryString.Add("Data", erro.Data.ToString("dd/MM/yyyy HH:mm:ss"));
                queryString.Add("DataOnline", erro.DataOnline.ToString());
                queryString.Add("Erro", erro.Erro);
                queryString.Add("Scanner", ((int)settings.App).ToString());
                queryString.Add("InstallID", settings.InstallID.ToString());
                queryString.Add("TipoSO", ((int)settings.Sistema).ToString());
                queryString.Add("Modelo", modelo);
                var responseArray = webClient.UploadValues($"{UrlEstatisticas}/notificaerro", queryString);

                string str = webClient.Encoding.GetString(responseArray);
                var jobj = JObject.Parse(str);

                return jobj["ok"].Value<bool>();
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Posts a usage session to /notificauso; this sends the most fields of all the reports
        /// here.
        /// </summary>
        public bool NotificaUso(UsoSistema uso)
        {
            try
            {
                WebClient webClient = new WebClient();
                SettingsService service1 = app.GetService<SettingsService>();
                NameValueCollection queryString = new NameValueCollection();
                queryString.Add("ID", uso.Oid.ToString());
                queryString.Add("Serial", uso.Serial.ToString());
                queryString.Add("Sistema", uso.Sistema);
                queryString.Add("DataAtualizacao", uso.DataAtualizacao.ToString("dd/MM/yyyy"));
                queryString.Add("Data", uso.Data.ToString("dd/MM/yyyy HH:mm:ss"));
                queryString.Add("DataOnline", uso.DataOnline.ToString());
                queryString.Add("Status", uso.Status.ToString());
                queryString.Add("Versao", uso.VersaoApp);
                queryString.Add("Scanner", ((int)service1.App).ToString());
                queryString.Add("InstallID", service1.InstallID.ToString());
                queryString.Add("TipoSO", ((int)service1.Sistema).ToString());
                // Nullable vehicle and ECU fields are sent as empty strings, so each key is still
                // present in the form.
                queryString.Add("DadosECU", uso.ECU ?? "");
                queryString.Add("VIN", uso.VIN ?? "");
                queryString.Add("DiagIdx", uso.DiagIdx ?? "");
                queryString.Add("EcuID", uso.EcuID ?? "");
                queryString.Add("SoftECU", uso.SoftECU ?? "");
                queryString.Add("BuscaAvancada", uso.BuscaAvancada.ToString());
                queryString.Add("Montadora", uso.Montadora);
                queryString.Add("Modelo", uso.Modelo);
                queryString.Add("Motor", uso.Motor);
                // A missing duration is sent as 0; otherwise the value is sent as ticks, each 100
                // nanoseconds, so 1.5 seconds is sent as 15000000.
                queryString.Add("Duracao", (uso.Duracao.HasValue ? uso.Duracao.Value.Ticks : 0).ToString());
                queryString.Add("Conexoes", uso.Conexoes.ToString());
                queryString.Add("RelatorioFalhas", uso.RelatorioFalhas.ToString());

                var responseArray = webClient.UploadValues($"{UrlEstatisticas}/notificauso", queryString);

                string str = webClient.Encoding.GetString(responseArray);
                var jobj = JObject.Parse(str);

                return jobj["ok"].Value<bool>();
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Posts an unrecognised fault code to /notificafalhadesconhecida, in the same way as the
        /// other reports.
        /// </summary>
        public bool NotificaFalhaDesconhecida(FalhaDesconhecida falha)
        {
            try
            {
                WebClient webClient = new WebClient();
                SettingsService service = app.GetService<SettingsService>();
                NameValueCollection queryString = new NameValueCollection();
                queryString.Add("ID", falha.Oid.ToString());
                queryString.Add("Serial", falha.Serial.ToString());
                queryString.Add("Sistema", falha.Sistema);
                queryString.Add("DataAtualizacao", falha.DataAtualizacao.ToString("dd/MM/yyyy"));
                queryString.Add("Data", falha.Data.ToString("dd/MM/yyyy HH:mm:ss"));
                queryString.Add("DataOnline", falha.DataOnline.ToString());
                queryString.Add("Codigo", falha.Codigo);
                queryString.Add("Versao", falha.VersaoApp);
                queryString.Add("Scanner", ((int)service.App).ToString());
                queryString.Add("InstallID", service.InstallID.ToString());
                queryString.Add("TipoSO", ((int)service.Sistema).ToString());
                var responseArray = webClient.UploadValues($"{UrlEstatisticas}/notificafalhadesconhecida", queryString);

                string str = webClient.Encoding.GetString(responseArray);
                var jobj = JObject.Parse(str);

                return jobj["ok"].Value<bool>();
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Posts one adjustment usage record to /notificausoajuste. Unlike the other reports it
        /// sends no InstallID, puts the app version under VersaoApp instead of Versao, and adds the
        /// session value.
        /// </summary>
        internal bool NotificaUsoAjuste(UsoAjuste usoAjuste)
        {
            
                try
                {
                    var webClient = new WebClient();
                    var settings = app.GetService<SettingsService>();
                    var queryString = new NameValueCollection();

                    queryString.Add("ID", usoAjuste.Oid.ToString());
                    queryString.Add("Serial", usoAjuste.Serial.ToString());
                    queryString.Add("Data", usoAjuste.Data.ToString("dd/MM/yyyy HH:mm:ss"));
                    queryString.Add("DataOnline", usoAjuste.DataOnline.ToString());
                    // Duracao is sent directly as ticks here, with no null check, unlike in
                    // NotificaUso.
                    queryString.Add("Duracao", usoAjuste.Duracao.Ticks.ToString());
                    queryString.Add("Sistema", usoAjuste.Sistema);
                    queryString.Add("DataAtualizacao", usoAjuste.DataAtualizacao.ToString("dd/MM/yyyy"));
                    queryString.Add("Ajuste", usoAjuste.Ajuste);
                    queryString.Add("Montadora", usoAjuste.Montadora);
                    queryString.Add("Modelo", usoAjuste.Modelo);
                    queryString.Add("Motor", usoAjuste.Motor);
                    queryString.Add("Status", usoAjuste.Status.ToString());
                    queryString.Add("VersaoApp", usoAjuste.VersaoApp);
                    queryString.Add("BuscaAvancada", usoAjuste.BuscaAvancada.ToString());
                    queryString.Add("Dados", usoAjuste.Dados);
                    queryString.Add("Scanner", ((int)settings.App).ToString());
                    queryString.Add("TipoSO", ((int)settings.Sistema).ToString());
                    queryString.Add("Sessao", usoAjuste.Sessao.ToString());

                    // Failures in the request, decoding or JSON parsing all land in the empty
                    // catch below and return false.
                    var responseArray = webClient.UploadValues($"{UrlEstatisticas}/notificausoajuste", queryString);

                    string str = webClient.Encoding.GetString(responseArray);
                    var jobj = JObject.Parse(str);

                    return jobj["ok"].Value<bool>();
                }
                catch { }

                return false;
        }
    }
}
