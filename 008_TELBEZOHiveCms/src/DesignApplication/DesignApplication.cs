using System;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// Wraps one running design program reached through its local web service; its display name is
    /// fixed once from the window title seen at construction.
    /// </summary>
    public partial class DesignApplication : NotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Timeout of the operation calls (Post/Get): they wait on work done in the design
        /// program, e.g. opening a drawing, so they get far more than the 2000 ms of the alive
        /// check.
        /// </summary>
        public static readonly TimeSpan OperationTimeout = TimeSpan.FromMinutes(5);

        private bool _bringWindowInForeground;
        private string _mainWindowTitle;
        private readonly ILogger _logger;
        private string _name;

        private readonly DesignApplicationType type;
        private readonly int version;
        private readonly int processId;
        private readonly string apiBaseUri;
        private readonly HttpClient httpClient;
        private readonly HttpClient operationHttpClient;


        public string Name
        {
            get { return _name; }
            private set { _name = value; }
        }

        public DesignApplicationType Type
        {
            get { return type; }
        }

        public int Version
        {
            get { return version; }
        }

        public int ProcessId
        {
            get { return processId; }
        }

        public string MainWindowTitle
        {
            get { return _mainWindowTitle; }
            set { _mainWindowTitle = value; }
        }

        public string ApiBaseUri
        {
            get { return apiBaseUri; }
        }

        public HttpClient HttpClient
        {
            get { return httpClient; }
        }

        /// <summary>
        /// The design program's process while it runs; null once it has exited or when the id is
        /// unknown.
        /// </summary>
        public Process ProcessObject
        {
            get
            {
                try
                {
                    var process = Process.GetProcessById(processId);
                    return process.HasExited ? null : process;
                }
                catch (ArgumentException)
                {
                    return null;
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The proxy of a running program from the data it registers with or the scanner finds:
        /// Revit's for Revit, AutoCAD's for the AutoCAD family, none (null) for another type. Its
        /// web API is at ApiBaseUri or, where none is given, at the port its process id gives
        /// (HiveCmsServiceHelper.ProcessToPortConverter, as the add-ins compute it).
        /// </summary>
        public static DesignApplication ForProgram(DesignApplicationData data, ILogger logger)
        {
            var apiBaseUri = string.IsNullOrEmpty(data.ApiBaseUri)
                ? Network.Routing.Hive_Connector_Api(data.ProcessId, string.Empty)
                : data.ApiBaseUri.TrimEnd('/') + "/";
            switch (data.Type)
            {
                case DesignApplicationType.Revit:
                    return new RevitDesignApplication(data.Version, data.ProcessId, apiBaseUri, logger);
                case DesignApplicationType.AutoCAD:
                case DesignApplicationType.BricsCad:
                    return new AcadDesignApplication(data.Type, data.Version, data.ProcessId, apiBaseUri, logger);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The process must exist when constructing: GetProcessById throws for an unknown id, so
        /// the title lookup fails before the HTTP client is built.
        /// </summary>
        public DesignApplication(DesignApplicationType type, int version, int processId, string apiBaseUri, ILogger logger)
        {
            _logger = logger;

            this.type = type;
            this.version = version;
            this.processId = processId;
            this.apiBaseUri = apiBaseUri;

            MainWindowTitle = GetMainWindowTitle(processId);
            Name = FormatName(type, version, processId, MainWindowTitle);
            // apiBaseUri must be an absolute URI ending in a slash, because request paths are
            // appended by plain string concatenation.
            httpClient = new HttpClient { BaseAddress = new Uri(this.apiBaseUri), Timeout = TimeSpan.FromMilliseconds(2000) };
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            operationHttpClient = new HttpClient { BaseAddress = new Uri(this.apiBaseUri), Timeout = OperationTimeout };
            operationHttpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// The absolute address of a route of the design program's web API: the route, with or
        /// without a leading slash, put after ApiBaseUri, e.g. "/api/revit/documents/active" gives
        /// "http://localhost:4312/api/revit/documents/active".
        /// </summary>
        protected string GetUrl(string route)
        {
            if (route == null)
                throw new ArgumentNullException(nameof(route));

            return apiBaseUri.TrimEnd('/') + "/" + route.TrimStart('/');
        }

        /// <summary>
        /// Throws an HttpRequestException that names the program, the status and the address when
        /// the response is not a 2xx one; the body the API sent, if any, ends the message.
        /// </summary>
        protected void ValidateResponseSuccess(HttpResponseMessage response)
        {
            if (response == null)
                throw new ArgumentNullException(nameof(response));

            if (response.IsSuccessStatusCode)
                return;

            string body = null;
            try
            {
                body = response.Content?.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                // The body only adds detail to the message; an unreadable one is left out.
            }

            var message = $"{Name}: {(int)response.StatusCode} {response.ReasonPhrase} from {response.RequestMessage?.RequestUri}";
            if (!string.IsNullOrWhiteSpace(body))
                message += ": " + body;

            throw new HttpRequestException(message);
        }

        /// <summary>
        /// POSTs the body as JSON (no body when null) to a route of the design program's web API
        /// and returns the response once its status is checked; the caller disposes it.
        /// </summary>
        protected async Task<HttpResponseMessage> Post(string endpoint, object body, CancellationToken cancellationToken = default(CancellationToken))
        {
            HttpContent content = body == null
                ? null
                : new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

            var response = await operationHttpClient.PostAsync(GetUrl(endpoint), content, cancellationToken);
            try
            {
                ValidateResponseSuccess(response);
            }
            catch
            {
                response.Dispose();
                throw;
            }
            return response;
        }

        /// <summary>
        /// POSTs the body as JSON and reads the JSON answer as T.
        /// </summary>
        protected async Task<T> Post<T>(string endpoint, object body, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var response = await Post(endpoint, body, cancellationToken))
            {
                return await ReadAsync<T>(response);
            }
        }

        /// <summary>
        /// GETs a route of the design program's web API and reads the JSON answer as T.
        /// </summary>
        protected async Task<T> Get<T>(string endpoint, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var response = await operationHttpClient.GetAsync(GetUrl(endpoint), cancellationToken))
            {
                ValidateResponseSuccess(response);
                return await ReadAsync<T>(response);
            }
        }

        /// <summary>
        /// An empty body (e.g. 204) gives default(T).
        /// </summary>
        private static async Task<T> ReadAsync<T>(HttpResponseMessage response)
        {
            if (response.Content == null)
                return default(T);

            var json = await response.Content.ReadAsStringAsync();
            return string.IsNullOrWhiteSpace(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Runs the action only when the process and its web service answer; otherwise returns
        /// default(T), such as null or 0, without calling it.
        /// </summary>
        protected async Task<T> ExecutionStrategy<T>(Func<Task<T>> action, bool bringWindowInForeground = false)
        {
            // Stored in a field that VerifyAvailabilityAsync reads, so overlapping calls on one
            // instance can overwrite each other's choice.
            _bringWindowInForeground = bringWindowInForeground;

            if (!await VerifyAvailabilityAsync())
                return default(T);

            T result = await action();

            return result;
        }

        private void WakeupWindow()
        {
            // An empty path from the WMI lookup yields no parts, so the empty path itself is
            // logged as the name.
            var exePath = GetExePathFromProcessId();
            string[] parts = exePath.Split(new[] {@"\"}, StringSplitOptions.RemoveEmptyEntries);
            string exeName = parts.Length > 0 ? parts[parts.Length - 1] : exePath;
            _logger.LogDebug("Sending " + exeName + " to front", false);
        }

        /// <summary>
        /// True only if the process id still resolves and the alive endpoint answers with a 2xx
        /// status; a missing process is logged and gives false.
        /// </summary>
        protected async Task<bool> VerifyAvailabilityAsync()
        {
            Process process = null;
            try
            {
                process = Process.GetProcessById(processId);
            }
            catch (Exception ex)
            {
                _logger.LogException(ex, false);
            }
            if (process == null)
                return false;

            // Uses the 2000 ms timeout set in the constructor; a timeout or connection failure
            // throws out of this method instead of returning false.
            var response = await httpClient.GetAsync(new Uri(apiBaseUri + "api/design-application/available"));
            if (!response.IsSuccessStatusCode)
                return false;

            if (_bringWindowInForeground)
            {
                SetAsActive();
                WakeupWindow();
            }
            return true;
        }

        /// <summary>
        /// Exactly one flag is true, matching Type; an unlisted type leaves all flags false and
        /// sends only the id.
        /// </summary>
        private void SetAsActive()
        {
            var res = new AppSetAsActive
            {
                studio = Type == DesignApplicationType.Studio,
                svf = Type == DesignApplicationType.StudioView,
                sacad = Type == DesignApplicationType.SolidACAD,
                sact = Type == DesignApplicationType.SolidACT,
                revit = Type == DesignApplicationType.Revit,
                scsv = Type == DesignApplicationType.StudioCSV,
                id = (uint)ProcessId,
            };
            string json = Serializer<AppSetAsActive>.Serialize(res);

            HttpContent sendData = new StringContent(json, Encoding.UTF8, "application/json");
            // Not awaited, so the request runs on its own and its result or failure is not
            // observed here.
            httpClient.PostAsync(ApiBaseUri + "hivecms/design/set-as-active", sendData);
        }

        private string GetMainWindowTitle(int processId)
        {
            Process process = Process.GetProcessById(processId);
            if (process == null)
                return string.Empty;
            // The title is read once at construction, so later changes to the window title are not
            // reflected in Name.
            return string.IsNullOrEmpty(process.MainWindowTitle) ? string.Empty : process.MainWindowTitle;
        }

        /// <summary>
        /// Only Studio, AutoCAD and Revit names use the window title; the others, or an empty
        /// cleaned title, fall back to the process id, e.g. "Revit 2020 (PID: 4312)".
        /// </summary>
        private string FormatName(DesignApplicationType type, int version, int processId, string mainWindowTitle)
        {
            switch (type)
            {
                case DesignApplicationType.Studio:
                {
                    string formattedMainWindowTitle = FormatMainWindowName(mainWindowTitle);

                    return string.IsNullOrEmpty(formattedMainWindowTitle)
                        ? $"Studio v{version} (PID: {processId})"
                        : $"Studio v{version} - {formattedMainWindowTitle}";
                }
                case DesignApplicationType.StudioView:
                {
                    return $"Studio View v{version} (PID: {processId})";
                }
                case DesignApplicationType.SolidACAD:
                {
                    string formattedMainWindowTitle = FormatMainWindowName(mainWindowTitle);

                    return string.IsNullOrEmpty(formattedMainWindowTitle)
                        ? $"AutoCAD {version} (PID: {processId})"
                        : $"AutoCAD {version} - {formattedMainWindowTitle}";
                }
                case DesignApplicationType.SolidACT:
                {
                    return $"Solid ACT {version} (PID: {processId})";
                }
                case DesignApplicationType.Revit:
                {
                    string formattedMainWindowTitle = FormatMainWindowName(mainWindowTitle);

                    return string.IsNullOrEmpty(formattedMainWindowTitle)
                        ? $"Revit {version} (PID: {processId})"
                        : $"Revit {version} - {formattedMainWindowTitle}";
                }
                case DesignApplicationType.StudioCSV:
                {
                    return $"Studio CSV v{version} (PID: {processId})";
                }
                default:
                {
                    return $"{type.ToString()} v{version} (PID: {processId})";
                }
            }
        }

        /// <summary>
        /// Example: "House.rvt - Revit" becomes " - Revit". ipt\.locked comes before ipt so the
        /// whole double extension is removed.
        /// </summary>
        private string FormatMainWindowName(string name)
        {
            // remove extensions
            string extensionPattern = @"\b\w+\." + // match word and dot
                                      "(" + // begin OR list of extensions
                                      "rvt|" + // match the revit extension
                                      "dwg|" + // match the dwg extension
                                      "dxf|" + // match the dxf extension
                                      @"ipt\.locked|" + // match the ipt.locked extension
                                      "ipt" + // match the ipt extension
                                      @")\b"; // end OR list of extentions

            string emptyString = string.Empty;
            // name must not be null, since Regex.Replace throws on a null input.
            return Regex.Replace(name, extensionPattern, emptyString);
        }

        public override string ToString()
        {
            return Name;
        }

        public string GetExePathFromProcessId()
        {
            // ProcessId is an int, so concatenating it into the WQL query cannot inject other
            // text.
            string query = @"SELECT ExecutablePath, ProcessID FROM Win32_Process WHERE ProcessID = " + ProcessId;
            var searcher = new System.Management.ManagementObjectSearcher(query);
            var processList = searcher.Get();
            foreach (var obj in processList)
            {
                if (obj["ExecutablePath"] != null)
                    return obj["ExecutablePath"].ToString();
            }
            // An empty string means no process matched or its path was not readable.
            return "";
        }

        /// <summary>
        /// Equality ignores ProcessId, but the default name for a type carries the PID, so only
        /// instances whose cleaned titles match compare equal across processes. GetHashCode is not
        /// overridden, so hash-based collections do not use this rule.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as DesignApplication;
            if (other == null)
            {
                return false;
            }

            return this.Name == other.Name
                && this.Type == other.Type
                && this.Version == other.Version;
        }

        /// <summary>
        /// https://docs.microsoft.com/en-us/dotnet/standard/garbage-collection/unmanaged
        /// </summary>
        public void Dispose()
        {
            // Disposes the HTTP client; any later request through this instance throws
            // ObjectDisposedException.
            httpClient.Dispose();
            operationHttpClient.Dispose();
            _logger.LogDebug(Name + " being disposed of.", false);
        }
    }
}
