using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.Shared.Responses;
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
        public async Task App_client_reads_the_versions_and_the_download_address()
        {
            var client = new AppClient(_http, _auth);

            _server.Reply("\"2.1.0.5\"");
            Assert.Equal(new Version(2, 1, 0, 5), await client.GetLatestVersionAsync());
            Sent("GET", "/cms/product/app/version");

            _server.Reply("\"2.0\"");
            Assert.Equal(new Version(2, 0), await client.GetMinimumSupportedVersion(null, "tools", "versions.txt"));
            Sent("GET", "/cms/product/app/minimumsupportedversion");

            _server.Reply("\"http://127.0.0.1/installers/HiveCms.msi\"");
            Assert.Equal("http://127.0.0.1/installers/HiveCms.msi", await client.GetInstallerFile(null, "tools", "HiveCms.msi"));
            Sent("GET", "/cms/product/app/downloaduri");
        }

        [Fact]
        public async Task Session_client_starts_and_ends_the_session()
        {
            var client = new SessionClient(_http, _auth);

            _server.Reply("{}");
            Assert.NotNull(await client.StartAsync());
            Assert.Equal(JTokenType.Object, JToken.Parse(Sent("POST", "/cms/api/v3/session/StartSession").Body).Type);

            await client.EndAsync();
            Assert.Equal(JTokenType.Object, JToken.Parse(Sent("POST", "/cms/api/v3/session/EndSession").Body).Type);

            // A refused start throws, with the server's text.
            _server.Reply("\"no seat\"", 403);
            var e = await Assert.ThrowsAsync<HttpRequestException>(() => client.StartAsync());
            Assert.Contains("403", e.Message);
            Assert.Contains("no seat", e.Message);
        }

        [Fact]
        public async Task Content_client_searches_and_suggests()
        {
            var client = new ContentClient(_http, _auth);
            var request = new SearchContentRequest();

            _server.Reply("{}");
            Assert.NotNull(await client.SearchAsync(request));
            AssertJson(JsonConvert.SerializeObject(request), Sent("POST", "/cms/api/v3/content/search").Body);

            Assert.NotNull(await client.SuggestAsync(request));
            AssertJson(JsonConvert.SerializeObject(request), Sent("POST", "/cms/api/v3/content/search/suggest").Body);
        }

        [Fact]
        public async Task Content_client_reads_details_and_metadata()
        {
            var client = new ContentClient(_http, _auth);
            var id = Guid.NewGuid();

            _server.Reply("{}");
            Assert.NotNull(await client.GetDetailsAsync(id, excludeContentFileComponents: true));
            Sent("GET", "/cms/api/v3/content/" + id + "/details?excludeProperties=False&excludeContentFileComponents=True");

            _server.Reply("[\"Walls\",\"Doors\"]");
            Assert.Equal(new[] { "Walls", "Doors" }, await client.GetTagNamesAsync(id));
            Sent("GET", "/cms/api/v3/content/" + id + "/tags/names");

            _server.Reply("[{},{}]");
            Assert.Equal(2, (await client.GetTagsAsync(id)).Count);
            Sent("GET", "/cms/api/v3/content/" + id + "/tags");

            _server.Reply("{\"Name\":\"Door\"}");
            Assert.Equal("Door", Member(await client.GetContentByFilePathAsync(@"C:\lib\Door 1.rfa"), "Name"));
            Sent("GET", @"/cms/api/v3/content?path=C:\lib\Door 1.rfa");
        }

        [Fact]
        public async Task Content_client_reads_and_writes_reviews_and_ratings()
        {
            var client = new ContentClient(_http, _auth);
            var id = Guid.NewGuid();
            var reviewId = Guid.NewGuid();

            _server.Reply("4.5");
            Assert.Equal(4.5, await client.GetAverageRatingAsync(id));
            Sent("GET", "/cms/api/v3/content/" + id + "/review/summary");

            _server.Reply("{\"Id\":\"" + reviewId + "\"}");
            Assert.Equal(reviewId.ToString(), Member(await client.GetMyReviewAsync(id), "Id"));
            Sent("GET", "/cms/api/v3/content/" + id + "/review");

            var review = new UpsertContentReviewRequest();
            Assert.Equal(reviewId.ToString(), Member(await client.SubmitReviewAsync(id, review), "Id"));
            AssertJson(JsonConvert.SerializeObject(review), Sent("PUT", "/cms/api/v3/content/" + id + "/Review").Body);

            await client.DeleteReviewAsync(id, reviewId);
            Sent("DELETE", "/cms/api/v3/content/" + id + "/review/" + reviewId);
        }

        [Fact]
        public async Task Content_client_marks_and_removes_favourites()
        {
            var client = new ContentClient(_http, _auth);
            var id = Guid.NewGuid();

            _server.Reply("");
            await client.MarkAsFavoriteAsync(id);
            Assert.Equal("null", Sent("PUT", "/cms/api/v3/content/" + id + "/Favorite").Body);

            await client.RemoveFavoriteAsync(id);
            Sent("DELETE", "/cms/api/v3/content/" + id + "/Favorite");
        }

        [Fact]
        public async Task Library_client_and_the_libraries_of_content()
        {
            var client = new LibraryClient(_http, _auth);
            var libraryId = Guid.NewGuid();

            _server.Reply("[{\"Id\":\"" + libraryId + "\",\"Name\":\"Doors\"}]");
            var mine = (await client.GetMyLibrariesAsync()).ToList();
            Assert.Equal("Doors", Member(mine.Single(), "Name"));
            Sent("GET", "/cms/api/Library/my");

            var create = Make<CreateLibraryRequest>("{\"Name\":\"Doors\"}");
            _server.Reply("{\"Name\":\"Doors\"}");
            Assert.Equal("Doors", Member(await client.CreateAsync(create), "Name"));
            AssertJson(JsonConvert.SerializeObject(create), Sent("POST", "/cms/api/Library/").Body);

            var update = Make<UpdateLibraryRequest>("{\"Name\":\"Windows\"}");
            _server.Reply("{\"Name\":\"Windows\"}");
            Assert.Equal("Windows", Member(await client.UpdateAsync(libraryId, update), "Name"));
            AssertJson(JsonConvert.SerializeObject(update), Sent("PATCH", "/cms/api/Library/" + libraryId).Body);

            _server.Reply("");
            await client.DeleteAsync(libraryId);
            Sent("DELETE", "/cms/api/Library/" + libraryId);

            var contentId = Guid.NewGuid();
            _server.Reply("{\"Name\":\"Door\"}");
            Assert.Equal("Door", Member(await new ContentClient(_http, _auth).AddLibrariesAsync(contentId, new[] { libraryId }), "Name"));
            AssertJson("{\"Libraries\":[\"" + libraryId + "\"]}", Sent("POST", "/cms/api/v3/content/" + contentId + "/libraries").Body);
            await new ContentClient(_http, _auth).RemoveLibrariesAsync(contentId, new[] { libraryId });
            AssertJson("{\"Libraries\":[\"" + libraryId + "\"]}", Sent("POST", "/cms/api/v3/content/" + contentId + "/libraries/delete").Body);
        }

        [Fact]
        public async Task Tag_client_and_the_tags_of_content()
        {
            var client = new TagClient(_http, _auth);
            var organizationId = Guid.NewGuid();
            var tagId = Guid.NewGuid();

            _server.Reply("[{\"Id\":\"" + tagId + "\",\"Name\":\"Fire rated\"}]");
            Assert.Equal("Fire rated", Member((await client.ListTagsAsync()).Single(), "Name"));
            Sent("GET", "/cms/api/v3/tags/my");

            // The page's reply is read as PagedList<Tag>, whatever its JSON shape; only the request is checked.
            await Record.ExceptionAsync(() => client.GetAsync(organizationId, 2, 50));
            Sent("GET", "/cms/api/v3/tags?organizationId=" + organizationId + "&page=2&pageSize=50");

            var create = Make<CreateTagRequest>("{\"Name\":\"Fire rated\"}");
            _server.Reply("{\"Name\":\"Fire rated\"}");
            Assert.Equal("Fire rated", Member(await client.CreateAsync(create), "Name"));
            AssertJson(JsonConvert.SerializeObject(create), Sent("POST", "/cms/api/v3/tags").Body);

            var update = Make<UpdateTagRequest>("{\"Name\":\"Acoustic\"}");
            _server.Reply("{\"Name\":\"Acoustic\"}");
            Assert.Equal("Acoustic", Member(await client.UpdateAsync(tagId, update), "Name"));
            AssertJson(JsonConvert.SerializeObject(update), Sent("PUT", "/cms/api/v3/tags/" + tagId).Body);

            var contentId = Guid.NewGuid();
            _server.Reply("{\"Name\":\"Door\"}");
            await new ContentClient(_http, _auth).AddTagsAsync(contentId, new[] { tagId });
            AssertJson("{\"Tags\":[\"" + tagId + "\"]}", Sent("POST", "/cms/api/v3/content/" + contentId + "/tags").Body);
            await new ContentClient(_http, _auth).RemoveTagsAsync(contentId, new[] { tagId });
            AssertJson("{\"Tags\":[\"" + tagId + "\"]}", Sent("POST", "/cms/api/v3/content/" + contentId + "/tags/delete").Body);
        }

        [Fact]
        public async Task Saved_search_client_saves_reads_updates_and_deletes()
        {
            var client = new SavedSearchClient(_http, _auth);
            var id = Guid.NewGuid();

            var save = Make<UpsertSavedSearchRequest>("{\"Name\":\"My doors\"}");
            _server.Reply("{\"Name\":\"My doors\"}");
            Assert.Equal("My doors", Member(await client.SaveAsync(save), "Name"));
            AssertJson(JsonConvert.SerializeObject(save), Sent("POST", "/cms/api/v3/savedsearch").Body);

            _server.Reply("[{\"Name\":\"My doors\"}]");
            Assert.Equal("My doors", Member((await client.GetUserSavedSearches()).Single(), "Name"));
            Sent("GET", "/cms/api/v3/savedsearch");

            _server.Reply("{\"Name\":\"My doors\"}");
            Assert.Equal("My doors", Member(await client.GetByIdAsync(id), "Name"));
            Sent("GET", "/cms/api/v3/savedsearch/" + id);

            var update = Make<UpdateSavedSearchRequest>("{\"Name\":\"Our doors\"}");
            _server.Reply("{\"Name\":\"Our doors\"}");
            Assert.Equal("Our doors", Member(await client.UpdateAsync(id, update), "Name"));
            AssertJson(JsonConvert.SerializeObject(update), Sent("PUT", "/cms/api/v3/savedsearch/" + id).Body);

            _server.Reply("false");
            Assert.False(await client.ExistsAsync("Our doors & more", default(SavedSearchScope)));
            Sent("GET", "/cms/api/v3/savedsearch/exists?name=Our doors & more&scope=" + default(SavedSearchScope));

            _server.Reply("");
            await client.DeleteAsync(id);
            Sent("DELETE", "/cms/api/v3/savedsearch/" + id);

            _server.Reply("\"gone\"", 404);
            await Assert.ThrowsAsync<HttpRequestException>(() => client.GetByIdAsync(id));
        }

        [Fact]
        public async Task Home_tile_client_reads_and_saves_the_tiles()
        {
            var client = new HomeTileClient(_http, _auth);
            var id = Guid.NewGuid();

            _server.Reply("[{\"Order\":2},{\"Order\":1}]");
            Assert.Equal(new[] { "2", "1" }, (await client.GetHomeTilesAsync()).Select(t => Member(t, "Order")));
            Sent("GET", "/cms/HomeTile");

            var request = new UpdateHomeTileRequest();
            _server.Reply("");
            await client.SaveAsync(id, request);
            AssertJson(JsonConvert.SerializeObject(request), Sent("PUT", "/cms/HomeTile/" + id).Body);
        }

        [Fact]
        public async Task User_client_saves_the_settings()
        {
            var settings = new UserSettings();
            _server.Reply("");
            await new UserClient(_http, _auth).SaveSettingsAsync(settings);
            var body = JObject.Parse(Sent("POST", "/cms/api/v3/user/SaveSettings").Body);
            AssertJson(JsonConvert.SerializeObject(settings), (string)body["UserSettingsJson"]);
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

        [Fact]
        public async Task Organization_client_reads_and_saves_the_settings()
        {
            var client = new OrganizationClient(_http, _auth);
            var id = Guid.NewGuid();

            _server.Reply("{\"GeneratePreviewImageWithTELBEZOGenerator\":true}");
            Assert.True((bool)JObject.FromObject(await client.GetSettingsAsync(id))["GeneratePreviewImageWithTELBEZOGenerator"]);
            Sent("GET", "/cms/api/v3/organization/" + id + "/settings");

            var settings = Make<OrganizationSettings>("{\"GeneratePreviewImageWithTELBEZOGenerator\":true}");
            _server.Reply("");
            await client.SaveSettingsAsync(id, settings);
            AssertJson(JsonConvert.SerializeObject(settings), Sent("PUT", "/cms/api/v3/organization/" + id + "/settings").Body);

            _server.Reply("{}");
            Assert.NotNull(await client.GetContentProcessorSettingsAsync(id));
            Sent("GET", "/cms/api/v3/organization/" + id + "/contentprocessor/settings");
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
