// Stand-in for the app's web back ends and the two sign-in services, on http://127.0.0.1:<port>/ (none of them can be
// reached from here). Usage: WebServer <port> [folder of version files]. It serves only the paths the app calls:
// - statistics (/api/stats/...): a working replacement; it keeps and prints each notification and answers ok;
// - updates (/update/<name>.json, /store/apps/details): the version files <version>.json of the folder; appVersion.json
//   and the store page's "Current Version" are the newest of them;
// - licence server (/api/liberacao/..., /api/osciloscopio/verificalicencaativa): always refuses;
// - client portal (/api/cliente/..., /cliente/boleto/...): a billing stand-in that answers unpaid;
// - sign-in services (/api/stellantis/..., /api/autoauth/...): refuse every sign-in.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

namespace WebServer
{
    public static class Program
    {
        static string pastaVersoes;
        static readonly Guid fatura = Guid.NewGuid();

        /// <summary>Notifications received, each with its path and fields.</summary>
        public static readonly List<(string Caminho, NameValueCollection Campos)> Notificacoes = new List<(string, NameValueCollection)>();

        public static void Main(string[] args)
        {
            pastaVersoes = args.Length > 1 ? args[1] : null;
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{int.Parse(args[0])}/");
            listener.Start();
            Console.WriteLine($"[web] listening on http://127.0.0.1:{args[0]}/");
            while (true)
            {
                var contexto = listener.GetContext();
                try
                {
                    Atender(contexto.Request, contexto.Response);
                    contexto.Response.Close();
                }
                catch (Exception e) { Console.WriteLine($"[web] {e.Message}"); }
            }
        }

        static void Atender(HttpListenerRequest request, HttpListenerResponse response)
        {
            string corpo;
            using (var leitor = new StreamReader(request.InputStream, Encoding.UTF8))
                corpo = leitor.ReadToEnd();
            var form = HttpUtility.ParseQueryString(request.ContentType?.StartsWith("application/x-www-form-urlencoded") == true ? corpo : "");
            var caminho = request.Url.AbsolutePath.TrimEnd('/');
            Console.WriteLine($"[web] {request.HttpMethod} {caminho} {corpo}");

            switch (caminho)
            {
                // Statistics
                case "/api/stats/verificar":
                    Json(response, 200, new { ok = true, Data = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") });
                    return;
                case "/api/stats/notificaerro":
                case "/api/stats/notificaerroajuste":
                case "/api/stats/notificauso":
                case "/api/stats/notificafalhadesconhecida":
                case "/api/stats/notificausoajuste":
                    lock (Notificacoes) Notificacoes.Add((caminho, form));
                    Console.WriteLine($"[stats] {caminho.Substring(11)}: " + string.Join(", ", form.AllKeys.Select(k => $"{k}={form[k]}")));
                    Json(response, 200, new { ok = true });
                    return;

                // Updates
                case "/update/appVersion.json":
                    Arquivo(response, Versoes().LastOrDefault().Arquivo);
                    return;
                case "/store/apps/details":
                    var html = "<html><body>";
                    if (Versoes().Any())
                        html += $"<div>Current Version</div><span><div><span>{Versoes().Last().Versao}</span></div></span>";
                    Texto(response, 200, "text/html", html + "</body></html>");
                    return;

                // Licence server: no codes, inactive licence.
                case "/api/liberacao/sinc":
                    Json(response, 403, new { Ok = false });
                    return;
                case "/api/liberacao/liberacao":
                    Json(response, 200, new { Versao = 1, Ok = false, Codigos = new object[0], Token = (string)null });
                    return;
                case "/api/osciloscopio/verificalicencaativa":
                    Json(response, 200, new { Ativa = false });
                    return;

                // Client portal: the login opens a session; the account is unpaid.
                case "/api/cliente/login":
                    var aceito = int.TryParse(form["Serial"], out _) && !string.IsNullOrEmpty(form["Senha"]);
                    if (aceito)
                        response.SetCookie(new Cookie("sessao", form["Serial"], "/"));
                    Json(response, 200, new { ok = aceito });
                    return;
                case "/api/cliente/dadoscadastro":
                case "/api/cliente/habilitacoes":
                case "/api/cliente/listarfaturas":
                case "/api/cliente/liberartemporario":
                    Cliente(request, response, caminho.Substring(13));
                    return;
            }

            if (caminho.StartsWith("/update/") && caminho.EndsWith(".json"))
                Arquivo(response, Versoes().FirstOrDefault(v => Path.GetFileName(v.Arquivo) == caminho.Substring(8)).Arquivo);
            else if (caminho.StartsWith("/cliente/boleto/"))
            {
                // No invoice document: an empty reply with the invoice error status.
                response.AddHeader("X-Status-Boleto", "2");
                Texto(response, 200, "application/pdf", "");
            }
            else if (caminho.StartsWith("/api/stellantis/"))
                Json(response, 401, new { result = (string)null, error = "Acesso negado" });
            else if (caminho.StartsWith("/api/autoauth/"))
                // 2: login refused (not authenticated, for logout).
                Json(response, 450, new { errorCode = 2 });
            else
                Texto(response, 404, "text/plain", "");
        }

        static void Cliente(HttpListenerRequest request, HttpListenerResponse response, string acao)
        {
            if (!int.TryParse(request.Cookies["sessao"]?.Value, out var serial))
            {
                Json(response, 401, new { ok = false });
                return;
            }
            var hoje = DateTime.Today;
            var vencimento = hoje.AddDays(10);
            switch (acao)
            {
                case "dadoscadastro":
                    Json(response, 200, new { temporarioAtivo = false, permitirLiberarTemporario = true, temporarioUsado = false, creditoRecorrente = false });
                    break;
                case "habilitacoes":
                    Json(response, 200, new { habilitacoes = new[] { new { data = hoje.AddYears(-1), nome = "Scanner Diesel", validade = hoje.AddDays(-1), ativo = false } } });
                    break;
                case "listarfaturas":
                    Json(response, 200, new[] { new { oid = fatura, serial, vencimento = new { ano = vencimento.Year, mes = vencimento.Month, dia = vencimento.Day },
                        tipo = 0, plano = "Mensal", desconto = 0m, valor = 99.90m, creditoRecorrente = false, boleto = false } });
                    break;
                case "liberartemporario":
                    Json(response, 200, new { ok = false });
                    break;
            }
        }

        /// <summary>The version files of the folder (&lt;version&gt;.json), oldest first.</summary>
        static List<(Version Versao, string Arquivo)> Versoes()
        {
            var versoes = new List<(Version, string)>();
            if (pastaVersoes != null && Directory.Exists(pastaVersoes))
                foreach (var arquivo in Directory.GetFiles(pastaVersoes, "*.json"))
                    if (Version.TryParse(Path.GetFileNameWithoutExtension(arquivo), out var versao))
                        versoes.Add((versao, arquivo));
            return versoes.OrderBy(v => v.Item1).ToList();
        }

        static void Arquivo(HttpListenerResponse response, string arquivo)
        {
            if (arquivo == null)
                Texto(response, 404, "text/plain", "");
            else
                Texto(response, 200, "application/json", File.ReadAllText(arquivo));
        }

        static void Json(HttpListenerResponse response, int status, object valor) =>
            Texto(response, status, "application/json", JsonSerializer.Serialize(valor));

        static void Texto(HttpListenerResponse response, int status, string tipo, string texto)
        {
            var bytes = Encoding.UTF8.GetBytes(texto);
            response.StatusCode = status;
            response.ContentType = tipo + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
