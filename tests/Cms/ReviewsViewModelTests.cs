/*
 * Tests for the review view models, run on the real content client against a local test server,
 * with the signed-in user and the library cache faked through Fake<T> callbacks. Each test
 * registers a reply for a method and path before the action. It then checks the recorded requests
 * (method, path with query, body) and the state of the view model. View models that cannot be
 * built through their constructors are created empty, and their fields are filled by reflection.
 * Commands finish on other threads, so assertions wait through Until.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;
using Program.Tests.Account;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The reviews and ratings of a content through their view models, on the
    /// content client built as the program builds it (a HiveCmsHttpClient) against a small CMS server on 127.0.0.1
    /// that answers each route with its own reply and records the requests: the reviews panel of the details
    /// (list with the average rating, delete my review or a selected one, show more), the review dialog (post a
    /// new review, change the rating of my review) and the all-reviews dialog (load the next page).
    /// </summary>
    public class ReviewsViewModelTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of this class for each test, so each test has its own server,
        /// ids and recorded application setters.
        /// </summary>
        private readonly TestServer _cms = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly HiveCmsClient _client;
        private readonly Guid _contentId = Guid.NewGuid();
        private readonly Guid _libraryId = Guid.NewGuid();
        /// <summary>
        /// The id of the signed-in user in App(); reviews written with it count as mine, and those
        /// with _other do not.
        /// </summary>
        private readonly Guid _me = Guid.NewGuid();
        private readonly Guid _other = Guid.NewGuid();
        /// <summary>
        /// Setter calls on the fake application state, keyed by property name, for example
        /// "RefreshContent".
        /// </summary>
        private readonly Dictionary<string, object> _appSet = new Dictionary<string, object>();

        public ReviewsViewModelTests()
        {
            // The one-argument reply is registered before the sign-in below, which talks to the
            // same server.
            _cms.Reply("{}");
            _http = new HiveCmsHttpClient(_cms.Root + "cms");
            var auth = new AuthenticationTools(_cms.Root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            // Drops the sign-in traffic, so that checks such as the two exact paths in the loading
            // test see only the review requests.
            _cms.Requests.Clear();
            // Only the content client is supplied; every other argument is null, so these tests
            // can reach only what goes through ContentClient.
            _client = new HiveCmsClient(null, null, new ContentClient(_http, auth), null, null, null, null,
                null, null, null, null, null, null, null, null, null, null);
        }

        public void Dispose()
        {
            _http.Dispose();
            _cms.Dispose();
        }

        /// <summary>
        /// Every reply key and expected path starts with this; the id is new per test.
        /// </summary>
        private string Route => "/cms/api/v3/content/" + _contentId;

        /// <summary>The signed-in user (me), and what the view models set on the application state.</summary>
        private IApplicationState App()
        {
            var user = new ActiveUser(_me, "me@example.com", "Me", false, false, null, null, null);
            return Fake<IApplicationState>.Create(c =>
            {
                // Any call the fake does not match returns null; a setter such as
                // set_RefreshContent is stored under "RefreshContent".
                if (c.MethodName == "get_ActiveUser") return user;
                if (c.MethodName.StartsWith("set_")) _appSet[c.MethodName.Substring(4)] = c.Args[0];
                return null;
            });
        }

        /// <summary>The libraries of the user: the content's library, with the given role.</summary>
        private ICacheManager Cache(LibraryRole role)
        {
            // Its id equals the OrganizationLibraryId given to the panel, which is how the role is
            // found for the content's library.
            var libraries = new List<MyLibrary> { new MyLibrary { Id = _libraryId, Name = "Doors", Role = role } };
            // Only enumeration is answered, and each call makes a new enumerator from the list, so
            // the libraries can be walked more than once.
            var cache = Fake<ILibraryCache>.Create(c => c.MethodName == "GetEnumerator" ? (object)libraries.GetEnumerator() : null);
            return Fake<ICacheManager>.Create(c => c.MethodName == "get_Libraries" ? cache : null);
        }

        /// <summary>
        /// The comment is inserted without JSON escaping, so tests pass plain words. Backslashes in
        /// the image are doubled, so "C:\img.png" reaches the model unchanged, as the loading test
        /// checks.
        /// </summary>
        private string Review(Guid userId, int rating, string comment, string image = "C:\\img.png")
            => "{\"Id\":\"" + Guid.NewGuid() + "\",\"ContentId\":\"" + _contentId + "\",\"UserId\":\"" + userId + "\",\"Rating\":" + rating
               + ",\"Comment\":\"" + comment + "\",\"User\":{\"Id\":\"" + userId + "\",\"DisplayName\":\"U\",\"ProfileImagePath\":\"" + image.Replace("\\", "\\\\") + "\"}}";

        /// <summary>
        /// For example, Page(1, 2, 3, a, b) gives
        /// {"Items":[a,b],"Page":1,"PageSize":2,"TotalCount":3}.
        /// </summary>
        private static string Page(int page, int pageSize, int total, params string[] items)
            => "{\"Items\":[" + string.Join(",", items) + "],\"Page\":" + page + ",\"PageSize\":" + pageSize + ",\"TotalCount\":" + total + "}";

        /// <summary>
        /// The reviews panel as its constructor leaves it (the constructor cannot run under Mono: it wraps the
        /// reviews in WPF's ListCollectionView): the reviews, the commands on its own methods.
        /// </summary>
        private ContentDetailReviewsViewModel Panel(LibraryRole role)
        {
            // No constructor runs, so every field is null or zero until it is set below.
            var vm = (ContentDetailReviewsViewModel)FormatterServices.GetUninitializedObject(typeof(ContentDetailReviewsViewModel));
            // This PageSize is where pageSize=2 in the expected request paths comes from.
            SetField(vm, "_reviews", new ObservableRangeCollection<ContentReview> { PageSize = 2 });
            // The command runs the private method itself, so executing it exercises the real
            // delete, delete-selected and show-more code.
            SetField(vm, "_deleteReviewCommand", new RelayCommand(Method<Action>(vm, "DeleteReview")));
            SetField(vm, "_deleteSelectedReviewCommand", new RelayCommand<ContentReview>(Method<Action<ContentReview>>(vm, "DeleteSelectedReview")));
            SetField(vm, "_showMoreReviewsCommand", new RelayCommand(Method<Action>(vm, "ShowMoreReviews")));
            vm.Client = _client;
            vm.App = App();
            vm.Cache = Cache(role);
            return vm;
        }

        /// <summary>
        /// The lookup is by name on the runtime type. An overloaded name throws
        /// AmbiguousMatchException, and a signature that does not match the delegate type makes
        /// CreateDelegate throw.
        /// </summary>
        private static T Method<T>(object target, string name) where T : class
            => (T)(object)Delegate.CreateDelegate(typeof(T), target, target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance));

        /// <summary>
        /// Only fields declared on the object's own type are found; a private field of a base class
        /// is not.
        /// </summary>
        private static void SetField(object target, string name, object value)
            => target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        /// <summary>
        /// Copies the collection while commands may still be changing it; that is why Until treats
        /// ArgumentException and InvalidOperationException as "not yet".
        /// </summary>
        private static List<ContentReview> Reviews(ContentDetailReviewsViewModel vm)
            => ((IEnumerable<ContentReview>)typeof(ContentDetailReviewsViewModel).GetField("_reviews", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(vm)).ToList();

        private static async Task Until(Func<bool> done)
        {
            // The commands fill the reviews on another thread: a look that meets a change half way is taken again.
            Func<bool> settled = () => { try { return done(); } catch (ArgumentException) { return false; } catch (InvalidOperationException) { return false; } };
            // At most 200 looks 25 ms apart, about five seconds in all.
            for (int i = 0; i < 200 && !settled(); i++)
                await Task.Delay(25);
            // The last look is not guarded, so an exception here fails the test instead of being
            // swallowed.
            Assert.True(done(), "the command did not finish");
        }

        /// <summary>Loads the panel: a first page of 2 of 3 reviews (one mine), average 3.5.</summary>
        private async Task<ContentDetailReviewsViewModel> LoadedPanel(LibraryRole role = LibraryRole.Viewer)
        {
            var vm = Panel(role);
            _cms.Reply("GET " + Route + "/review?", Page(1, 2, 3, Review(_other, 5, "Great"), Review(_me, 2, "Meh")));
            // The summary route answers the average as a bare number.
            _cms.Reply("GET " + Route + "/review/summary", "3.5");
            await vm.UpdateViewModelAsync(new ContentDetails { Id = _contentId, Name = "Door", OrganizationLibraryId = _libraryId }, new OrganizationSettings());
            return vm;
        }

        #region The reviews panel

        [Fact]
        public async Task Loading_lists_the_first_page_with_the_count_the_average_rating_and_my_review()
        {
            var vm = await LoadedPanel();

            Assert.Equal(new[] { "GET " + Route + "/review?pageSize=2&page=1", "GET " + Route + "/review/summary" }, _cms.Paths);
            Assert.Equal(new[] { "Great", "Meh" }, Reviews(vm).Select(r => r.Comment));
            Assert.Equal("C:\\img.png", Reviews(vm)[0].ProfileImage.OriginalSource);
            // The count comes from TotalCount, 3, not from the two items on the page.
            Assert.Equal(3, vm.Content.NumberOfReviews);
            Assert.Equal(3.5, vm.Content.RatingExact);
            Assert.Equal(4, vm.Content.Rating);   // halves round to even
            // I have a review on the page: I may edit or delete it, not post another.
            Assert.Equal("Meh", vm.MyContentReview.Comment);
            // My review was found on the page, so posting is closed while editing stays open.
            Assert.False(vm.CanPostReview);
            Assert.True(vm.CanReview);
        }

        [Fact]
        public async Task Who_may_review_follows_the_role_in_the_contents_library_and_my_review_is_found_without_a_picture()
        {
            // Not a member of the library: no review; my review without a picture is mine, to edit or delete, not to post again.
            var vm = Panel(LibraryRole.Viewer);
            // An empty library list means no role in the content's library.
            vm.Cache = Fake<ICacheManager>.Create(c => c.MethodName == "get_Libraries"
                ? Fake<ILibraryCache>.Create(l => l.MethodName == "GetEnumerator" ? (object)new List<MyLibrary>().GetEnumerator() : null) : null);
            // An empty image string checks that my review is still matched when it has no picture.
            _cms.Reply("GET " + Route + "/review?", Page(1, 2, 1, Review(_me, 4, "Mine", "")));
            _cms.Reply("GET " + Route + "/review/summary", "4");
            await vm.UpdateViewModelAsync(new ContentDetails { Id = _contentId, OrganizationLibraryId = _libraryId }, null);
            Assert.False(vm.CanReview);
            Assert.False(vm.CanPostReview);
            // Same checks identity: my review is the very object in the list, not a copy.
            Assert.Same(Reviews(vm)[0], vm.MyContentReview);

            // An administrator of the library keeps what CanReview was.
            var admin = await LoadedPanel(LibraryRole.Admin);
            // LoadedPanel makes a fresh panel, whose CanReview starts false; with Admin it stays
            // false, while a Viewer in the loading test gets true.
            Assert.False(admin.CanReview);
        }

        [Fact]
        public async Task Show_more_appends_the_next_page()
        {
            var vm = await LoadedPanel();
            // Registering under the same key again changes what the next list request gets.
            _cms.Reply("GET " + Route + "/review?", Page(2, 2, 3, Review(_other, 1, "Bad")));

            // Execute returns before the load ends; the wait below covers it.
            vm.ShowMoreReviewsCommand.Execute(null);

            await Until(() => Reviews(vm).Count == 3);
            Assert.Equal("GET " + Route + "/review?pageSize=2&page=2", _cms.Paths.Last());
            Assert.Equal(new[] { "Great", "Meh", "Bad" }, Reviews(vm).Select(r => r.Comment));
        }

        [Fact]
        public async Task Deleting_my_review_deletes_it_reloads_the_reviews_and_the_content_and_lets_me_post_again()
        {
            var vm = await LoadedPanel();
            var mine = vm.MyContentReview;
            // The key stops at "/review/", while the request path ends with the review's id, as
            // checked below.
            _cms.Reply("DELETE " + Route + "/review/", "");
            _cms.Reply("GET " + Route + "/review?", Page(1, 2, 2, Review(_other, 5, "Great")));
            _cms.Reply("GET " + Route + "/review/summary", "5");
            _cms.Reply("GET " + Route + "/details", "{\"Id\":\"" + _contentId + "\",\"Name\":\"Door\",\"NumberOfReviews\":1,\"RatingExact\":5}");
            // Cleared so that Paths[0] is the delete.
            _cms.Requests.Clear();

            vm.DeleteReviewCommand.Execute(null);

            await Until(() => vm.CanPostReview);
            Assert.Equal("DELETE " + Route + "/review/" + mine.Id, _cms.Paths[0]);
            Assert.Equal("GET " + Route + "/review?pageSize=2&page=1", _cms.Paths[1]);
            // Paths[2] is not checked, and Paths[3] is checked only by prefix, so this test fixes
            // only the first two requests after the delete.
            Assert.StartsWith("GET " + Route, _cms.Paths[3]);
            Assert.Null(vm.MyContentReview);
            Assert.Equal(new[] { "Great" }, Reviews(vm).Select(r => r.Comment));
            Assert.Equal(5, vm.Content.RatingExact);
        }

        [Fact]
        public async Task Deleting_a_selected_review_deletes_that_review()
        {
            // Admin role, and the review deleted is another user's.
            var vm = await LoadedPanel(LibraryRole.Admin);
            var other = Reviews(vm)[0];
            _cms.Reply("DELETE " + Route + "/review/", "");
            _cms.Reply("GET " + Route + "/review?", Page(1, 2, 2, Review(_me, 2, "Meh")));
            _cms.Reply("GET " + Route + "/details", "{\"Id\":\"" + _contentId + "\",\"Name\":\"Door\",\"NumberOfReviews\":2}");
            // Kept to notice when the details reload replaces Content with a new object.
            var before = vm.Content;
            _cms.Requests.Clear();

            vm.DeleteSelectedReviewCommand.Execute(other);

            await Until(() => !ReferenceEquals(vm.Content, before));
            Assert.Equal("DELETE " + Route + "/review/" + other.Id, _cms.Paths[0]);
            Assert.Equal(new[] { "Meh" }, Reviews(vm).Select(r => r.Comment));
            // 2 comes from the details reply.
            Assert.Equal(2, vm.Content.NumberOfReviews);
        }

        #endregion

        #region The review dialog

        /// <summary>
        /// Built through its constructor, unlike the panels.
        /// </summary>
        private UpsertContentReviewViewModel Dialog() => new UpsertContentReviewViewModel { Client = _client, App = App() };

        [Fact]
        public async Task Posting_a_new_review_sends_its_rating_and_comment_marks_the_contents_for_refresh_and_closes()
        {
            var vm = Dialog();
            await vm.LoadContentReview(_contentId);
            Assert.False(vm.PostReviewCommand.CanExecute(null));   // no rating picked yet

            // The rating arrives as the string "4", and the body below carries the number 4.
            vm.UpdateRatingCommand.Execute("4");
            vm.Comment = "Fits well";
            // Loading and picking a rating sent nothing so far.
            Assert.Empty(_cms.Requests);                          // a new review is only sent when posted
            Assert.True(vm.PostReviewCommand.CanExecute(null));
            // The dialog's PUT path spells "Review" with a capital letter.
            _cms.Reply("PUT " + Route + "/Review", Review(_me, 4, "Fits well"));

            vm.PostReviewCommand.Execute(null);

            await Until(() => vm.DialogResult == true);
            var sent = Assert.Single(_cms.Requests);
            Assert.Equal("PUT " + Route + "/Review", sent.Method + " " + sent.PathAndQuery);
            Assert.Equal(4, (int)JObject.Parse(sent.Body)["Rating"]);
            Assert.Equal("Fits well", (string)JObject.Parse(sent.Body)["Comment"]);
            Assert.Equal("Fits well", vm.Review.Comment);
            // Posting sets RefreshContent on the application state.
            Assert.Equal(true, _appSet["RefreshContent"]);
        }

        [Fact]
        public async Task Changing_the_rating_of_my_review_sends_it_at_once_with_my_comment()
        {
            var vm = Dialog();
            var mine = new ContentReview { Id = Guid.NewGuid(), ContentId = _contentId, UserId = _me, Rating = 2, Comment = "Meh" };
            // Loads the given review.
            vm.LoadContentReview(mine);
            // Rating shows 2 and nothing is sent.
            await vm.DisplayReviews();
            Assert.Equal(2, vm.Rating);
            Assert.Empty(_cms.Requests);                          // loading sends nothing
            _cms.Reply("PUT " + Route + "/Review", Review(_me, 3, "Meh"));

            // Setting the property alone sends the PUT; no command is executed.
            vm.Rating = 3;

            await Until(() => _cms.Requests.Count == 1);
            var sent = _cms.Requests[0];
            Assert.Equal("PUT " + Route + "/Review", sent.Method + " " + sent.PathAndQuery);
            Assert.Equal(3, (int)JObject.Parse(sent.Body)["Rating"]);
            Assert.Equal("Meh", (string)JObject.Parse(sent.Body)["Comment"]);
            Assert.Equal(true, _appSet["RefreshContent"]);

            // 100 ms is how long the test waits for a request that should not come.
            vm.Rating = 3;                                        // the same rating again: nothing sent
            await Task.Delay(100);
            Assert.Single(_cms.Requests);
        }

        #endregion

        #region All reviews

        [Fact]
        public async Task All_reviews_load_page_after_page_until_none_remain()
        {
            // As its constructor leaves it (its ListCollectionView is WPF): the reviews and the load command.
            var vm = (ContentReviewsViewModel)FormatterServices.GetUninitializedObject(typeof(ContentReviewsViewModel));
            SetField(vm, "_reviews", new ObservableRangeCollection<ContentReview> { PageSize = 2 });
            // Fills Content, which the request path is built from, with the per-test id.
            SetField(vm, "<Content>k__BackingField", new ContentDetails { Id = _contentId });
            // The load command calls LoadMoreReviewsAsync, and its CanExecute asks the private
            // CanBeginNextPageLoad.
            SetField(vm, "<LoadMoreReviewsCommand>k__BackingField", new RelayCommand(async () => await vm.LoadMoreReviewsAsync(),
                Method<Func<bool>>(vm, "CanBeginNextPageLoad")));
            // Set true so the first load can start.
            vm.CanLoadMoreReviews = true;
            vm.Client = _client;
            _cms.Reply("GET " + Route + "/review?", Page(1, 2, 3, Review(_other, 5, "Great"), Review(_me, 2, "Meh")));

            // Reads page 1 and takes the total, 3, from TotalCount.
            await vm.InitializeViewModelAsync();
            Assert.Equal(3, vm.TotalContentReviews);
            Assert.True(vm.LoadMoreReviewsCommand.CanExecute(null));

            // Page 2 holds one item, bringing the loaded reviews to 3 of 3, so no page should
            // remain.
            _cms.Reply("GET " + Route + "/review?", Page(2, 2, 3, Review(_other, 1, "Bad")));
            vm.LoadMoreReviewsCommand.Execute(null);
            // CanLoadMoreReviews turning false marks the end of the paging.
            await Until(() => !vm.CanLoadMoreReviews);

            // Exactly two requests: no page 3 is asked for.
            Assert.Equal(new[] { "GET " + Route + "/review?pageSize=2&page=1", "GET " + Route + "/review?pageSize=2&page=2" }, _cms.Paths);
            // With nothing left, the command stays disabled.
            Assert.False(vm.LoadMoreReviewsCommand.CanExecute(null));
        }

        #endregion
    }
}
