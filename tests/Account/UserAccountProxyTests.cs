/*
 * Drives UserAccountProxy against a TestServer. For each call it checks the verb, route and body
 * sent, the headers checked by AssertLast, and that the reply body is parsed into the returned
 * value. It also checks that blank keys return null without any request, and that null or invalid
 * login requests are refused before sending. Each test starts its own server, so request counts
 * begin at zero.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TELBEZO.Account.Data.Models;
using TELBEZO.Account.Data.Requests;
using TELBEZO.Account.WebAPI.Client.Factories;
using TELBEZO.Account.WebAPI.Client.Proxies;
using Xunit;

namespace Program.Tests.Account
{
    // The hidden route segments are the placeholders of the ConstantStrings stand-in ("s" + id).
    public class UserAccountProxyTests
    {
        /// <summary>
        /// _userId is given to the proxy and must come back in every request's UserId header; _id
        /// is only used as a key in routes.
        /// </summary>
        private readonly Guid _userId = Guid.NewGuid();
        private readonly Guid _id = Guid.NewGuid();
        private const string Email = "ann@acme.example";

        [Fact]
        public async Task Lookups_send_their_routes_and_blank_keys_send_nothing()
        {
            using (var server = new TestServer())
            {
                var proxy = new UserAccountProxy("NTLM", server.BaseUri, _userId);

                // A bare JSON number is enough for an int result; the key comes before the route's
                // trailing segment.
                server.Reply("42");
                Assert.Equal(42, await proxy.GetIdAsync(Email));
                server.AssertLast("GET", "/api/" + Email + "/s1022/", _userId);

                server.Reply("\"" + Email + "\"");
                Assert.Equal(Email, await proxy.GetEmailAsync(_id));
                server.AssertLast("GET", "/api/" + _id + "/s1030/", _userId);

                // One reply serves all four lookups; the sync and async forms must hit the same
                // route, keyed by id for GetById and by address for GetByEmail.
                server.Reply("{\"Email\":\"" + Email + "\",\"RoleID\":2}");
                Assert.Equal(Email, proxy.GetById(_id).Email);
                server.AssertLast("GET", "/api/" + _id + "/", _userId);
                Assert.Equal(Email, (await proxy.GetByIdAsync(_id)).Email);
                server.AssertLast("GET", "/api/" + _id + "/", _userId);
                Assert.Equal(2, proxy.GetByEmail(Email).RoleID);
                server.AssertLast("GET", "/api/" + Email + "/", _userId);
                Assert.Equal(2, (await proxy.GetByEmailAsync(Email)).RoleID);
                server.AssertLast("GET", "/api/" + Email + "/", _userId);

                server.Reply("[{\"Email\":\"" + Email + "\"}]");
                // The filters go in the POST body, not the route. Deserializing the body checks
                // both the CompanyId from the constructor and IsCompanyAdmin set afterwards.
                Assert.Single(await proxy.GetAllAsync(new UserAccountFilters(7) { IsCompanyAdmin = true }));
                var filters = JsonConvert.DeserializeObject<UserAccountFilters>(server.AssertLast("POST", "/api/s1006/", _userId).Body);
                Assert.Equal(7, filters.CompanyId);
                Assert.True(filters.IsCompanyAdmin);

                server.Reply("true");
                Assert.True(await proxy.IsCompanyAdminAsync(_id));
                server.AssertLast("GET", "/api/" + _id + "/s1044/", _userId);

                // DateTime equality compares only ticks, so whatever Kind the parser gives the
                // offset-free value does not matter.
                server.Reply("\"2026-01-02T03:04:05\"");
                Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), await proxy.GetLastLoginDateAsync(Email));
                server.AssertLast("GET", "/api/" + Email + "/s1074/", _userId);

                server.Reply("[{\"Name\":\"Sales\"}]");
                Assert.Equal("Sales", (await proxy.GetUserGroupsAsync(_id))[0].Name);
                server.AssertLast("GET", "/api/" + _id + "/s454/", _userId);
                // The Guid and string overloads put their key before the same segment.
                Assert.Equal("Sales", (await proxy.GetUserGroupsAsync(Email))[0].Name);
                server.AssertLast("GET", "/api/" + Email + "/s454/", _userId);

                // The count taken here must not change: Guid.Empty, blank, empty or null keys
                // return null without sending anything.
                int sent = server.Requests.Count;
                Assert.Null(proxy.GetById(Guid.Empty));
                Assert.Null(await proxy.GetByIdAsync(Guid.Empty));
                Assert.Null(proxy.GetByEmail(" "));
                Assert.Null(await proxy.GetByEmailAsync(null));
                Assert.Null(await proxy.GetUserGroupsAsync(Guid.Empty));
                Assert.Null(await proxy.GetUserGroupsAsync(""));
                // Unlike the lookups above, a blank address here throws rather than returning
                // null, and still sends nothing.
                await Assert.ThrowsAsync<ArgumentNullException>(() => proxy.GetLastLoginDateAsync(" "));
                Assert.Equal(sent, server.Requests.Count);
            }
        }

        [Fact]
        public async Task Login_validate_and_logout_post_their_requests()
        {
            using (var server = new TestServer())
            {
                var proxy = new UserAccountProxy("NTLM", server.BaseUri, _userId);

                // A Guid result comes back as a JSON string, hence the quotes.
                server.Reply("\"" + _id + "\"");
                var validate = new ValidateUserAccountLoginRequest { Email = Email, Password = "secret1", MustBeCompanyAdmin = true };
                Assert.Equal(_id, proxy.ValidateLogin(validate));
                // The validation route has two segments below /api/, while login posts to the
                // first alone.
                var posted = JsonConvert.DeserializeObject<ValidateUserAccountLoginRequest>(server.AssertLast("POST", "/api/s652/s666/", _userId).Body);
                Assert.Equal(Email, posted.Email);
                Assert.True(posted.MustBeCompanyAdmin);

                server.Reply("{\"SessionId\":9,\"User\":{\"Email\":\"" + Email + "\"}}");
                // The reply's SessionId and nested User are mapped onto the result; the password
                // is checked by deserializing the posted body.
                var result = await proxy.LoginAsync(new LoginRequest(Email, "secret1", ClientInfoFactory.CreateInstance(3, new ProductVersion(20))));
                Assert.Equal(9, result.SessionId);
                Assert.Equal("secret1", JsonConvert.DeserializeObject<LoginRequest>(server.AssertLast("POST", "/api/s652/", _userId).Body).Password);

                var sessionId = Guid.NewGuid();
                // An empty 200 body is enough for LogoutAsync; the session id is posted as a JSON
                // string, so the body is the quoted Guid.
                server.Reply("");
                await proxy.LogoutAsync(sessionId);
                Assert.Equal("\"" + sessionId + "\"", server.AssertLast("POST", "/api/s1108/", _userId).Body);

                // A missing or invalid request is refused before anything is sent.
                int sent = server.Requests.Count;
                Assert.Throws<ArgumentNullException>(() => proxy.ValidateLogin(null));
                await Assert.ThrowsAsync<ArgumentNullException>(() => proxy.LoginAsync(null));
                // An address that is not an e-mail fails data-annotation validation on the client,
                // throwing ValidationException with no request sent.
                await Assert.ThrowsAsync<ValidationException>(() => proxy.LoginAsync(new LoginRequest("not-an-email", "secret1", ClientInfoFactory.CreateInstance(3, new ProductVersion(20)))));
                Assert.Equal(sent, server.Requests.Count);
            }
        }
    }
}
