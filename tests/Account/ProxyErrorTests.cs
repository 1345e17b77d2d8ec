/*
 * Checks that the account proxies reject bad constructor arguments, and that a failed HTTP reply
 * from a TestServer becomes an exception. The exception's message is picked from the reply's
 * status and body.
 */
using System;
using System.Security.Authentication;
using System.Threading.Tasks;
using TELBEZO.Account.Data.Exceptions;
using TELBEZO.Account.WebAPI.Client.Proxies;
using Xunit;

namespace Program.Tests.Account
{
    public class ProxyErrorTests
    {
        [Fact]
        public void A_proxy_needs_the_NTLM_key_and_an_address()
        {
            // Only "NTLM" in that exact case is accepted as the key: lower-case "ntlm" and null
            // both throw AuthenticationException. A blank address with a valid key throws
            // ArgumentNullException instead.
            Assert.Throws<AuthenticationException>(() => new AppProxy("ntlm", "http://127.0.0.1:1/api", Guid.Empty));
            Assert.Throws<AuthenticationException>(() => new UserGroupProxy(null, "http://127.0.0.1:1/api", Guid.Empty));
            Assert.Throws<ArgumentNullException>(() => new SessionProxy("NTLM", " ", Guid.Empty));
        }

        [Fact]
        public async Task Failed_replies_raise_the_service_message()
        {
            using (var server = new TestServer())
            {
                var proxy = new AppProxy("NTLM", server.BaseUri, Guid.NewGuid());

                // For a 404 the body's Message is ignored and the exception carries a fixed text.
                server.Reply("{\"Message\":\"ignored\"}", 404);
                Assert.Equal("The requested resource does not exist.", (await Assert.ThrowsAsync<TelbezoAccountException>(() => proxy.GetVersionNumberAsync())).Message);

                server.Reply("{\"Message\":\"The version is not known\",\"ExceptionMessage\":\"detail\"}", 400);
                Assert.Equal("The version is not known", (await Assert.ThrowsAsync<TelbezoAccountException>(() => proxy.GetVersionNumberAsync())).Message);

                // A blank Message falls back to ExceptionMessage.
                server.Reply("{\"Message\":\" \",\"ExceptionMessage\":\"Database offline\"}", 500);
                Assert.Equal("Database offline", (await Assert.ThrowsAsync<TelbezoAccountException>(() => proxy.GetDownloadInfoAsync())).Message);

                // A body that is not JSON becomes the message of a plain Exception;
                // ThrowsAsync<Exception> requires that exact type, not a subclass.
                server.Reply("<h1>Server Error</h1>", 500, "text/html; charset=utf-8");
                Assert.Equal("<h1>Server Error</h1>", (await Assert.ThrowsAsync<Exception>(() => proxy.GetDownloadInfoAsync())).Message);
            }
        }
    }
}
