/*
 * Talks to the remote customer-centre API by posting form values over HTTP and turning the JSON
 * replies into model objects. Each public method opens a WebClientEx on the caller's
 * CookieContainer, posts to a path under UrlApi, decodes the body as UTF-8 and parses it with
 * Json.NET. Passing the same container lets cookies from one reply travel with later requests. Any
 * exception, whether from the network, the parse or a malformed field, is swallowed, and the
 * method returns its failure value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Raven.ScannerDiesel.Core.Model.CentralDoCliente;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Services
{
    /// <summary>
    /// Registered through ServiceMapping; it keeps no state of its own, and every call depends only
    /// on its arguments and the current settings.
    /// </summary>
    [ServiceMapping(typeof(ApiCentralClienteService))]
    public class ApiCentralClienteService : IService
    {
        /// <summary>
        /// Read from SettingsService on every access, so a changed URL setting takes effect on the
        /// next request.
        /// </summary>
        string UrlApi => Aplicativo.Instance.GetService<SettingsService>().UrlApiCentralCliente;

        /// <summary>
        /// The nullable result separates three cases: true or false comes from the server's "ok"
        /// field, and null means the request or the parse failed.
        /// </summary>
        public async Task<bool?> Login(int Serial, string Senha, CookieContainer cookies)
        {
            try
            {
                using (WebClientEx client = new WebClientEx(cookies))                
                {
                    var data = new NameValueCollection();
                    data.Add("Serial", Serial.ToString());
                    data.Add("Senha", Senha);

                    // UploadValuesTaskAsync sends the collection as a form-encoded POST and
                    // returns the raw response bytes.
                    var response = await client.UploadValuesTaskAsync(UrlApi + "/login", data);
                    var responseString = Encoding.UTF8.GetString(response);

                    var r = JObject.Parse(responseString);
                    return r["ok"].Value<bool>();
                }
            } catch {}

            return null;
        }

        /// <summary>
        /// Unlike Login, failure here returns false, so a caller cannot tell a refused request from
        /// a failed one.
        /// </summary>
        public async Task<bool> LiberarTemporario(CookieContainer cookies)
        {
            try
            {
                using (WebClientEx client = new WebClientEx(cookies))
                {
                    // The form is empty; whatever identifies the user can only come from the
                    // cookies.
                    var data = new NameValueCollection();

                    var response = await client.UploadValuesTaskAsync(UrlApi + "/liberartemporario", data);
                    var responseString = Encoding.UTF8.GetString(response);

                    var r = JObject.Parse(responseString);
                    return r["ok"].Value<bool>();
                }
            } catch {}
            return false;
        }

        public async Task<DadosCadastro> DadosCadastro(CookieContainer cookies)
        {
            try
            {
                using (WebClientEx client = new WebClientEx(cookies))
                {
                    var data = new NameValueCollection();

                    var response = await client.UploadValuesTaskAsync(UrlApi + "/dadoscadastro", data);
                    var responseString = Encoding.UTF8.GetString(response);

                    var r = JObject.Parse(responseString);

                    // All four flags must be present and boolean; if any one fails to convert, the
                    // catch turns the whole result into null rather than a partly filled object.
                    var dc = new DadosCadastro()
                    {
                         TemporarioAtivo = r["temporarioAtivo"].Value<bool>(),
                         PermitirLiberarTemporario = r["permitirLiberarTemporario"].Value<bool>(),
                         TemporarioUsado = r["temporarioUsado"].Value<bool>(),
                         CreditoRecorrente = r["creditoRecorrente"].Value<bool>()
                    };
                    return dc;
                }
            } catch {}
            return null;
        }

        public async Task<ObservableCollection<Habilitacao>> Habilitacoes(CookieContainer cookies)
        {
            try
            {
                using (WebClientEx client = new WebClientEx(cookies))
                {
                    var data = new NameValueCollection();

                    var response = await client.UploadValuesTaskAsync(UrlApi + "/habilitacoes", data);
                    var responseString = Encoding.UTF8.GetString(response);

                    var r = JObject.Parse(responseString);

                    var l = new ObservableCollection<Habilitacao>();

                    // Each entry of the "habilitacoes" array becomes one Habilitacao, in the
                    // server's order; a single bad entry discards the whole list.
                    foreach (var h in r["habilitacoes"])
                        l.Add(new Habilitacao() { Data = h["data"].Value<DateTime>(), Nome = h["nome"].Value<string>(), Validade = h["validade"].Value<DateTime>(), Ativo = h["ativo"].Value<bool>() });

                    return l;
                }
            } catch {}
            return null;
        }

        public async Task<ObservableCollection<Fatura>> ListarFaturas(CookieContainer cookies)
        {
            try
            {
                using (WebClientEx client = new WebClientEx(cookies))
                {
                    var data = new NameValueCollection();

                    var response = await client.UploadValuesTaskAsync(UrlApi + "/listarfaturas", data);
                    var responseString = Encoding.UTF8.GetString(response);

                    // This endpoint replies with a bare JSON array, not an object, so JArray is
                    // used here.
                    var r = JArray.Parse(responseString);

                    var l = new ObservableCollection<Fatura>();

                    foreach (var f in r)
                    {
                        // The due date arrives as separate year, month and day numbers; an
                        // impossible combination makes the DateTime constructor throw, and the
                        // method returns null.
                        var vencimento = new DateTime(f["vencimento"]["ano"].Value<int>(), f["vencimento"]["mes"].Value<int>(), f["vencimento"]["dia"].Value<int>());

                        l.Add(new Fatura()
                        {
                            Oid = Guid.Parse(f["oid"].Value<string>()),
                            Serial = f["serial"].Value<int>(),
                            Vencimento = vencimento,
                            Tipo = (TipoFatura)f["tipo"].Value<int>(),
                            Plano = f["plano"].Value<string>(),
                            Desconto = f["desconto"].Value<decimal>(),
                            Valor = f["valor"].Value<decimal>(),
                            CreditoRecorrente = f["creditoRecorrente"].Value<bool>(),
                            Boleto = f["boleto"].Value<bool>(),
                            FechamentoPrevisto = vencimento.AddDays(-6)
                        });
                    }

                    return l;
                }
            } catch {}
            return null;
        }
    }
}
