using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Program.Tests.Account;
using Program.Tests.CmsAcad;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Messages;
using TELBEZO.Hive.Cms.UI.Shared.Messages.AutoCAD;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Revit.DashboardData;
using Xunit;
using Content = TELBEZO.Hive.Cms.Shared.Models.Content;
using DesignApplicationType = TELBEZO.Hive.Cms.UI.Shared.Models.DesignApplicationType;

namespace Program.Tests.Cms
{
    /// <summary>
    /// HIVE CMS opening AutoCAD content (ContentOpener.OpenAsync, its file provider and CMS clients on a CMS server
    /// stood in by a TestServer) through its AutoCAD proxy (AcadDesignApplication) into the real HIVE CMS AutoCAD
    /// add-in (010), run in the AutoCAD stand-in host as a process of its own (AcadProcess). The results are read in
    /// the drawings the host saves, in its output, and from api/acad/documents/active.
    /// </summary>
    // The tests that run a CAD stand-in host as a process of their own run one at a time: together they time out.
    [Collection("CAD hosts")]
    public class AcadDesignApplicationTests : IDisposable
    {
        private readonly TestServer _cms = new TestServer();
        private readonly HiveCmsHttpClient _http;
        private readonly HiveCmsClient _client;

        public AcadDesignApplicationTests()
        {
            var root = _cms.BaseUri.Substring(0, _cms.BaseUri.Length - "api".Length);
            _http = new HiveCmsHttpClient(root + "cms");
            var auth = new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            _client = new HiveCmsClient(null, null, new ContentClient(_http, auth), null, new OrganizationClient(_http, auth), null, null,
                null, null, null, new RevitFamilyClient(_http, auth), null, null, null, null, null, null);
        }

        public void Dispose()
        {
            _http.Dispose();
            _cms.Dispose();
        }

        [Fact]
        public async Task Open_a_block_inserts_it_into_the_active_drawing_at_the_point_the_user_gives()
        {
            using (var acad = new AcadProcess())
            {
                string name = "Valve" + Guid.NewGuid().ToString("N"), valves = MakeBlockDrawing(acad.Folder, name);
                NewDrawing(acad);
                // AutoCAD 2020 takes the content's 2018 file, listed after its 2016 file.
                var content = NewContent(ContentType.Block, name + ".dwg");
                content.ContentFiles.Insert(0, new ContentFile { FileId = Guid.NewGuid(), FileName = name + "-2016.dwg", ProductVersion = 2016, Version = 1 });
                _cms.Reply(File.ReadAllText(valves), 200, "application/octet-stream");

                var open = Open(content, Proxy(acad));
                acad.WaitForOutput("Block insertion point");
                Assert.Equal("GET /cms/api/v3/content/file/" + content.ContentFiles[1].FileId, _cms.Last.Method + " " + _cms.Last.PathAndQuery);
                acad.Type("10,20");
                var opened = await open;

                Assert.Empty(opened.Notifications);
                Assert.NotNull(((AcadContentLoadedEvent)opened.Loaded.Single()).DocumentData);
                string plan = SaveAs(acad, "Plan.dwg");
                using (var db = new Database(false, true))
                {
                    db.ReadDwgFile(plan, FileOpenMode.OpenForReadAndAllShare, true, "");
                    using (var tr = db.TransactionManager.StartTransaction())
                    {
                        var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                        var model = (BlockTableRecord)tr.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                        var inserted = model.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>().Single();
                        Assert.Equal(name, inserted.Name);
                        Assert.Equal(new Point3d(10, 20, 0), inserted.Position);
                        Assert.Equal(1.0, inserted.ScaleFactors.X);
                    }
                }
                File.Delete(Path.Combine(Path.GetTempPath(), name + ".dwg"));
            }
        }

