/*
 * Checks the attachments panel of a content item end to end against a local HTTP test server, with
 * no UI. Each test builds the view model by reflection, because its constructor cannot run under
 * Mono. It queues the server's replies, then drives one step: update, add, link, open, save or
 * remove. It then checks three things: the recorded requests (method, path, query and multipart
 * body), the private attachment list, and the AttachmentCountChanged events. The constructor signs
 * in and then empties the request log, so index 0 in every test is the first call the test makes.
 * Dispose removes the per-test temporary folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Program.Tests.Account;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// A content's attachments through ContentDetailAttachmentsViewModel, on the content
    /// client built as the program builds it (on a HiveCmsHttpClient addressing a CMS server stood in by a TestServer):
    /// list, add files, add a link, open, download and remove. The view model's constructor cannot run under Mono (it
    /// makes its list view with WPF's CollectionViewSource), so it is made as the constructor leaves it (the list and
    /// the open command). The steps behind the dialog presenter (the file picker, the link dialog, the remove
    /// question, the save-as box) are the presenter's, which names WPF types and cannot be faked under Mono: those
    /// jobs run from the step after the dialog.
    /// </summary>
    public class AttachmentsViewModelTests : IDisposable
    {
        /// <summary>
        /// Every request the client sends lands here, and each test reads them back in order
        /// through Requests.
        /// </summary>
        private readonly TestServer _cms = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly HiveCmsClient _client;
        /// <summary>
        /// Every listed attachment and every expected URL uses this one content id, so paths can be
        /// compared as whole strings.
        /// </summary>
        private readonly Guid _contentId = Guid.NewGuid();
        /// <summary>
        /// A fresh folder for each test instance, so files written by parallel tests never collide;
        /// Dispose deletes it with its contents.
        /// </summary>
        private readonly string _temp = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "attachments-" + Guid.NewGuid().ToString("N"));

        public AttachmentsViewModelTests()
        {
            var root = _cms.BaseUri.Substring(0, _cms.BaseUri.Length - "api".Length);
            _http = new HiveCmsHttpClient(root + "cms");
            var auth = new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            // The sign-in runs synchronously, because a constructor cannot await it.
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            // Removes the sign-in traffic, so that Request(0) in a test is the test's own first
            // call.
            _cms.Requests.Clear();
            // Only the content client is supplied; all other slots stay null because these tests
            // only reach content and attachment calls.
            _client = new HiveCmsClient(null, null, new ContentClient(_http, auth), null, null, null, null,
                null, null, null, null, null, null, null, null, null, null);
            Directory.CreateDirectory(_temp);
        }

        public void Dispose()
        {
            _http.Dispose();
            _cms.Dispose();
            // The true argument deletes the folder recursively, including files the upload and
            // download tests wrote.
            Directory.Delete(_temp, true);
        }

        private static IApplicationState App(bool cmsAdmin)
        {
            var user = new ActiveUser(Guid.NewGuid(), "user@example.com", "User", cmsAdmin, false, null, null, null);
            // The fake answers the ActiveUser getter with the built user and every other call with
            // null; the admin flag is what CanManageAttachments depends on.
            return Fake<IApplicationState>.Create(c => c.MethodName == "get_ActiveUser" ? user : null);
        }

        /// <summary>
        /// The view model as its constructor leaves it (the attachment list and the open command), showing the
        /// content, for a user who is a CMS administrator or not.
        /// </summary>
        private ContentDetailAttachmentsViewModel ViewModel(bool cmsAdmin = true)
        {
            // An uninitialized instance has every field null and runs no constructor code. The
            // next two lines fill in exactly what the constructor would have set.
            var vm = (ContentDetailAttachmentsViewModel)FormatterServices.GetUninitializedObject(typeof(ContentDetailAttachmentsViewModel));
            Field("_attachments").SetValue(vm, new ObservableRangeCollection<ContentAttachment>());
            // OpenAttachmentCommand has no setter, so its auto-property backing field is set
            // directly. The command casts its argument to ContentAttachment and calls the public
            // OpenAttachmentAsync.
            Field("<OpenAttachmentCommand>k__BackingField").SetValue(vm, new AsyncCommand(a => vm.OpenAttachmentAsync((ContentAttachment)a)));
            vm.Client = _client;
            vm.App = App(cmsAdmin);
            vm.Content = new ContentDetails { ContentId = _contentId };
            return vm;
        }

        /// <summary>
        /// Looks up a private instance field by name. If the name does not exist it returns null.
        /// </summary>
        private static FieldInfo Field(string name)
            => typeof(ContentDetailAttachmentsViewModel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// ToList takes a snapshot, so a count recorded inside an event handler does not change
        /// when the list is edited later.
        /// </summary>
        private static List<ContentAttachment> Attachments(ContentDetailAttachmentsViewModel vm)
            => ((IEnumerable<ContentAttachment>)Field("_attachments").GetValue(vm)).ToList();

        /// <summary>
        /// Calls a private instance method by name and returns its Task, so the tests can await
        /// steps that normally run after a dialog.
        /// </summary>
        private static Task Run(ContentDetailAttachmentsViewModel vm, string method, params object[] args)
            => (Task)typeof(ContentDetailAttachmentsViewModel).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, args);

        /// <summary>
        /// Builds one attachment's JSON as the server would send it; the extension is always ".txt"
        /// whatever the name says.
        /// </summary>
        private static string Json(Guid attachmentId, Guid contentId, string name)
            => "{\"AttachmentId\":\"" + attachmentId + "\",\"ContentId\":\"" + contentId + "\",\"Name\":\"" + name + "\",\"Extension\":\".txt\"}";

        /// <summary>
        /// Turns a recorded request into text such as "GET
        /// /cms/api/v3/content/{id}/attachment?pageSize=...". This lets the method, path and query
        /// be checked with a single string comparison.
        /// </summary>
        private string Request(int i) => _cms.Requests[i].Method + " " + _cms.Requests[i].PathAndQuery;

        /// <summary>
        /// The JSON part of a multipart attachment request (the request's settings).
        /// </summary>
        private static JObject JsonPart(string body)
        {
            // Takes the first '{' in the body as the start of the JSON settings part. This assumes
            // that part comes before the file part and has no brace earlier in its headers.
            var start = body.IndexOf('{');
            // The next CRLF followed by "--" begins the multipart boundary that closes the JSON
            // part. If none is found, end is -1 and Substring throws.
            var end = body.IndexOf("\r\n--", start, StringComparison.Ordinal);
            return JObject.Parse(body.Substring(start, end - start));
        }

        /// <summary>
        /// Each AttachmentCountChanged event appends the list's size at that moment. [2] therefore
        /// means exactly one event was raised, seen with two items.
        /// </summary>
        private static void CountChanges(ContentDetailAttachmentsViewModel vm, List<int> counts)
            => vm.AttachmentCountChanged += (s, e) => counts.Add(Attachments(vm).Count);

        #region List a content's attachments

        [Fact]
        public async Task Showing_a_content_lists_its_attachments_from_the_server()
        {
            var vm = ViewModel();
            var counts = new List<int>();
            CountChanges(vm, counts);
            var a1 = Guid.NewGuid();
            // Two items are queued, and only the first one's id is kept, so the test can check
            // that ids are carried through and not only names.
            _cms.Reply("{\"Items\":[" + Json(a1, _contentId, "spec.pdf") + "," + Json(Guid.NewGuid(), _contentId, "photo.jpg") + "],\"Page\":1,\"TotalCount\":2}");

            var content = new ContentDetails { ContentId = _contentId };
            await vm.UpdateViewModelAsync(content, null);

            // The page size is int.MaxValue with page 1, so the whole list is asked for in a
            // single request.
            Assert.Equal("GET /cms/api/v3/content/" + _contentId + "/attachment?pageSize=2147483647&page=1", Request(0));
            // The exact object passed in is kept, not a copy.
            Assert.Same(content, vm.Content);
            Assert.Equal(new[] { "spec.pdf", "photo.jpg" }, Attachments(vm).Select(a => a.Name));
            Assert.Equal(a1, Attachments(vm)[0].AttachmentId);
            Assert.True(vm.CanManageAttachments);
            // Loading two items raises the count event once, not once per item.
            Assert.Equal(new[] { 2 }, counts);
        }

        [Fact]
        public async Task Another_content_replaces_the_list_and_only_cms_administrators_manage_it_and_no_content_changes_nothing()
        {
            var vm = ViewModel(cmsAdmin: false);
            // Only Items is given; Page and TotalCount are left out, and the list still loads.
            _cms.Reply("{\"Items\":[" + Json(Guid.NewGuid(), _contentId, "a.txt") + "," + Json(Guid.NewGuid(), _contentId, "b.txt") + "]}");
            await vm.UpdateViewModelAsync(new ContentDetails { ContentId = _contentId }, null);
            Assert.False(vm.CanManageAttachments);

            var other = Guid.NewGuid();
            _cms.Reply("{\"Items\":[" + Json(Guid.NewGuid(), other, "c.txt") + "]}");
            // A second content replaces the first one's two items rather than adding to them.
            await vm.UpdateViewModelAsync(new ContentDetails { ContentId = other }, null);
            Assert.Equal(new[] { "c.txt" }, Attachments(vm).Select(a => a.Name));

            // No content: nothing is asked and the list stays.
            _cms.Requests.Clear();
            var changed = new List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // A null content must return before any request and before any property is set. The
            // next four assertions check that no request was sent, no PropertyChanged fired, the
            // old content stays and the old list stays.
            await vm.UpdateViewModelAsync(null, null);
            Assert.Empty(_cms.Requests);
            Assert.Empty(changed);
            Assert.Equal(other, vm.Content.ContentId);
            Assert.Single(Attachments(vm));
        }

        [Fact]
        public async Task A_content_without_attachments_empties_the_list()
        {
            var vm = ViewModel();
            var counts = new List<int>();
            CountChanges(vm, counts);
            // Covers two shapes of empty answer: a page with no items, and a literal JSON null
            // body. Both must clear the list.
            foreach (var empty in new[] { "{\"Items\":[],\"Page\":1,\"TotalCount\":0}", "null" })
            {
                _cms.Reply("{\"Items\":[" + Json(Guid.NewGuid(), _contentId, "a.txt") + "]}");
                await vm.UpdateViewModelAsync(new ContentDetails { ContentId = _contentId }, null);
                Assert.Single(Attachments(vm));

                _cms.Reply(empty);
                // A new content id is used each time, so the clearing comes from the empty answer
                // and not from any shortcut for the same content.
                await vm.UpdateViewModelAsync(new ContentDetails { ContentId = Guid.NewGuid() }, null);
                Assert.Empty(Attachments(vm));
            }
            // Two passes, each with one load and one clear, give exactly four events: 1, 0, 1, 0.
            Assert.Equal(new[] { 1, 0, 1, 0 }, counts);
        }

        #endregion

        #region Add files as attachments

        [Fact]
        public async Task Adding_files_uploads_each_and_lists_what_the_server_created()
        {
            var vm = ViewModel();
            var counts = new List<int>();
            CountChanges(vm, counts);
            var spec = System.IO.Path.Combine(_temp, "spec.txt");
            var notes = System.IO.Path.Combine(_temp, "notes.txt");
            File.WriteAllText(spec, "specification text");
            File.WriteAllText(notes, "some notes");
            var created = Guid.NewGuid();
            // One reply is queued, and the assertions below show it answers both uploads. That is
            // why both listed items carry the same created id.
            _cms.Reply(Json(created, _contentId, "spec.txt"));

            // Files are uploaded one request each, in the given order.
            await vm.AddAttachmentsAsync(new[] { spec, notes });

            Assert.Equal(2, _cms.Requests.Count);
            for (var i = 0; i < 2; i++)
            {
                Assert.Equal("POST /cms/api/v3/content/" + _contentId + "/attachment", Request(i));
                var json = JsonPart(_cms.Requests[i].Body);
                Assert.Equal(i == 0 ? "spec.txt" : "notes.txt", (string)json["Name"]);
                // Files are sent as the Attachment type with no Link. The link test below checks
                // the opposite case.
                Assert.Equal((int)ContentAttachmentType.Attachment, (int)json["AttachmentType"]);
                Assert.Null((string)json["Link"]);
            }
            // The file's contents travel in the same multipart body as the JSON settings.
            Assert.Contains("specification text", _cms.Requests[0].Body);
            Assert.Contains("some notes", _cms.Requests[1].Body);
            Assert.Equal(2, Attachments(vm).Count);
            Assert.All(Attachments(vm), a => Assert.Equal(created, a.AttachmentId));
            // After adding two files the count is reported once, not once per upload.
            Assert.Equal(new[] { 2 }, counts);
        }

        [Fact]
        public async Task Files_the_server_creates_nothing_for_are_skipped_and_no_files_adds_nothing()
        {
            var vm = ViewModel();
            var counts = new List<int>();
            CountChanges(vm, counts);
            var file = System.IO.Path.Combine(_temp, "a.txt");
            File.WriteAllText(file, "a");

            // The server answers null for each file: none is listed, and the count is still reported.
            _cms.Reply("null");
            // The same path is passed twice, and each one still sends its own request.
            await vm.AddAttachmentsAsync(new[] { file, file });
            Assert.Equal(2, _cms.Requests.Count);
            Assert.Empty(Attachments(vm));
            // A batch where nothing was created still raises the count event once, with 0.
            Assert.Equal(new[] { 0 }, counts);

            // No files at all (the caller had none): nothing is sent, nothing reported.
            _cms.Requests.Clear();
            // A null file list returns before any request and before any event. That is why counts
            // keeps its single earlier entry.
            await vm.AddAttachmentsAsync(null);
            Assert.Empty(_cms.Requests);
            Assert.Single(counts);
        }

        [Fact]
        public async Task A_file_that_is_missing_or_refused_stops_the_adding()
        {
            var vm = ViewModel();
            var file = System.IO.Path.Combine(_temp, "a.txt");
            File.WriteAllText(file, "a");

            // The missing file comes first, so the batch fails before any file is sent. The
            // existing second file is never uploaded.
            await Assert.ThrowsAsync<FileNotFoundException>(() => vm.AddAttachmentsAsync(new[] { System.IO.Path.Combine(_temp, "missing.txt"), file }));
            Assert.Empty(_cms.Requests);

            // A 413 reply with a JSON message body makes the upload throw an HttpRequestException.
            _cms.Reply("{\"Message\":\"too large\"}", 413);
            await Assert.ThrowsAsync<HttpRequestException>(() => vm.AddAttachmentsAsync(new[] { file, file }));
            // The first refusal stops the batch, so the second copy of the file is never sent and
            // nothing is listed.
            Assert.Single(_cms.Requests);
            Assert.Empty(Attachments(vm));
        }

        #endregion

        #region Add a link

        [Fact]
        public async Task The_link_dialog_accepts_the_link_and_the_link_is_created_without_a_file()
        {
            // The link dialog's Add command accepts the dialog (its window, if any, closes; ShowDialog returns true).
            var dialog = new AddLinkViewModel { Url = @"\\server\share\Standards\door-spec.pdf" };
            // Running the dialog's Add command with no parameter is enough to accept it.
            dialog.AddLinkCommand.Execute(null);
            Assert.True(dialog.DialogResult);
            Assert.False(dialog.Canceled);

            // Then the attachments view model creates the link from the dialog's Url.
            var vm = ViewModel();
            _cms.Reply(Json(Guid.NewGuid(), _contentId, "door-spec.pdf"));
            // The true argument selects the link path, so the URL string is sent as the link and
            // no file is read from disk.
            await Run(vm, "AddFileAttachmentAsync", dialog.Url, true);

            Assert.Equal("POST /cms/api/v3/content/" + _contentId + "/attachment", Request(0));
            var json = JsonPart(_cms.Requests[0].Body);
            Assert.Equal((int)ContentAttachmentType.Link, (int)json["AttachmentType"]);
            Assert.Equal(@"\\server\share\Standards\door-spec.pdf", (string)json["Link"]);
            // The attachment's name is the last segment of the link path.
            Assert.Equal("door-spec.pdf", (string)json["Name"]);
        }

        #endregion

        #region Open an attachment

        [Fact]
        public async Task Opening_an_attachment_writes_the_servers_file_to_a_temporary_file_and_hands_it_to_the_shell()
        {
            var vm = ViewModel();
            // A random name lets the written file be found by name under the shared temp folder,
            // without matching files left by other runs.
            var attachment = new ContentAttachment { AttachmentId = Guid.NewGuid(), ContentId = _contentId, Name = "notes-" + Guid.NewGuid().ToString("N"), Extension = ".txt" };
            // The body is sent as octet-stream and must be written to disk byte for byte as the
            // file.
            _cms.Reply("the attachment's text", 200, "application/octet-stream");

            // The view's open command. Mono here has no desktop opener, so the shell's open of the file fails
            // after the file is written.
            var error = await Record.ExceptionAsync(() => vm.OpenAttachmentCommand.ExecuteAsync(attachment));

            Assert.Equal("GET /cms/api/v3/content/" + _contentId + "/attachment/" + attachment.AttachmentId, Request(0));
            // The file is searched for recursively under the HiveCms folder in the temp path,
            // named as the attachment's name plus its extension.
            var written = Directory.GetFiles(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "HiveCms"), attachment.Name + ".txt", SearchOption.AllDirectories);
            Assert.Single(written);
            Assert.Equal("the attachment's text", File.ReadAllText(written[0]));
            // A Win32Exception shows the failure came from starting the shell open, which is the
            // step after the download and the write both succeeded.
            Assert.IsType<System.ComponentModel.Win32Exception>(error);
            // Deletes the folder the open created, so later runs do not find this file.
            Directory.Delete(System.IO.Path.GetDirectoryName(written[0]), true);
        }

        [Fact]
        public async Task An_attachment_the_server_does_not_have_is_not_opened()
        {
            var vm = ViewModel();
            // No content id and an extension with no dot. The check below uses name plus "*", so
            // it catches a file written under either form.
            var attachment = new ContentAttachment { AttachmentId = Guid.NewGuid(), Name = "gone-" + Guid.NewGuid().ToString("N"), Extension = "txt" };
            _cms.Reply("{\"Message\":\"not found\"}", 404);

            await Assert.ThrowsAsync<HttpRequestException>(() => vm.OpenAttachmentAsync(attachment));
            var hive = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "HiveCms");
            // If the HiveCms folder was never created, that also counts as nothing written.
            Assert.Empty(Directory.Exists(hive) ? Directory.GetFiles(hive, attachment.Name + "*", SearchOption.AllDirectories) : new string[0]);
        }

        #endregion

        #region Download an attachment

        [Fact]
        public async Task Downloading_an_attachment_saves_the_servers_file_where_the_user_chose()
        {
            var vm = ViewModel();
            var attachment = new ContentAttachment { AttachmentId = Guid.NewGuid(), Name = "spec.pdf" };
            var target = System.IO.Path.Combine(_temp, "copy of spec.pdf");
            _cms.Reply("%PDF-1.4 spec", 200, "application/pdf");

            // Calls the save step with the path the save-as box would return.
            await Run(vm, "SaveAttachmentAsync", attachment, target);

            Assert.Equal("GET /cms/api/v3/content/" + _contentId + "/attachment/" + attachment.AttachmentId, Request(0));
            // The body is written unchanged to the chosen path.
            Assert.Equal("%PDF-1.4 spec", File.ReadAllText(target));
        }

        [Fact]
        public async Task A_download_the_server_refuses_writes_no_file()
        {
            var vm = ViewModel();
            var target = System.IO.Path.Combine(_temp, "spec.pdf");
            _cms.Reply("{\"Message\":\"denied\"}", 403);

            // A 403 reply ends in HttpRequestException through the awaited Task.
            await Assert.ThrowsAsync<HttpRequestException>(() => Run(vm, "SaveAttachmentAsync", new ContentAttachment { AttachmentId = Guid.NewGuid() }, target));
            // A refused download must leave the chosen path without any file.
            Assert.False(File.Exists(target));
        }

        #endregion

        #region Remove an attachment

        /// <summary>
        /// Returns a view model already listing the given names, then clears the request log so
        /// that the remove request is Request(0).
        /// </summary>
        private async Task<ContentDetailAttachmentsViewModel> Listed(params string[] names)
        {
            var vm = ViewModel();
            _cms.Reply("{\"Items\":[" + string.Join(",", names.Select(n => Json(Guid.NewGuid(), _contentId, n))) + "]}");
            await vm.UpdateViewModelAsync(new ContentDetails { ContentId = _contentId }, null);
            _cms.Requests.Clear();
            return vm;
        }

        [Fact]
        public async Task Removing_a_confirmed_attachment_deletes_it_on_the_server_then_from_the_list()
        {
            var vm = await Listed("a.txt", "b.txt");
            var counts = new List<int>();
            CountChanges(vm, counts);
            var b = Attachments(vm)[1];
            // An empty body is all the DELETE needs as its success reply.
            _cms.Reply("");

            // Runs the remove step as it runs after the user confirms the question.
            await Run(vm, "RemoveAttachmentAsync", b);

            // The server delete is addressed by the content id and the attachment's own id.
            Assert.Equal("DELETE /cms/api/v3/content/" + _contentId + "/attachment/" + b.AttachmentId, Request(0));
            Assert.Equal(new[] { "a.txt" }, Attachments(vm).Select(a => a.Name));
            // Removing an item raises the count event once, with the one item left.
            Assert.Equal(new[] { 1 }, counts);
        }

        #endregion
    }
}
