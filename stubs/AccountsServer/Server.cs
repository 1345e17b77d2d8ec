// Stand-in for the TELBEZO accounts web API, written for this project from its callers: the accounts client's proxies
// (007: AppProxy, UserAccountProxy) as the AD Synchronizer (003) calls them, and the accounts client's bulk import
// (TELBEZO.Accounts.Api.Client, TELBEZO.Client/Accounts.cs). It serves on http://127.0.0.1:<port>/, with its state
// (State.cs) in memory and in a JSON file, written after every change. Any path may come before these routes, so the
// base address that the client is given may end in a path of its own:
//   POST .../version/check/      a ProductVersion: is it the latest, the lowest version accepted, a message
//   GET  .../version/download/   the latest version's file name and the address the server serves it at
//   GET  .../files/<file name>   the installer (the release's DownloadFile)
//   POST .../s652/s666/          a login (ValidateUserAccountLoginRequest): the account's id, or an error when the
//                                e-mail and password are not an account's or (MustBeCompanyAdmin) the account is not
//                                a company administrator. s652 and s666 are the hidden route segments as the client's
//                                string stand-in (007 ConstantStrings) names them.
//   POST .../users/import        an xlsx workbook (Import.cs), with the importing user's id in the UserId header
//   GET  .../users/, .../groups/   what the imports kept
// Errors are answered as the client reads them: 404 for an unknown route or file, else a JSON
// TELBEZOAccountErrorMessage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using TELBEZO.Account.Data.Models;
using TELBEZO.Account.Data.Requests;

namespace AccountsServer
{
    public class Server : IDisposable
    {
        /// <summary>
        /// The request header that carries the id of the user calling the service (as the accounts client sends it).
        /// </summary>
        public const string UserIdHeader = "UserId";

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _stateFile;
        private readonly object _lock = new object();

        public Server(int port, string stateFile)
        {
            _stateFile = Path.GetFullPath(stateFile);
            State = State.Load(_stateFile);
            State.Save(_stateFile);
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
        }

        public string Url { get; }

        /// <summary>
        /// The state served (lock the server's requests out with Lock before reading it while it serves).
        /// </summary>
        public State State { get; }