        /// <summary>
        /// The opener names the style after the file and leaves its category at the first (AlignmentStyles): the
        /// content carries neither.
        /// </summary>
        [Fact]
        public async Task Open_a_Civil_3D_style_imports_it_into_the_active_civil_drawing()
        {
            using (var acad = new AcadProcess())
            {
                string name = "Centerline" + Guid.NewGuid().ToString("N");
                var source = new CivilDrawing(Path.Combine(acad.Folder, name + ".dwg"));
                source.Add("DatabaseServices.Styles.StyleBase", "Collection=AlignmentStyles", "Name=" + name);
                source.Add("DatabaseServices.Styles.StyleBase", "Collection=AlignmentStyles", "Name=Other");
                string styles = source.Save();
                Open(acad, new CivilDrawing(Path.Combine(acad.Folder, "Road.dwg")).Save());
                _cms.Reply(File.ReadAllText(styles), 200, "application/octet-stream");

                var opened = await Open(NewContent(ContentType.C3DStyle, name + ".dwg", DocumentType.AcadC), Proxy(acad));

                Assert.Empty(opened.Notifications);
                var imported = Objects(SaveAs(acad, "Styled.dwg"), "StyleBase");
                Assert.Equal(new[] { name }, imported.Select(s => ValueOf(s, "Name")));
                Assert.Equal("AlignmentStyles", ValueOf(imported.Single(), "Collection"));
                File.Delete(Path.Combine(Path.GetTempPath(), name + ".dwg"));
            }
        }

        /// <summary>
        /// The content's commands (its details on the CMS server): "_NEW" runs on its own first, then its place is taken
        /// by a LOAD of the content's file (no command of the stand-in) and the rest follow in order.
        /// </summary>
        [Fact]
        public async Task Open_a_CIM_template_runs_its_AutoCAD_commands_in_a_new_drawing()
        {
            using (var acad = new AcadProcess())
            {
                NewDrawing(acad);
                string site = Path.Combine(acad.Folder, "Site.dwg");
                _cms.Reply("{\"RunAutoCADCommands\":\"_NEW,saveas " + site + "\"}");

                var opened = await Open(NewContent(ContentType.CIMTemplate, "Site" + Guid.NewGuid().ToString("N") + ".dwt"), Proxy(acad));

                Assert.Empty(opened.Notifications);
                Assert.Equal("GET", _cms.Last.Method);
                Assert.Contains("/details", _cms.Last.PathAndQuery);
                string output = acad.WaitForOutput("saved " + site);
                Assert.Equal(2, output.Split(new[] { "created " }, StringSplitOptions.None).Length - 1);
                Assert.Contains("Unknown command \"LOAD:<FILE:///", output);
                Assert.True(output.IndexOf("Unknown command \"LOAD:") < output.IndexOf("saved " + site));
                Assert.Equal(site, (string)acad.Get("api/acad/documents/active")["FilePath"]);
                Assert.True(File.Exists(site));
            }
        }

        [Fact]
        public async Task Open_a_Dynamo_script_runs_it_on_the_active_drawing()
        {
            using (var acad = new AcadProcess())
            {
                string road = new CivilDrawing(Path.Combine(acad.Folder, "Road.dwg")).Save();
                Open(acad, road);
                var content = NewContent(ContentType.DynamoScript, "Tidy" + Guid.NewGuid().ToString("N") + ".dyn");
                _cms.Reply("{\"Nodes\":[]}", 200, "application/octet-stream");

                var opened = await Open(content, Proxy(acad));

                string script = Path.Combine(Path.GetTempPath(), content.ContentFiles[0].FileName);
                acad.WaitForOutput("Dynamo script " + script + " run on " + road);
                Assert.Equal(road, ((AcadContentLoadedEvent)opened.Loaded.Single()).DocumentData.FilePath);
                Assert.Empty(opened.Notifications);
                File.Delete(script);
            }
        }

