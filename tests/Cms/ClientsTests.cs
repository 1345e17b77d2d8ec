using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared.Requests;
using Program.Tests.Account;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The CMS program's clients, built as the program builds them (a HiveCmsHttpClient on the server's address,
    /// the sign-in tools), against a small HTTP server on 127.0.0.1 that records each request and answers JSON.
    /// The server's address has a path ("/cms", no trailing slash): the clients' relative routes go under it.
    /// </summary>
    public class ClientsTests : IDisposable
    {
        private readonly TestServer _server = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly IAuthenticationTools _auth;

        public ClientsTests()
        {
            var root = _server.BaseUri.Substring(0, _server.BaseUri.Length - "api".Length);
            _http = new HiveCmsHttpClient(root + "cms");
            var auth = new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            // The program signs in before it uses the clients.
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            _auth = auth;
        }

        public void Dispose()
        {
            _http.Dispose();
            _server.Dispose();
        }

        [Fact]
        public async Task Library_client_renames_a_library()
        {
            var libraryId = Guid.NewGuid();
            var update = Make<UpdateLibraryRequest>("{\"Name\":\"Windows\"}");
            _server.Reply("{\"Name\":\"Windows\"}");
            Assert.Equal("Windows", Member(await new LibraryClient(_http, _auth).UpdateAsync(libraryId, update), "Name"));
            AssertJson(JsonConvert.SerializeObject(update), Sent("PATCH", "/cms/api/Library/" + libraryId).Body);
        }

        [Fact]
        public async Task Feedback_client_puts_the_feedback()
        {
            var request = new SubmitFeedbackRequest { ApplicationName = "HIVE CMS" };
            _server.Reply("");
            await new FeedbackClient(_http, _auth).SubmitFeedbackAsync(request);
            var body = JObject.Parse(Sent("PUT", "/cms/Feedback").Body);
            Assert.Equal("HIVE CMS", (string)body["ApplicationName"]);
        }

        /// <summary>
        /// The last request: its verb and its path and query (compared unescaped).
        /// </summary>
        private TestServer.Request Sent(string method, string pathAndQuery)
        {
            var last = _server.Last;
            Assert.Equal(method + " " + pathAndQuery, last.Method + " " + Uri.UnescapeDataString(last.PathAndQuery));
            return last;
        }

        private static void AssertJson(string expected, string actual)
        {
            Assert.True(JToken.DeepEquals(JToken.Parse(expected), JToken.Parse(actual)), "expected " + expected + ", sent " + actual);
        }

        private static T Make<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// A member of a parsed reply, as text.
        /// </summary>
        private static string Member(object value, string name)
        {
            return (string)JObject.FromObject(value)[name];
        }
    }
}