        public object Lock
        {
            get { return _lock; }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); } catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            var segments = request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            try
            {
                lock (_lock)
                {
                    Route(context, request.HttpMethod.ToUpperInvariant(), segments);
                }
            }
            catch (Exception ex)
            {
                Error(context, HttpStatusCode.InternalServerError, ex.Message, ex);
            }
        }

        private void Route(HttpListenerContext context, string method, string[] s)
        {
            if (method == "POST" && EndsWith(s, "version", "check"))
            {
                var version = Read<ProductVersion>(context);
                var latest = ProductVersion.Parse(State.Product.LatestVersion);
                var minimum = string.IsNullOrWhiteSpace(State.Product.MinVersionRequired) ? null : ProductVersion.Parse(State.Product.MinVersionRequired);
                bool isLatest = version >= latest;
                string message = isLatest
                    ? "This is the latest version (" + latest + ")."
                    : "Version " + latest + " is available (this is version " + version + ").";
                Json(context, new ProductVersionInfo(isLatest, minimum, latest, message));
            }
            else if (method == "GET" && EndsWith(s, "version", "download"))
            {
                if (string.IsNullOrWhiteSpace(State.Product.FileName))
                {
                    Error(context, HttpStatusCode.BadRequest, "No download is offered.", null);
                    return;
                }

                // The installer is served beside these routes: the same base address, then files/<name>.
                string path = "/" + string.Join("/", s.Take(s.Length - 2).Select(Uri.EscapeDataString).Concat(new[] { "files", Uri.EscapeDataString(State.Product.FileName) }));
                string address = context.Request.Url.GetLeftPart(UriPartial.Authority) + path;
                Json(context, new ProductDownloadInfo(ProductVersion.Parse(State.Product.LatestVersion), State.Product.FileName, address));
            }
            else if (method == "GET" && s.Length >= 2 && s[s.Length - 2].Equals("files", StringComparison.OrdinalIgnoreCase))
            {
                string file = DownloadFile();
                if (file == null || !s[s.Length - 1].Equals(State.Product.FileName, StringComparison.OrdinalIgnoreCase) || !File.Exists(file))
                {
                    NotFound(context);
                    return;
                }

                Reply(context, HttpStatusCode.OK, "application/octet-stream", File.ReadAllBytes(file));
            }
            else if (method == "POST" && EndsWith(s, "s652", "s666"))
            {
                var login = Read<ValidateUserAccountLoginRequest>(context);
                var account = login == null ? null : State.Accounts.FirstOrDefault(a =>
                    string.Equals(a.Email, login.Email, StringComparison.OrdinalIgnoreCase) && a.Password == login.Password);
                if (account == null)
                {
                    Error(context, HttpStatusCode.Unauthorized, "The e-mail address or the password is not valid.", null);
                }
                else if (login.MustBeCompanyAdmin && !account.IsCompanyAdmin)
                {
                    Error(context, HttpStatusCode.Forbidden, "The account " + account.Email + " is not a company administrator.", null);
                }
                else
                {
                    Json(context, account.Id);
                }
            }
            else if (method == "POST" && EndsWith(s, "users", "import"))
            {
                Guid userId;
                if (!Guid.TryParse(context.Request.Headers[UserIdHeader], out userId) || userId == Guid.Empty)
                {
                    Error(context, HttpStatusCode.Unauthorized, "The importing user is not signed in.", null);
                    return;
                }

                byte[] workbook;
                using (var body = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(body);
                    workbook = body.ToArray();
                }

                ImportRecord record;
                try
                {
                    record = Import.Run(State, workbook, userId);
                }
                catch (InvalidDataException ex)
                {
                    Error(context, HttpStatusCode.BadRequest, ex.Message, null);
                    return;
                }

                State.Save(_stateFile);
                Json(context, record);
            }
            else if (method == "GET" && EndsWith(s, "users"))
            {
                Json(context, State.Users);
            }
            else if (method == "GET" && EndsWith(s, "groups"))
            {
                Json(context, State.Groups);
            }
            else
            {
                NotFound(context);
            }
        }

        /// <summary>
        /// The release's installer: its path as the state gives it, from the state file's folder.
        /// </summary>
        private string DownloadFile()
        {
            if (string.IsNullOrWhiteSpace(State.Product.DownloadFile))
            {
                return null;
            }

            return Path.Combine(Path.GetDirectoryName(_stateFile), State.Product.DownloadFile);
        }

        private static bool EndsWith(string[] segments, params string[] route)
        {
            if (segments.Length < route.Length)
            {
                return false;
            }

            for (int i = 0; i < route.Length; i++)
            {
                if (!segments[segments.Length - route.Length + i].Equals(route[i], StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        private static T Read<T>(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
            }
        }

        private static void Json(HttpListenerContext context, object value)
        {
            Reply(context, HttpStatusCode.OK, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));
        }

        private static void Error(HttpListenerContext context, HttpStatusCode status, string message, Exception ex)
        {
            var error = new TELBEZOAccountErrorMessage(message, ex?.Message, ex?.StackTrace, ex?.GetType().FullName);
            Reply(context, status, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(error)));
        }

        private static void NotFound(HttpListenerContext context)
        {
            Reply(context, HttpStatusCode.NotFound, "text/plain", Encoding.UTF8.GetBytes("Not found"));
        }

        private static void Reply(HttpListenerContext context, HttpStatusCode status, string contentType, byte[] body)
        {
            try
            {
                context.Response.StatusCode = (int)status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (HttpListenerException)
            {
                // The caller went away.
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }

    public static class Program
    {
        /// <summary>
        /// AccountsServer &lt;port&gt; &lt;state file&gt;: serves on http://127.0.0.1:&lt;port&gt;/ until it is stopped; the
        /// state file (State.cs) is made when it does not exist.
        /// </summary>
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[0], out port) || port <= 0 || port > 65535)
            {
                Console.Error.WriteLine("usage: AccountsServer <port> <state file>");
                return 2;
            }

            using (var server = new Server(port, args[1]))
            {
                server.Start();
                Console.WriteLine("Accounts web API stand-in on " + server.Url + " (state: " + Path.GetFullPath(args[1]) + ")");
                Thread.Sleep(Timeout.Infinite);
            }

            return 0;
        }
    }
}
