using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Program.Tests.Account;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Revit.Configuration.ParameterMapping;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The welcome screen of HIVE CMS (issue 17, slice WelcomeAddContent) through its view model, on the program's
    /// library client and library cache over CMS servers stood in by TestServers (one answers the library client,
    /// one the cache's reload): creating the first library and moving on to add content. The cache folder is a
    /// temporary one (XDG_CONFIG_HOME), so these run in the About tests' collection, which sets it too.
    /// </summary>
    [Collection(nameof(AboutViewModelTests))]
    public class WelcomeAddContentViewModelTests : IDisposable
    {
        private readonly TestServer _cms = new TestServer();
        private readonly TestServer _cacheCms = new TestServer();
        private readonly List<HiveCmsHttpClient> _http = new List<HiveCmsHttpClient>();
        private readonly string _temp = Path.Combine(Path.GetTempPath(), "CmsWelcome_" + Guid.NewGuid().ToString("N"));
        private readonly string _config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly List<string> _shown = new List<string>();
        private readonly List<string> _logged = new List<string>();
        private readonly List<object> _views = new List<object>();

        public WelcomeAddContentViewModelTests()
        {
            Directory.CreateDirectory(_temp);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_temp, "config"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _config);
            _http.ForEach(h => h.Dispose());
            _cms.Dispose();
            _cacheCms.Dispose();
            try { Directory.Delete(_temp, true); } catch (IOException) { }
        }

        private LibraryClient Libraries(TestServer server)
        {
            var root = server.BaseUri.Substring(0, server.BaseUri.Length - "api".Length);
            var http = new HiveCmsHttpClient(root + "cms");
            _http.Add(http);
            var auth = new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            server.Requests.Clear();
            return new LibraryClient(http, auth);
        }

        /// <summary>
        /// The welcome view model as the container fills it: the program's library client, the library cache on
        /// its own server, an exception handler and an application state that record what they are told.
        /// </summary>
        private WelcomeViewModel Welcome(out LibraryCache cache)
        {
            var handler = Fake<IExceptionHandler>.Create(c =>
            {
                if (c.MethodName == "Handle") _shown.Add((string)c.InArgs[0]);
                if (c.MethodName == "Log") _logged.Add(((Exception)c.InArgs[0]).Message + " / " + c.InArgs[1]);
                return null;
            });
            var libraries = Libraries(_cms);
            var libraryCache = cache = new LibraryCache(Libraries(_cacheCms), handler);
            return new WelcomeViewModel(null)
            {
                Client = Fake<IHiveCmsClient>.Create(c => c.MethodName == "get_Libraries" ? libraries : null),
                Cache = Fake<ICacheManager>.Create(c => c.MethodName == "get_Libraries" ? libraryCache : null),
                ExceptionHandler = handler,
                App = Fake<IApplicationState>.Create(c =>
                {
                    if (c.MethodName == "set_ActiveView") _views.Add(c.InArgs[0]);
                    return null;
                }),
            };
        }

        private static string CacheFolder() => TELBEZO.Hive.Cms.Core.Configuration.CacheFolderPath;

        // ---- Welcome / first library (job #27) ----

        [Fact]
        public async Task Create_library_empties_the_cache_creates_the_library_on_the_server_and_add_content_moves_on()
        {
            var id = Guid.NewGuid();
            Directory.CreateDirectory(Path.Combine(CacheFolder(), "Contents"));
            File.WriteAllBytes(Path.Combine(CacheFolder(), "Contents", "Door.rfa"), new byte[100]);
            File.WriteAllText(Path.Combine(CacheFolder(), "RevitParameterMapping.json"), "{\"Doors\":{\"Families\":[{\"Parameters\":[{\"Name\":\"Width\",\"IsImported\":true}]}]}}");
            _cms.Reply("{\"Id\":\"" + id + "\",\"Name\":\"Library 1\"}");
            _cacheCms.Reply("[{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"Public\"},{\"Id\":\"" + id + "\",\"Name\":\"Library 1\"}]");
            var welcome = Welcome(out var cache);

            await ((AsyncCommand)welcome.CreateLibraryCommand).ExecuteAsync(null);

            // The cache is emptied first, the mapping file with it, so no parameter is mapped.
            Assert.Empty(Directory.EnumerateFileSystemEntries(CacheFolder()));
            Assert.Empty(ParameterMappingCollection.Instance);
            // The library is created on the server, and the user's libraries are read again with it.
            Assert.Equal("POST /cms/api/Library/", _cms.Last.Method + " " + _cms.Last.PathAndQuery);
            Assert.Equal("{}", _cms.Last.Body);
            Assert.Equal("GET /cms/api/Library/my", _cacheCms.Last.Method + " " + _cacheCms.Last.PathAndQuery);
            Assert.Equal(new[] { "Public", "Library 1" }, cache.Select(l => l.Name));
            Assert.True(welcome.IsLibraryCreated);
            Assert.Empty(_shown);

            // With a library to add into, add content moves the program to its add-contents view.
            welcome.AddContentCommand.Execute(null);
            Assert.Equal(new object[] { ActiveView.AddContents }, _views);
        }

        /// <summary>
        /// The server refusing the library: the user is told its error and it is logged, the libraries are not read
        /// again and add content, with no library, stays. A library created but not among the user's libraries
        /// is not taken as created.
        /// </summary>
        [Fact]
        public async Task Create_library_refused_or_not_among_the_users_libraries()
        {
            _cms.Reply("{\"Message\":\"No licence\"}", 403);
            var welcome = Welcome(out var cache);

            await ((AsyncCommand)welcome.CreateLibraryCommand).ExecuteAsync(null);

            Assert.Single(_cms.Requests);
            Assert.Empty(_cacheCms.Requests);
            Assert.Single(_shown);
            Assert.Contains("403", _shown[0]);
            Assert.Equal(new[] { _shown[0] + " / creating the first library" }, _logged);
            welcome.AddContentCommand.Execute(null);
            Assert.Empty(_views);
            Assert.False(welcome.IsLibraryCreated);

            _cms.Reply("{\"Id\":\"" + Guid.NewGuid() + "\",\"Name\":\"Library 1\"}");
            _cacheCms.Reply("[]");
            await ((AsyncCommand)welcome.CreateLibraryCommand).ExecuteAsync(null);
            Assert.Equal("GET /cms/api/Library/my", _cacheCms.Last.Method + " " + _cacheCms.Last.PathAndQuery);
            Assert.False(welcome.IsLibraryCreated);
            Assert.Single(_shown);
        }

        /// <summary>
        /// An implementation of interface T whose calls all go to one handler (null gives the type's default).
        /// </summary>
        private sealed class Fake<T> : RealProxy where T : class
        {
            private readonly Func<IMethodCallMessage, object> _handler;

            private Fake(Func<IMethodCallMessage, object> handler) : base(typeof(T)) { _handler = handler; }

            public static T Create(Func<IMethodCallMessage, object> handler) => (T)new Fake<T>(handler).GetTransparentProxy();

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                var result = _handler(call);
                var returnType = ((MethodInfo)call.MethodBase).ReturnType;
                if (result == null && returnType.IsValueType && returnType != typeof(void))
                    result = Activator.CreateInstance(returnType);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