        /// <summary>
        /// A command macro content (and AcadCore, which sends nothing without a command string) goes to AutoCAD as the
        /// LoadAcadLispRequest ContentOpener.LoadAcadCoreAsync builds: the content's commands ('#' removed) and its
        /// downloaded file. That method names WPF's Application (the main window's title), which Mono cannot compile,
        /// so its steps run here: the details, the download, the request as it builds it (no window), the proxy call.
        /// </summary>
        [Fact]
        public async Task A_command_macro_runs_its_commands_on_the_content_file()
        {
            using (var acad = new AcadProcess())
            {
                NewDrawing(acad);
                var content = NewContent(ContentType.AutocadCommandMacro, "Road" + Guid.NewGuid().ToString("N") + ".dwg");
                _cms.Reply("{\"RunAutoCADCommands\":\"#_open\"}");
                var details = await new ContentDetailsApi(_client).Details(content.Id.GetValueOrDefault());
                _cms.Reply(File.ReadAllText(new CivilDrawing(Path.Combine(acad.Folder, "Road.dwg")).Save()), 200, "application/octet-stream");
                var app = State(new UserSettings(), new List<string>());
                string file = await new ContentFileProvider(app).GetContentAbsolutePathAsync(content, null);

                var request = new LoadAcadLispRequest
                {
                    SrcFilePath = file?.Replace("\\", "/"),
                    WindowTitle = null,
                    CommandString = details.RunAutoCADCommands.Replace("#", ""),
                    ForceDownload = false,
                    LogRunAutoCADCommands = app.UserSettings.EnableAnalyticsCollection && app.UserSettings.LogRunAutoCADCommands,
                };
                Assert.Equal(0, await Proxy(acad).SendAndWaitForResponseAsync<LoadAcadLispRequest, short>(request));

                acad.WaitForOutput("opened " + file);
                Assert.Equal(file, (string)acad.Get("api/acad/documents/active")["FilePath"]);
                File.Delete(file);
            }
        }

        #region Helpers

        private sealed class Opened
        {
            public readonly List<NotificationMessage> Notifications = new List<NotificationMessage>();
            public readonly List<object> Loaded = new List<object>();
            public readonly List<string> Shown = new List<string>();
        }

        private static AcadDesignApplication Proxy(AcadProcess acad)
        {
            int port = TELBEZO.Hive.Cms.UI.Shared.HiveCmsServiceHelper.ProcessToPortConverter(acad.ProcessId);
            return new AcadDesignApplication(DesignApplicationType.AutoCAD, 2020, acad.ProcessId, "http://localhost:" + port + "/", Fake<ILogger>.Create(c => null));
        }

        /// <summary>
        /// The application state the opener reads (a double: ApplicationState needs a dialog presenter).
        /// </summary>
        private IApplicationState State(UserSettings settings, List<string> shown)
        {
            var clients = new HttpClients();
            clients.DesignToData.Contents = new ContentDetailsApi(_client);
            var state = new Dictionary<string, object>
            {
                { "get_SelectedRevitDocumentData", new SelectedRevitDocumentData() }, { "get_UserSettings", settings },
                { "get_RepositoryApi", new RepositoryApi(_client) }, { "get_DownloadsProgressWindow", new DownloadsProgressWindow() },
                { "get_HttpClients", clients },
                { "get_MessageService", Fake<IMessageService>.Create(c => { shown.Add(c.Args[0] + ": " + c.Args[1]); return null; }) },
            };
            return Fake<IApplicationState>.Create(c => state.TryGetValue(c.MethodName, out var value) ? value : null);
        }

        /// <summary>
        /// Opens the content with the program's content opener and file provider, the manager (a double: the real one
        /// needs a WPF collection view) finding the proxy; on the thread pool, so that the test can answer the host's
        /// prompts meanwhile.
        /// </summary>
        private Task<Opened> Open(Content content, AcadDesignApplication proxy)
        {
            return Task.Run(async () =>
            {
                var opened = new Opened();
                var app = State(new UserSettings(), opened.Shown);
                var manager = Fake<IDesignApplicationManager>.Create(c => c.MethodName == "FindCompatibleDesignApplication" ? proxy : null);
                var opener = new ContentOpener(app, new ContentFileProvider(app), manager, null, new DashboardDS());

                Action<NotificationMessage> notified = m => opened.Notifications.Add(m);
                Action<TELBEZO.Hive.Cms.UI.Shared.Events.ContentLoadedEvent> loaded = e => { if (e.ContentId == content.Id) opened.Loaded.Add(e); };
                MessageDistributor.Subscribe(notified);
                MessageDistributor.Subscribe(loaded);
                try { await opener.OpenAsync(content, true, true, Guid.NewGuid()); }
                finally { MessageDistributor.Unsubscribe(notified); MessageDistributor.Unsubscribe(loaded); }
                return opened;
            });
        }

