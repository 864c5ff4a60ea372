/*
 * Client for the scanner's web API: the release (liberacao) endpoints that sync sessions and fetch
 * unlock codes, and the oscilloscope endpoints that check licences, list, fetch, add and delete
 * reference captures and read or update the online profile. Each call builds a fresh WebClient,
 * takes the base URL from SettingsService, posts either form fields or a JSON body, and parses the
 * JSON reply with Json.NET. Results that carry data are handed back through the Value of the
 * Result holders passed in, while the return value reports success or a status enum. Except for
 * SyncAsync, exceptions are caught, logged as warnings and turned into false or an error status.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Services
{
    [ServiceMapping(typeof(WebApiService))]
    public class WebApiService : IService
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(WebApiService).FullName);

        /// <summary>
        /// Outcome of a licence check; ErroConexao covers only exceptions whose exact type is
        /// WebException.
        /// </summary>
        public enum OscVerificaLicencaAtiva
        {
            ErroConexao,
            LicencaInativa,
            LicencaAtiva,
            ErroNaoTratado
        }

        /// <summary>
        /// Outcome of a reference listing; only RetornaDados means the output holders were filled.
        /// </summary>
        public enum OscListaReferencias
        {
            RetornaDados,
            ErroConexao,
            LicencaInativa,
            ErroNaoTratado
        }

        private Aplicativo aplicativo;

        public WebApiService(Aplicativo Aplicativo)
        {
            aplicativo = Aplicativo;
        }

        /// <summary>
        /// A new client per call keeps headers added by the JSON posts from carrying over to later
        /// requests.
        /// </summary>
        private WebClient CreateWebClient()
        {
            WebClient client = new WebClient();

            return client;
        }

        /// <summary>
        /// Posts the scanner serial and session number and returns the reply as a hex string;
        /// nothing is caught here, so network or parse errors reach the caller.
        /// </summary>
        public async Task<string> SyncAsync(uint Sessao)
        {
            WebClient client = CreateWebClient();
            SettingsService settings = aplicativo.GetService<SettingsService>();

            var values = new NameValueCollection
            {
                { "Serial", settings.SerialScanner.ToString() },
                { "Sessao", Sessao.ToString() }
            };

            byte[] response;
            string resultado;

            response = await client.UploadValuesTaskAsync(settings.ApiUrlBase + "/liberacao/sinc", values);
            resultado = client.Encoding.GetString(response);
            // The JSON body is read as a byte array and each byte becomes two uppercase hex
            // digits, so bytes 0x0A and 0xFF give "0AFF"; an empty array gives "".
            resultado = JsonConvert.DeserializeObject<byte[]>(resultado).Aggregate("", (string c, byte n) => c + n.ToString("X2"));
            return resultado;
        }

        /// <summary>
        /// Sends serial, app assembly version and firmware version, then fills the release codes,
        /// access token, message and FCA outputs; the return value is the server's Ok flag, and
        /// false also covers errors and unexpected replies.
        /// </summary>
        public async Task<bool> LiberacaoAsync(Result<List<CodigoLiberacao>> Codigos, Result<string> TokenAcesso, Result<bool> VersaoOk, Result<string> Msg, Result<string> FCA)
        {
            WebClient client = CreateWebClient();
            SettingsService settings = aplicativo.GetService<SettingsService>();
            BluetoothService bluetoothService = aplicativo.GetService<BluetoothService>();

            var values = new NameValueCollection
            {
                { "Serial", settings.SerialScanner.ToString() },
                { "Versao", aplicativo.GetType().Assembly.GetName().Version.ToString() },
                { "Firmware", bluetoothService.VersaoFirmware?.ToString() }
            };

            try
            {
                byte[] response;
                string resultado;

                response = await client.UploadValuesTaskAsync(settings.ApiUrlBase + "/liberacao/liberacao", values);
                resultado = System.Text.Encoding.UTF8.GetString(response);

                JObject obj = JObject.Parse(resultado);

                // A missing Versao counts as 0; any reply format other than 1 returns false before
                // any output is set, leaving VersaoOk untouched.
                var versao = obj["Versao"]?.Value<int>() ?? 0;
                if (versao != 1)
                    return false;

                // VersaoOk is set before the remaining fields are read, so it can be true even
                // when a later field fails to parse and the method returns false.
                VersaoOk.Value = true;
                bool ok = obj["Ok"].Value<bool>();

                List<CodigoLiberacao> ret = new List<CodigoLiberacao>();

                // Each code arrives as Base64 and Sistema as an integer cast to SistemaLiberacao;
                // a missing field in any entry throws and is caught below, so no codes are
                // published.
                foreach (JToken cod in obj["Codigos"])
                {
                    ret.Add(new CodigoLiberacao()
                    {
                        Codigo = Convert.FromBase64String(cod["Codigo"].Value<string>()),
                        Validade = cod["Validade"].Value<DateTime>(),
                        DiasExtras = cod["DiasExtras"].Value<int>(),
                        Sistema = (SistemaLiberacao)cod["Sistema"].Value<int>()
                    });
                }

                Codigos.Value = ret;
                TokenAcesso.Value = obj["Token"].Value<string>();
                // Msg and FCA use the keyed Value overload, which yields null when the field is
                // absent instead of throwing.
                Msg.Value = obj.Value<string>("Msg");
                FCA.Value = obj.Value<string>("FCA");

                return ok;
            }
            catch (Exception e)
            {
                logger.Warn(e, "Ocorreu um erro na liberacao!");
            }

            return false;
        }

        /// <summary>
        /// Only the Ativa flag is read from the reply; settings and the Bluetooth service are
        /// fetched but only settings supplies the URL.
        /// </summary>
        public async Task<OscVerificaLicencaAtiva> VerificaLicencaAtivaAsync(int serial)
        {
            WebClient client = CreateWebClient();
            SettingsService settings = aplicativo.GetService<SettingsService>();
            BluetoothService bluetoothService = aplicativo.GetService<BluetoothService>();

            var values = new NameValueCollection
            {
                { "Serial", serial.ToString() },
            };

            try
            {
                byte[] response;
                string resultado;

                response = await client.UploadValuesTaskAsync(settings.ApiUrlBase + "/osciloscopio/verificalicencaativa", values);
                resultado = client.Encoding.GetString(response);

                JObject obj = JObject.Parse(resultado);

                var ativa = obj["Ativa"].Value<bool>();

                return (ativa) ? OscVerificaLicencaAtiva.LicencaAtiva : OscVerificaLicencaAtiva.LicencaInativa;
            }
            catch (Exception e)
            {
                logger.Warn(e, "Ocorreu um erro na liberacao!");
                // The exact-type comparison means subclasses of WebException fall into
                // ErroNaoTratado.
                if (e.GetType() == typeof(WebException))
                {
                    return OscVerificaLicencaAtiva.ErroConexao;
                }
                else
                {
                    return OscVerificaLicencaAtiva.ErroNaoTratado;
                }
            }
        }

        /// <summary>
        /// Posts paging and text filters with the serial; on success fills the total count and one
        /// page of references.
        /// </summary>
        public async Task<OscListaReferencias> ListarReferenciasAsync(int page, int count, string fMarca, string fModelo, string fAno, string fDescricao, int serial, Result<List<Referencia>> referencias, Result<int> total)
        {
            WebClient client = CreateWebClient();
            SettingsService settings = aplicativo.GetService<SettingsService>();

            var values = new NameValueCollection
            {
                { "Page", page.ToString() },
                { "Count", count.ToString() },
                { "FiltroMarca", fMarca },
                { "FiltroModelo", fModelo },
                { "FiltroAno", fAno },
                { "FiltroDescricao", fDescricao },
                { "Serial", serial.ToString() },                
            };

            try
            {
                byte[] response;
                string resultado;

                response = await client.UploadValuesTaskAsync(settings.ApiUrlBase + "/osciloscopio/listarreferencias", values);
                resultado = System.Text.Encoding.UTF8.GetString(response);
                JObject obj = JObject.Parse(resultado);

                bool ok = obj["Ok"].Value<bool>();
                if (!ok)
                {
                    // A false Ok from the server is reported as an inactive licence and leaves
                    // both outputs unset.
                    return OscListaReferencias.LicencaInativa;
                }
                // Json.NET key lookup is case-sensitive, so these lowercase keys must match the
                // reply exactly.
                total.Value = obj["total"].Value<int>();
                referencias.Value = (List<Referencia>)obj["referencias"].ToObject(typeof(List<Referencia>));
                return OscListaReferencias.RetornaDados;
            }
            catch (Exception e)
            {
                logger.Warn(e, "Ocorreu um erro listar as referências!");
                if (e.GetType() == typeof(WebException))
                {
                    return OscListaReferencias.ErroConexao;
                }
                else
                {
                    return OscListaReferencias.ErroNaoTratado;
                }
                
            }
        }

        /// <summary>
        /// Fetches one reference by oid and builds it field by field; any missing required field
        /// throws, is logged, and returns false with the output unset.
        /// </summary>
        public async Task<bool> RetornarReferenciaAsync(int oid, Result<Referencia> objReferencia)
        {
            WebClient client = CreateWebClient();
            SettingsService settings = aplicativo.GetService<SettingsService>();

            var values = new NameValueCollection
            {
                { "Oid", oid.ToString() },
            };

            try
            {
                byte[] response;
                string resultado;

                response = await client.UploadValuesTaskAsync(settings.ApiUrlBase + "/osciloscopio/retornarreferencia", values);
                resultado = System.Text.Encoding.UTF8.GetString(response);

                JObject obj = JObject.Parse(resultado);

                objReferencia.Value = new Referencia()
                {
                    Serial = obj["Serial"].Value<int>(),
                    VersaoFirmware = obj["VersaoFirmware"].Value<string>(),
                    Marca = obj["Marca"].Value<string>(),
                    Modelo = obj["Modelo"].Value<string>(),
                    Ano = obj["Ano"].Value<string>(),
                    Descricao = obj["Descricao"].Value<string>(),
                    Sensor = obj["Sensor"].Value<string>(),
                    Outros = obj["Outros"].Value<string>(),
                    Dados = Convert.FromBase64String(obj["Dados"].Value<string>()),
                    DataCadastro = obj["DataCadastro"].Value<DateTime>(),

                    PerfilOnline = new PerfilOnline()
                    {
                        Serial = obj["PerfilOnline"]["Serial"].Value<int>(),
                        Nome = obj["PerfilOnline"]["Nome"].Value<string>(),
                        Empresa = obj["PerfilOnline"]["Empresa"].Value<string>(),
                        Site = obj["PerfilOnline"]["Site"].Value<string>(),
                        Foto = (obj["PerfilOnline"]["Foto"].Value<string>() != null) ? Convert.FromBase64String(obj["PerfilOnline"]["Foto"].Value<string>()) : null,
                    },
                };

                return true;
            }
            catch (Exception e)
            {
                logger.Warn(e, "Ocorreu um erro ao retornar os dados de referência!");
            }

            return false;
        }

        /// <summary>
        /// Sends the reference as a JSON body; true means only that the upload completed without
        /// throwing, since the response text is not inspected.
        /// </summary>
        public async Task<bool> AdicionarReferenciaAsync(Dados.Osciloscopio.Referencia dados)
        {
            WebClient client = CreateWebClient();
            SettingsService settings = aplicativo.GetService<SettingsService>();

            var obj = JObject.FromObject(new
            {
                Scanner = dados.Scanner,
                VersaoFirmware = dados.VersaoFirmware,
                VersaoBinario = dados.VersaoBinario,
                Marca = dados.Marca,
                Modelo = dados.Modelo,
                Ano = dados.Ano,
                Descricao = dados.Descricao,
                Sensor = dados.Sensor,
                Outros = dados.Outros,
                Dados = dados.Dados,
                DataCadastro = dados.DataCadastro
            });

            try
            {
                client.Encoding = Encoding.UTF8;
                // The content type is added per call, which is safe only because each call uses
                // its own new client.
                client.Headers.Add(HttpRequestHeader.ContentType, "application/json;charset=utf-8");
                var Response = await client.UploadStringTaskAsync(settings.ApiUrlBase + "/osciloscopio/adicionarreferencia", obj.ToString(Formatting.None));
                return true;
            }
            catch (Exception e)
            {
                logger.Warn(e, "Ocorreu um erro ao adicionar os dados de referência!");
            }

            return false;
        }

        /// <summary>
        /// Deletes by oid and returns the server's flag, read from the lowercase key "ok".
        /// </summary>
        public async Task<bool> ExcluirReferenciaAsync(int oid)
        {
            WebClient client = CreateWebClient();
            SettingsService settings = aplicativo.GetService<SettingsService>();

            var values = new NameValueCollection
            {
                { "Oid", oid.ToString() },
            };

            try
            {
                byte[] response;
                string resultado;

                response = await client.UploadValuesTaskAsync(settings.ApiUrlBase + "/osciloscopio/excluirreferencia", values);
                resultado = client.Encoding.GetString(response);

                JObject obj = JObject.Parse(resultado);

                bool ok = obj["ok"].Value<bool>();

                return ok;
            }
            catch (Exception e)
            {
                logger.Warn(e, "Ocorreu um erro ao adicionar os dados de referência!");
            }

            return false;
        }

        /// <summary>
        /// Maps the local profile's Scanner field to Serial and sends the photo separately;
        /// Json.NET writes the byte array as a Base64 string.
        /// </summary>
        public async Task<bool> AtualizarPerfilOnlineAsync(Dados.Osciloscopio.PerfilOnline dados, byte[] foto)
        {
            WebClient client = CreateWebClient();
            SettingsService settings = aplicativo.GetService<SettingsService>();

            var obj = JObject.FromObject(new
            {
                Serial = dados.Scanner,
                Nome = dados.Nome,
                Empresa = dados.Empresa,
                Site = dados.Site,
                DataCadastro = dados.DataCadastro,
                Foto = foto
            });

            try
            {
                client.Encoding = Encoding.UTF8;
                client.Headers.Add(HttpRequestHeader.ContentType, "application/json;charset=utf-8");
                var Response = await client.UploadStringTaskAsync(settings.ApiUrlBase + "/osciloscopio/atualizarperfilonline", obj.ToString(Formatting.None));
                return true;
            }
            catch (Exception e)
            {
                logger.Warn(e, "Ocorreu um erro ao adicionar os dados de referência!");
            }

            return false;
        }

        /// <summary>
        /// The returned profile takes its Serial from the argument rather than the reply; Foto is
        /// decoded only when present.
        /// </summary>
        public async Task<bool> RetornaPerfilOnlineAsync(int serial, Result<PerfilOnline> objPerfilOnline)
        {
            WebClient client = CreateWebClient();
            SettingsService settings = aplicativo.GetService<SettingsService>();

            var values = new NameValueCollection
            {
                { "Serial", serial.ToString() },
            };

            try
            {
                byte[] response;
                string resultado;

                response = await client.UploadValuesTaskAsync(settings.ApiUrlBase + "/osciloscopio/retornarperfilonline", values);
                resultado = System.Text.Encoding.UTF8.GetString(response);

                JObject obj = JObject.Parse(resultado);

                objPerfilOnline.Value = new PerfilOnline()
                {
                    Serial = serial,
                    Nome = obj["Nome"].Value<string>(),
                    Empresa = obj["Empresa"].Value<string>(),
                    Site = obj["Site"].Value<string>(),
                    Foto = (obj["Foto"].Value<string>() != null) ? Convert.FromBase64String(obj["Foto"].Value<string>()) : null,
                };

                return true;
            }
            catch (Exception e)
            {
                logger.Warn(e, "Ocorreu um erro ao retornar os dados do perfil de referência!");
            }

            return false;
        }

        /// <summary>
        /// Posts to the same endpoint as AtualizarPerfilOnlineAsync but from the model
        /// PerfilOnline, with no DataCadastro field; success again means only that the upload did
        /// not throw.
        /// </summary>
        public async Task<bool> AtualizarPerfilOnline(PerfilOnline dados)
        {
            WebClient client = CreateWebClient();
            SettingsService settings = aplicativo.GetService<SettingsService>();

            var obj = JObject.FromObject(new
            {
                Serial = dados.Serial,
                Nome = dados.Nome,
                Empresa = dados.Empresa,
                Site = dados.Site,
                Foto = dados.Foto
            });

            try
            {
                client.Encoding = Encoding.UTF8;
                client.Headers.Add(HttpRequestHeader.ContentType, "application/json;charset=utf-8");
                var Response = await client.UploadStringTaskAsync(settings.ApiUrlBase + "/osciloscopio/atualizarperfilonline", obj.ToString(Formatting.None));
                return true;
            }
            catch (Exception e)
            {
                logger.Warn(e, "Ocorreu um erro ao atualziar os dados do perfil de referência!");
            }

            return false;
        }

    }
}
