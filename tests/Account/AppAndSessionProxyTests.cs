/*
 * Drives AppProxy and SessionProxy against a local TestServer: each step queues a JSON reply with
 * Reply, calls a proxy method and checks the last request's verb, path, user id and body with
 * AssertLast. The sync and async forms of each call are checked against the same route.
 */
using System;
using System.Threading.Tasks;
using TELBEZO.Account.Data.Models;
using TELBEZO.Account.WebAPI.Client.Proxies;
using Xunit;

namespace Program.Tests.Account
{
    public class AppAndSessionProxyTests
    {
        private readonly Guid _userId = Guid.NewGuid();

        [Fact]
        public async Task AppProxy_reads_the_version_checks_it_and_gets_the_download()
        {
            using (var server = new TestServer())
            {
                // The proxy takes an authentication scheme, the server's base address and the user
                // id that AssertLast expects on every request.
                var proxy = new AppProxy("NTLM", server.BaseUri, _userId);

                // One reply serves both the sync and async calls that follow, so a queued reply
                // stays until replaced.
                server.Reply("{\"Major\":20,\"Minor\":1,\"Build\":2,\"Revision\":0}");
                Assert.Equal(new ProductVersion(20, 1, 2), proxy.GetVersionNumber());
                server.AssertLast("GET", "/api/version/", _userId);
                Assert.Equal(new ProductVersion(20, 1, 2), await proxy.GetVersionNumberAsync());
                server.AssertLast("GET", "/api/version/", _userId);

                server.Reply("{\"IsLatest\":false,\"MinVersionRequired\":{\"Major\":21},\"Message\":\"Update\"}");
                var info = proxy.CheckVersion(new ProductVersion(20, 0, 1));
                // The version is posted as JSON with all four parts, Revision included as 0.
                Assert.Equal("{\"Major\":20,\"Minor\":0,\"Build\":1,\"Revision\":0}", server.AssertLast("POST", "/api/version/check/", _userId).Body);
                Assert.False(info.IsLatest);
                Assert.True(new ProductVersion(20, 0, 1) < info.MinVersionRequired);
                Assert.Equal("Update", (await proxy.CheckVersionAsync(new ProductVersion(21))).Message);
                server.AssertLast("POST", "/api/version/check/", _userId);

                server.Reply("{\"FileName\":\"setup.exe\",\"DownloadUri\":\"http://localhost/setup.exe\"}");
                Assert.Equal("setup.exe", proxy.GetDownloadInfo().FileName);
                server.AssertLast("GET", "/api/version/download/", _userId);
                Assert.Equal("http://localhost/setup.exe", (await proxy.GetDownloadInfoAsync()).DownloadUri);
                server.AssertLast("GET", "/api/version/download/", _userId);
            }
        }

        [Fact]
        public async Task SessionProxy_pages_the_sessions_and_asserts_one()
        {
            using (var server = new TestServer())
            {
                var proxy = new SessionProxy("NTLM", server.BaseUri, _userId);

                server.Reply("[{\"UserEmail\":\"ann@example.com\"}]");
                Assert.Equal("ann@example.com", (await proxy.GetAllAsync(2, 25))[0].UserEmail);
                // Paging goes into the query string as page and itemsPerPage.
                server.AssertLast("GET", "/api/?page=2&itemsPerPage=25", _userId);

                var sessionId = Guid.NewGuid();
                server.Reply("{\"CompanyName\":\"Acme\"}");
                Assert.Equal("Acme", (await proxy.AssertValidSessionAsync(sessionId)).CompanyName);
                // The session id is posted as a JSON string, in quotes.
                Assert.Equal("\"" + sessionId + "\"", server.AssertLast("POST", "/api/AssertValidSession/", _userId).Body);

                // Bad arguments are refused before anything is sent.
                await Assert.ThrowsAsync<ArgumentException>(() => proxy.GetAllAsync(-1, 25));
                await Assert.ThrowsAsync<ArgumentException>(() => proxy.GetAllAsync(0, -1));
                await Assert.ThrowsAsync<ArgumentException>(() => proxy.AssertValidSessionAsync(Guid.Empty));
                // Only the two valid calls reached the server.
                Assert.Equal(2, server.Requests.Count);
            }
        }
    }
}