        /// <summary>
        /// AutoCAD content with one file for AutoCAD 2018 (the file AutoCAD 2020 takes).
        /// </summary>
        private static Content NewContent(ContentType contentType, string fileName, DocumentType documentType = DocumentType.AcadD)
        {
            var content = new Content { Id = Guid.NewGuid(), Name = Path.GetFileNameWithoutExtension(fileName), DocumentType = documentType, ContentType = contentType };
            content.ReportingFullName = "AutoCAD/" + content.Id;
            content.ContentFiles.Add(new ContentFile { FileId = Guid.NewGuid(), FileName = fileName, ProductVersion = 2018, Version = 1 });
            return content;
        }

        /// <summary>
        /// A drawing holding the block of that name (a text), made with the stand-in's Database API.
        /// </summary>
        private static string MakeBlockDrawing(string folder, string blockName)
        {
            string path = Path.Combine(folder, blockName + ".dwg");
            using (var db = new Database(true, true))
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                    var block = new BlockTableRecord { Name = blockName };
                    table.Add(block);
                    tr.AddNewlyCreatedDBObject(block, true);
                    var text = new DBText { Position = new Point3d(2, 1, 0), TextString = "V" };
                    block.AppendEntity(text);
                    tr.AddNewlyCreatedDBObject(text, true);
                    tr.Commit();
                }
                db.SaveAs(path, DwgVersion.Current);
            }
            return path;
        }

        /// <summary>
        /// A drawing with the TELBEZO standards dictionary saved with the stand-in's Database API, into whose file Civil 3D objects are then written (the
        /// stand-in's Civil 3D API reads them from there), as tests/CmsAcad/CivilTests.cs does.
        /// </summary>
        private sealed class CivilDrawing
        {
            private readonly string _path;
            private readonly XDocument _xml;
            private long _lastHandle;

            public CivilDrawing(string path)
            {
                _path = path;
                using (var db = new Database(true, true))
                {
                    using (var tr = db.TransactionManager.StartTransaction())
                    {
                        // The TELBEZO standards dictionary: the add-in runs Dynamo scripts only in such a drawing.
                        ((DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite)).SetAt("TELBEZO_STANDARD_USER", new DBDictionary());
                        tr.Commit();
                    }
                    db.SaveAs(path, DwgVersion.Current);
                }
                _xml = XDocument.Load(path);
                _lastHandle = (long)_xml.Root.Attribute("lastHandle");
            }

            /// <summary>
            /// Adds an object of a Civil 3D class with "name=text" values.
            /// </summary>
            public void Add(string civilClass, params string[] values)
            {
                _xml.Root.Add(new XElement("Object", new XAttribute("handle", (++_lastHandle).ToString("X")), new XAttribute("class", "Autodesk.Civil." + civilClass),
                    values.Select(v => new XElement("Value", new XAttribute("name", v.Substring(0, v.IndexOf('='))), new XAttribute("type", "String"), v.Substring(v.IndexOf('=') + 1)))));
            }

            public string Save()
            {
                _xml.Root.SetAttributeValue("lastHandle", _lastHandle);
                _xml.Save(_path);
                return _path;
            }
        }

        private static XElement[] Objects(string path, string className) => XDocument.Load(path).Root.Elements("Object")
            .Where(o => ((string)o.Attribute("class")).EndsWith("." + className) && o.Attribute("erased") == null).ToArray();

        private static string ValueOf(XElement o, string name) => (string)o.Elements("Value").FirstOrDefault(v => (string)v.Attribute("name") == name);

        private static void NewDrawing(AcadProcess acad)
        {
            acad.Type("new");
            acad.WaitForOutput("created ");
        }

        private static void Open(AcadProcess acad, string path)
        {
            acad.Type("open " + path);
            acad.WaitForOutput("opened " + path);
        }

        private static string SaveAs(AcadProcess acad, string fileName)
        {
            string path = Path.Combine(acad.Folder, fileName);
            acad.Type("saveas " + path);
            acad.WaitForOutput("saved " + path);
            return path;
        }

        #endregion
    }
}
