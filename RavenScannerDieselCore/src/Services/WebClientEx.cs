using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Raven.ScannerDiesel.Core.Services
{
    /// <summary>
    /// The status code and body of a reply, error replies (e.g. 450) included.
    /// </summary>
    public class HttpResponse
    {
        public int StatusCode { get; set; }
        public string Content { get; set; }
    }

    /// <summary>
    /// WebClient that keeps the cookies of a session in a container and posts JSON bodies.
    /// </summary>
    public class WebClientEx : WebClient
    {
        public CookieContainer Cookies { get; }

        public WebClientEx() : this(new CookieContainer())
        {
        }

        public WebClientEx(CookieContainer Cookies)
        {
            this.Cookies = Cookies;
            Encoding = Encoding.UTF8;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            if (request is HttpWebRequest http)
                http.CookieContainer = Cookies;
            return request;
        }

        /// <summary>
        /// Posts the object as JSON. A reply with an error status is returned like any other;
        /// only a failure to reach the server throws.
        /// </summary>
        public async Task<HttpResponse> PostAsJsonAsync(string Url, object Corpo)
        {
            Headers[HttpRequestHeader.ContentType] = "application/json;charset=utf-8";
            try
            {
                var conteudo = await UploadStringTaskAsync(Url, JsonConvert.SerializeObject(Corpo));
                return new HttpResponse { StatusCode = 200, Content = conteudo };
            }
            catch (WebException e) when (e.Response is HttpWebResponse resposta)
            {
                using (resposta)
                using (var reader = new StreamReader(resposta.GetResponseStream(), Encoding.UTF8))
                    return new HttpResponse { StatusCode = (int)resposta.StatusCode, Content = reader.ReadToEnd() };
            }
        }
    }
}
