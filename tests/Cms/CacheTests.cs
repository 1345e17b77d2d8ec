using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared.Models;
using Program.Tests.Account;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// HIVE CMS's caches (008 src/Cache): the lookup caches reloading through their clients from a CMS
    /// server (a TestServer on 127.0.0.1), and the content cache on disk.
    /// </summary>
    public class CacheTests
    {
        /// <summary>
        /// The AutoCAD category cache reloads through AcadCategoryService (GET /api/acadcategory/) into
        /// its observable list, replacing what it held, and keeps its items when the server fails.
        /// </summary>
        [Fact]
        public async Task LookupCacheRefreshLoadsThroughItsClient()
        {
            using (var server = new TestServer())
            {
                var handler = new Recorder<IExceptionHandler>();
                var client = BuildClient<AcadCategoryService>(server, handler);
                var cache = new AcadCategoryCache(client, handler.Instance);
                int resets = 0;
                cache.CollectionChanged += (s, e) => resets++;

                server.Reply("[{\"Id\":1,\"Name\":\"Blocks\"},{\"Id\":2,\"Name\":\"Details\"}]");
                await cache.RefreshAsync();

                Assert.Equal("GET /api/acadcategory/", server.Last.Method + " " + server.Last.PathAndQuery);
                Assert.Equal(new[] { "Blocks", "Details" }, cache.Select(c => c.Name).ToArray());
                Assert.Equal(new[] { 1, 2 }, cache.Categories.Select(c => c.Id).ToArray());
                Assert.True(cache.HasRefreshed);
                Assert.True(resets > 0);

                // A second reload replaces the items; the uploader finds a category by name.
                server.Reply("[{\"Id\":3,\"Name\":\"Symbols\"}]");
                await cache.RefreshAsync();
                Assert.Equal(new[] { "Symbols" }, cache.Select(c => c.Name).ToArray());
                Assert.NotNull(((IAcadCategoryCache)cache).Categories.FirstOrDefault(c => c.Name == "Symbols"));

                // A null reply keeps what the cache holds.
                server.Reply("null");
                await cache.RefreshAsync();
                Assert.Equal(new[] { "Symbols" }, cache.Select(c => c.Name).ToArray());

                // An error reply cannot be read as a list: the reload fails and the items stay.
                server.Reply("{\"message\":\"Internal error\"}", 500);
                await Assert.ThrowsAnyAsync<Exception>(() => cache.RefreshAsync());
                Assert.Equal(new[] { "Symbols" }, cache.Select(c => c.Name).ToArray());
                Assert.Equal(4, server.Requests.Count(r => r.PathAndQuery == "/api/acadcategory/"));
            }
        }

        /// <summary>
        /// The Revit category cache swallows a failed reload: the exception goes to the exception
        /// handler's Log and the items it held stay.
        /// </summary>
        [Fact]
        public async Task RevitCategoryCacheLogsAFailedRefreshAndKeepsItsItems()
        {
            using (var server = new TestServer())
            {
                var handler = new Recorder<IExceptionHandler>();
                var client = BuildClient<RevitCategoryClient>(server, handler);
                var cache = new RevitCategoryCache(client, handler.Instance);

                server.Reply("[{\"Name\":\"Doors\"},{\"Name\":\"Windows\"}]");
                await cache.RefreshAsync();
                Assert.Equal("GET /api/Revit/Categories/", server.Last.Method + " " + server.Last.PathAndQuery);
                Assert.Equal(new[] { "Doors", "Windows" }, cache.Select(c => c.Name).ToArray());
                Assert.Empty(handler.Calls);

                server.Reply("{\"message\":\"Internal error\"}", 500);
                await cache.RefreshAsync();
                Assert.Equal(new[] { "Doors", "Windows" }, cache.Select(c => c.Name).ToArray());
                var logged = Assert.Single(handler.Calls);
                Assert.Equal("Log", logged.Name);
                Assert.IsAssignableFrom<Exception>(logged.Args[0]);
            }
        }

        /// <summary>
        /// The library cache merges a reload by id (GET api/Library/my): libraries gone from the
        /// server are removed, known ones are replaced where they stand, new ones are appended.
        /// </summary>
        [Fact]
        public async Task LibraryCacheMergesARefreshById()
        {
            using (var server = new TestServer())
            {
                var handler = new Recorder<IExceptionHandler>();
                var cache = new LibraryCache(BuildClient<LibraryClient>(server, handler), handler.Instance);
                Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid(), d = Guid.NewGuid();

                server.Reply(Libraries(a, "A", b, "B", c, "C"));
                await cache.RefreshAsync();
                Assert.Equal("GET /api/Library/my", server.Last.Method + " " + server.Last.PathAndQuery);
                Assert.Equal(new[] { "A", "B", "C" }, cache.Select(l => l.Name).ToArray());

                server.Reply(Libraries(d, "D", c, "C2", a, "A2"));
                await cache.RefreshAsync();
                Assert.Equal(new[] { "A2", "C2", "D" }, cache.Select(l => l.Name).ToArray());

                // The cache can be reordered through its interface.
                ((ILibraryCache)cache).Move(0, 2);
                Assert.Equal(new[] { "C2", "D", "A2" }, cache.Select(l => l.Name).ToArray());
            }
        }

        private static string Libraries(params object[] idsAndNames)
        {
            var items = new List<string>();
            for (int i = 0; i < idsAndNames.Length; i += 2)
                items.Add("{\"Id\":\"" + idsAndNames[i] + "\",\"Name\":\"" + idsAndNames[i + 1] + "\"}");
            return "[" + string.Join(",", items) + "]";
        }

        /// <summary>
        /// The content cache stores a file under its name, version and unit, tells whether the cached
        /// copy is as new as the server's, and purges files older than the given number of days.
        /// </summary>
        [Fact]
        public void ContentCacheStoresChecksAndPurges()
        {
            string folder = Path.Combine(Path.GetTempPath(), "CacheTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var logger = new Recorder<TELBEZO.Hive.Cms.ILogger>();
                var cache = new ContentCache(logger.Instance);
                bool found;

                // An unknown folder is reported, and nothing is purged from it.
                cache.Initialize(Path.Combine(folder, "missing"), true, 0, out found);
                Assert.False(found);

                cache.Initialize(folder, false, 30, out found);
                Assert.True(found);

                var door = new ContentFile { FileName = "Door.rfa", FileVersion = 3, DisplayUnit = DisplayUnit.Metric, ContentType = ContentType.RFA };
                var doorImperial = new ContentFile { FileName = "Door.rfa", FileVersion = 3, DisplayUnit = DisplayUnit.Imperial, ContentType = ContentType.RFA };
                var doorNext = new ContentFile { FileName = "Door.rfa", FileVersion = 4, DisplayUnit = DisplayUnit.Metric, ContentType = ContentType.RFA };

                DateTime before = DateTime.UtcNow.AddMinutes(-5);
                Assert.False(cache.IsLatestContent(door, before));

                string path = cache.Save(door, new byte[] { 1, 2, 3 });
                Assert.Equal(folder, Path.GetDirectoryName(path));
                Assert.Equal(path, cache.GetCacheContentFilePath(door));
                Assert.StartsWith("Door (version 3) (", Path.GetFileName(path));
                Assert.EndsWith(").rfa", Path.GetFileName(path));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(path));

                // Another unit or version is another file.
                Assert.NotEqual(path, cache.GetCacheContentFilePath(doorImperial));
                Assert.NotEqual(path, cache.GetCacheContentFilePath(doorNext));
                Assert.False(cache.IsLatestContent(doorNext, before));

                // Current while the server's copy is not newer than the cached one.
                Assert.True(cache.IsLatestContent(door, before));
                Assert.False(cache.IsLatestContent(door, DateTime.UtcNow.AddMinutes(5)));

                // Link files all share one cached name.
                var link1 = new ContentFile { FileName = "a.lnk", ContentType = ContentType.LinkFile };
                var link2 = new ContentFile { FileName = "b.lnk", ContentType = ContentType.LinkFile };
                Assert.Equal(cache.GetCacheContentFilePath(link1), cache.GetCacheContentFilePath(link2));

                // Purge: files older than 7 days go, newer ones stay, subfolders included.
                string recent = cache.Save(doorNext, new byte[] { 4 });
                string oldInSub = Path.Combine(folder, "sub", "old.dwg");
                Directory.CreateDirectory(Path.GetDirectoryName(oldInSub));
                File.WriteAllBytes(oldInSub, new byte[] { 5 });
                File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddDays(-10));
                File.SetLastWriteTimeUtc(oldInSub, DateTime.UtcNow.AddDays(-8));

                cache.Initialize(folder, true, 7, out found);
                Assert.True(found);
                Assert.False(File.Exists(path));
                Assert.False(File.Exists(oldInSub));
                Assert.True(File.Exists(recent));
                Assert.False(cache.IsLatestContent(door, before));
                Assert.True(cache.IsLatestContent(doorNext, before));

                // Zero days empties the cache: the folder goes, and the next save makes it again.
                cache.Initialize(folder, true, 0, out found);
                Assert.False(Directory.Exists(folder));
                string again = cache.Save(door, new byte[] { 6 });
                Assert.True(File.Exists(again));
                Assert.Contains(logger.Calls, c => c.Name == "LogInformation");
            }
            finally
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        /// <summary>
        /// A client as the program's container builds it: each constructor parameter is taken, by type,
        /// from the HiveCmsHttpClient on the test server's address, the sign-in tools, the exception
        /// handler and a logger.
        /// </summary>
        private static T BuildClient<T>(TestServer server, Recorder<IExceptionHandler> handler)
        {
            string root = server.BaseUri.Substring(0, server.BaseUri.Length - "api".Length);
            // Matched by declared type: a recording proxy would pass as any interface.
            var pool = new KeyValuePair<Type, object>[]
            {
                new KeyValuePair<Type, object>(typeof(HiveCmsHttpClient), new HiveCmsHttpClient(root)),
                new KeyValuePair<Type, object>(typeof(AuthenticationTools),
                    new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production)),
                new KeyValuePair<Type, object>(typeof(IExceptionHandler), handler.Instance),
                new KeyValuePair<Type, object>(typeof(TELBEZO.Hive.Cms.ILogger), new Recorder<TELBEZO.Hive.Cms.ILogger>().Instance),
            };

            var constructors = typeof(T)
                .GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length);
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                var args = new object[parameters.Length];
                bool complete = true;
                for (int i = 0; i < parameters.Length && complete; i++)
                {
                    var match = pool.FirstOrDefault(p => parameters[i].ParameterType.IsAssignableFrom(p.Key));
                    if (match.Key != null)
                        args[i] = match.Value;
                    else if (parameters[i].HasDefaultValue)
                        args[i] = parameters[i].DefaultValue;
                    else
                        complete = false;
                }

                if (complete)
                    return (T)constructor.Invoke(args);
            }

            throw new InvalidOperationException("No constructor of " + typeof(T).Name + " takes what the program gives its clients.");
        }

        /// <summary>
        /// An interface that records its calls and answers with empty results (default values,
        /// completed tasks), so a test sees what a cache told its logger or exception handler.
        /// </summary>
        private sealed class Recorder<TInterface> : RealProxy where TInterface : class
        {
            public sealed class Call
            {
                public string Name;
                public object[] Args;
            }

            public readonly List<Call> Calls = new List<Call>();

            public Recorder() : base(typeof(TInterface))
            {
                Instance = (TInterface)GetTransparentProxy();
            }

            public TInterface Instance { get; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var method = (MethodInfo)call.MethodBase;
                lock (Calls)
                {
                    Calls.Add(new Call { Name = method.Name, Args = call.Args });
                }

                object result = null;
                Type type = method.ReturnType;
                if (type == typeof(Task))
                {
                    result = Task.FromResult(0);
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                {
                    Type resultType = type.GetGenericArguments()[0];
                    result = typeof(Task).GetMethod("FromResult").MakeGenericMethod(resultType)
                        .Invoke(null, new[] { resultType.IsValueType ? Activator.CreateInstance(resultType) : null });
                }
                else if (type.IsValueType && type != typeof(void))
                {
                    result = Activator.CreateInstance(type);
                }

                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
