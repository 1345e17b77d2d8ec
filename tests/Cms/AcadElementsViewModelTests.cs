/*
 * Tests the AutoCAD element dialogs' view models by driving their commands and checking what each
 * one hands back: the macro's insert data, the selected LISP functions and drawing elements, and
 * the loaded content component. Each test instance owns a temporary folder for picked images and a
 * list of exception-handler calls, and both are asserted on and then dropped in Dispose. Every
 * `Fake<T>` is built from one callback that sees each call's method name and arguments and returns
 * its result. The reflection helpers at the end read and write private fields and run private
 * methods on view models built without their constructors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Autodesk.AutoCAD.DatabaseServices;
using Program.Tests.Account;
using Program.Tests.CmsAcad;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.ViewModels;
using Xunit;
using DesignApplicationType = TELBEZO.Hive.Cms.UI.Shared.Models.DesignApplicationType;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The AutoCAD element screens of HIVE CMS: a command macro made for a drawing block
    /// (name, command string, preview image picked and scaled) kept in its insert data for the uploader; the LISP
    /// functions and the drawing elements (read from the drawings by the real AutoCAD add-in, 010, in the AutoCAD
    /// stand-in host) checked and added; the component of an AutoCAD content version (from the details the CMS server,
    /// a TestServer here, answers) chosen. The LISP and drawing-element selectors' constructors name WPF's
    /// CollectionViewSource, which Mono lacks: they are built uninitialized with their fields set as the constructors
    /// set them, a fake collection view in place of WPF's, and the methods their commands run called by name.
    /// </summary>
    // The tests that run a CAD stand-in host as a process of their own run one at a time: together they time out.
    [Collection("CAD hosts")]
    public class AcadElementsViewModelTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own uniquely named
        /// folder under the temp path.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "AcadElements" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds each exception-handler call as "Method: arg | arg", with exceptions reduced to
        /// their type name, so a test can compare the whole log to an exact list.
        /// </summary>
        private readonly List<string> _handled = new List<string>();

        public AcadElementsViewModelTests()
        {
            // The folder must exist before Png saves into it or a test writes a file there.
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // The recursive delete removes the folder together with every picked or written file.
            Directory.Delete(_folder, true);
        }

        #region Create an AutoCAD command macro

        /// <summary>
        /// The macro screen with its image picker answering the given file (null: the user cancels).
        /// </summary>
        private sealed class MacroViewModel : AcadCommandMacroViewModel
        {
            public string PickedImage;

            /// <summary>
            /// Replaces the file dialog, so UpdatePreviewImageCommand gets whatever path the test
            /// put in PickedImage.
            /// </summary>
            protected override string ImportImage() => PickedImage;
        }

        private MacroViewModel Macro(CommandMacroInsertData data)
        {
            // The handler records the call and returns null. The lock stops calls made from other
            // threads from corrupting the list.
            var vm = new MacroViewModel
            {
                ExceptionHandler = Fake<IExceptionHandler>.Create(c => { lock (_handled) _handled.Add(c.MethodName + ": " + string.Join(" | ", c.Args.Select(a => a is Exception e ? e.GetType().Name : a))); return null; })
            };
            // Fills the screen from the insert data, including the command string built from
            // FilePath and Name.
            vm.SetAcadCommandMacroInsertValues(data);
            return vm;
        }

        private string Png(int width, int height)
        {
            // A fresh GUID in the name keeps several picks in one test from overwriting each
            // other.
            var path = Path.Combine(_folder, "picked" + Guid.NewGuid().ToString("N") + ".png");
            // A blank bitmap is enough, because the tests only look at the pixel size that comes
            // back.
            using (var bitmap = new Bitmap(width, height))
                bitmap.Save(path, ImageFormat.Png);
            return path;
        }

        private static Size ImageSize(byte[] bytes)
        {
            // The size is read back from the saved bytes, which shows whether they were scaled.
            using (var image = Image.FromStream(new MemoryStream(bytes)))
                return image.Size;
        }

        [Fact]
        public void Saving_a_command_macro_keeps_its_name_command_and_default_preview_in_its_insert_data_and_closes_accepted()
        {
            var data = new CommandMacroInsertData { Name = "Door", FilePath = @"C:\Blocks\door.dwg" };
            var vm = Macro(data);

            // Worked example: FilePath C:\Blocks\door.dwg and Name Door give -INSERT _B
            // "C:\Blocks\door.dwg=Door". The block name follows the path after an equals sign.
            Assert.Equal("-INSERT _B \"C:\\Blocks\\door.dwg=Door\"", vm.CommandMacroCommandString);
            Assert.False(vm.SaveAcadCommandMacroCommand.CanExecute(null)); // no name yet
            vm.CommandMacroName = "Insert door";
            vm.CommandMacroDescription = "Places the door block";
            vm.SaveAcadCommandMacroCommand.Execute(null);

            Assert.Equal(new object[] { "Insert door", "Places the door block", "-INSERT _B \"C:\\Blocks\\door.dwg=Door\"" },
                new object[] { data.Name, data.Description, data.CommandString });
            Assert.Equal(new Size(64, 64), ImageSize(data.PreviewImage)); // the built-in command-line sign, as it is
            // Same instance, not just equal bytes: an unpicked default preview is stored as it is,
            // not re-encoded.
            Assert.Same(vm.CommandMacroPreviewImage, data.PreviewImage);
            Assert.True(vm.CommandMacroSettingsSaved);
            Assert.True(vm.DialogResult);
            Assert.Empty(_handled);
        }

        [Fact]
        public void A_picked_preview_image_replaces_the_default_and_is_scaled_to_the_preview_size_when_saved()
        {
            var data = new CommandMacroInsertData { Name = "Door", FilePath = @"C:\Blocks\door.dwg" };
            var vm = Macro(data);
            string picked = Png(400, 100);
            vm.PickedImage = picked;

            vm.UpdatePreviewImageCommand.Execute(null);
            // At pick time the preview holds the file's bytes unchanged. Scaling only happens on
            // save.
            Assert.Equal(File.ReadAllBytes(picked), vm.CommandMacroPreviewImage);

            vm.CommandMacroName = "Door";
            vm.SaveAcadCommandMacroCommand.Execute(null);
            // Worked example: 400 by 100 is saved as 200 by 50. Both sides are halved, so the 4:1
            // ratio is kept.
            Assert.Equal(new Size(200, 50), ImageSize(data.PreviewImage));
            Assert.True(vm.CommandMacroSettingsSaved);
        }

        [Fact]
        public void Cancelling_or_an_unreadable_pick_keeps_the_preview_and_only_logs_the_failure()
        {
            var vm = Macro(new CommandMacroInsertData { Name = "Door", FilePath = "door.dwg" });
            var before = vm.CommandMacroPreviewImage;

            vm.PickedImage = null;
            // A null pick counts as a cancel: nothing changes and nothing is logged.
            vm.UpdatePreviewImageCommand.Execute(null);
            Assert.Same(before, vm.CommandMacroPreviewImage);
            Assert.Empty(_handled);

            vm.PickedImage = Path.Combine(_folder, "missing.png");
            vm.UpdatePreviewImageCommand.Execute(null);
            Assert.Same(before, vm.CommandMacroPreviewImage);
            // A missing file goes to Log, not Handle, so the user sees no message. The empty text
            // after the separator is a second argument that is null or empty.
            Assert.Equal(new[] { "Log: FileNotFoundException | " }, _handled);
        }

        [Fact]
        public void A_name_with_a_backslash_or_a_picked_file_that_is_no_image_is_not_saved_and_is_reported()
        {
            var data = new CommandMacroInsertData { Name = "Door", FilePath = "door.dwg" };
            var vm = Macro(data);

            vm.CommandMacroName = @"Doors\Door";
            // Execute still runs for the backslash name; the validation inside it rejects the
            // name.
            Assert.True(vm.SaveAcadCommandMacroCommand.CanExecute(null)); // only an empty name disables it
            vm.SaveAcadCommandMacroCommand.Execute(null);
            Assert.Equal(new[] { "Handle: Unable to save: enter a name without a backslash. | HIVE CMS" }, _handled);
            // A rejected save writes nothing into the insert data and leaves DialogResult unset,
            // so the dialog stays open.
            Assert.Equal("Door", data.Name);
            Assert.False(vm.CommandMacroSettingsSaved);
            Assert.Null(vm.DialogResult);

            _handled.Clear();
            var notImage = Path.Combine(_folder, "notes.png");
            File.WriteAllText(notImage, "not an image");
            vm.PickedImage = notImage;
            // Picking the text file raises nothing, because its bytes are read as they are. The
            // failure only comes at save, when the bytes are handled as an image.
            vm.UpdatePreviewImageCommand.Execute(null);
            vm.CommandMacroName = "Door";
            vm.SaveAcadCommandMacroCommand.Execute(null);
            Assert.Equal(new[] { "Handle: ArgumentException | Saving the changes failed. | HIVE CMS" }, _handled);
            Assert.False(vm.CommandMacroSettingsSaved);
            Assert.Null(vm.DialogResult);
        }

        #endregion

        #region Choose LISP elements to add

        private static SelectLispElementViewModel Lisp(params LispElementItem[] items)
        {
            // No constructor runs, so every field starts out null. The item list and the view must
            // be set before SetElementItem fills the list.
            var vm = (SelectLispElementViewModel)FormatterServices.GetUninitializedObject(typeof(SelectLispElementViewModel));
            SetField(vm, "_lispElementItems", new ObservableRangeCollection<LispElementItem>());
            // Every member of this view returns null. The LISP paths tested here therefore must
            // not enumerate it, which is why checking reaches items the filter hides.
            SetField(vm, "_LispElementItemsView", Fake<ICollectionView>.Create(c => null));
            vm.SetElementItem(items);
            return vm;
        }

        private static LispElementItem Function(int id, string name) => new LispElementItem(new LispElementData(id, name, @"C:\Lisp\tools.lsp"));

        [Fact]
        public void Adding_LISP_elements_gives_the_checked_functions()
        {
            LispElementItem door = Function(1, "C:DOOR"), wall = Function(2, "C:WALL"), roof = Function(3, "C:ROOF");
            var vm = Lisp(door, wall, roof);
            door.IsChecked = roof.IsChecked = true;

            Call(vm, "SelectLispItems"); // what Add runs before it closes the dialog
            Assert.Equal(new[] { "C:DOOR", "C:ROOF" }, vm.SelectedLispElements.Select(e => e.FunctionName));
            // The selection holds the items' own data objects, not copies.
            Assert.Same(door.Data, vm.SelectedLispElements.First());

            Call(vm, "ToggleCheckItem", false); // Uncheck
            Call(vm, "SelectLispItems");
            Assert.Empty(vm.SelectedLispElements);
        }

        [Fact]
        public void The_LISP_filter_shows_the_functions_whose_name_holds_the_text_and_checking_reaches_hidden_ones_too()
        {
            LispElementItem door = Function(1, "C:DOOR"), wall = Function(2, "C:WALL");
            var vm = Lisp(door, wall);
            // Calls the view model's filter predicate directly, as the collection view would for
            // each item.
            Func<LispElementItem, bool> shown = i => (bool)Call(vm, "FilterLispElementItem", i);

            // Matching ignores case: "door" matches C:DOOR.
            vm.LispElementFilterText = "door";
            Assert.Equal(new[] { true, false }, new[] { shown(door), shown(wall) });
            Call(vm, "ToggleCheckItem", true); // Check: every item, shown or not
            Assert.True(wall.IsChecked);

            // A filter of only whitespace hides nothing.
            vm.LispElementFilterText = " ";
            Assert.Equal(new[] { true, true }, new[] { shown(door), shown(wall) });
            // Ordering by SortOrderKey puts the input wall, door back into name order: C:DOOR,
            // C:WALL.
            Assert.Equal(new[] { "C:DOOR", "C:WALL" }, new[] { wall, door }.OrderBy(i => i.SortOrderKey).Select(i => i.Data.FunctionName));
        }

        #endregion

        #region Choose AutoCAD drawing elements to upload

        private static SelectAcadElementsViewModel Drawing(IDesignApplicationManager manager, params FileItem[] files)
        {
            // Built uninitialized like the LISP selector. The manager, the drawing files and the
            // item list are set here, as the constructor would set them.
            var vm = (SelectAcadElementsViewModel)FormatterServices.GetUninitializedObject(typeof(SelectAcadElementsViewModel));
            var items = new ObservableRangeCollection<AcadContainerDrawingItem>();
            SetField(vm, "_designApplicationManager", manager);
            SetField(vm, "_FileItems", files.ToList());
            SetField(vm, "_drawingElementItems", items);
            // The collection view lists the items its filter (the view model's) lets through.
            SetField(vm, "<DrawingElementItemsView>k__BackingField", Fake<ICollectionView>.Create(c =>
                c.MethodName == "GetEnumerator" ? items.Where(i => (bool)Call(vm, "FilterDrawingElementItem", i)).ToList().GetEnumerator() : (object)null));
            return vm;
        }

        /// <summary>
        /// Every element is a Block whose ContentContainerUrl is the drawing's path. The add-in
        /// uses that path to find the drawing.
        /// </summary>
        private static FileItem DrawingFile(string path, params string[] names) => new FileItem
        {
            RevitAcadElements = names.Select(n => new AcadContainerDrawingItem(new AcadElementData { Name = n, Category = "Block", ContentContainerUrl = path })).ToList()
        };

        private static List<AcadContainerDrawingItem> Items(SelectAcadElementsViewModel vm) =>
            ((IEnumerable<AcadContainerDrawingItem>)GetField(vm, "_drawingElementItems")).ToList();

        [Fact]
        public async Task The_elements_of_the_drawings_are_listed_once_each_completed_by_AutoCAD_and_the_checked_ones_added()
        {
            using (var acad = new AcadProcess())
            {
                string plan = MakeDrawing(acad.Folder);
                // Only GetCurrentDesignApplication answers, with a client for the AutoCAD process
                // started above.
                var manager = Fake<IDesignApplicationManager>.Create(c => c.MethodName == "GetCurrentDesignApplication" ? Proxy(acad) : null);
                var vm = Drawing(manager, DrawingFile(plan, "Door", "Window"), DrawingFile(plan, "DOOR", "Stair"));

                await vm.InitializeViewModelAsync();

                var items = Items(vm);
                // Worked example: the files list Door, Window, then DOOR, Stair. DOOR matches Door
                // without regard to case and is dropped, which leaves three items in first-seen
                // order.
                Assert.Equal(new[] { "Door", "Window", "Stair" }, items.Select(i => i.Name));
                // The block Door has a preview icon in the drawing; the add-in sends it, and the item takes it.
                Assert.NotEmpty(items[0].Data.ImageBytes);
                Assert.Null(items[2].Data.ImageBytes); // no such block in the drawing

                items[0].IsChecked = items[1].IsChecked = true;
                Call(vm, "SelectDrawingItems"); // what Add runs before it closes the dialog
                Assert.Equal(new[] { "Door", "Window" }, vm.SelectedDrawingElements.Select(e => e.Name));
                // Each selected element keeps the drawing path from its file item.
                Assert.All(vm.SelectedDrawingElements, e => Assert.Equal(plan, e.ContentContainerUrl));
            }
        }

        [Fact]
        public async Task The_filter_limits_what_is_checked_and_added_and_without_AutoCAD_the_elements_stay_as_listed()
        {
            // Every call returns null, so there is no current AutoCAD. Initialization still lists
            // the elements, just without data from a drawing.
            var manager = Fake<IDesignApplicationManager>.Create(c => null);
            var vm = Drawing(manager, DrawingFile("plan.dwg", "Door", "Window", "Wide door"));
            await vm.InitializeViewModelAsync();
            Assert.All(Items(vm), i => Assert.Null(i.Data.ImageBytes));

            vm.DrawingElementFilterText = "DOOR";
            Call(vm, "ToggleCheckItem", true); // Check: only the shown items
            // "DOOR" matches Door and Wide door, ignoring case. Here Check goes through the view,
            // so Window, which is hidden, stays unchecked.
            Assert.Equal(new[] { true, false, true }, Items(vm).Select(i => i.IsChecked));

            Items(vm)[1].IsChecked = true;
            Call(vm, "SelectDrawingItems");
            Assert.Equal(new[] { "Door", "Wide door" }, vm.SelectedDrawingElements.Select(e => e.Name)); // Window is hidden

            vm.DrawingElementFilterText = "";
            Call(vm, "SelectDrawingItems");
            // Clearing the filter shows all three items again, so the hidden but checked Window is
            // now selected too.
            Assert.Equal(new[] { "Door", "Window", "Wide door" }, vm.SelectedDrawingElements.Select(e => e.Name));
        }

        /// <summary>
        /// A drawing with the block Door (with a preview icon) and the block Window (without), made with the stand-in's
        /// Database API.
        /// </summary>
        private static string MakeDrawing(string folder)
        {
            string path = Path.Combine(folder, "Plan.dwg");
            // The two true arguments build a default drawing that is not tied to an open document.
            using (var db = new Database(true, true))
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var blocks = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                    foreach (var block in new[] { new BlockTableRecord { Name = "Door", PreviewIcon = new Bitmap(32, 32) }, new BlockTableRecord { Name = "Window" } })
                    {
                        blocks.Add(block);
                        // Registers the new record with the transaction, so Commit writes it into
                        // the block table.
                        tr.AddNewlyCreatedDBObject(block, true);
                    }
                    // The commit must come before SaveAs, or the saved file would lack the blocks.
                    tr.Commit();
                }
                db.SaveAs(path, DwgVersion.Current);
            }
            return path;
        }

        private static AcadDesignApplication Proxy(AcadProcess acad)
        {
            // The add-in's port is derived from the process id, so the client reaches the add-in
            // inside that process.
            int port = TELBEZO.Hive.Cms.UI.Shared.HiveCmsServiceHelper.ProcessToPortConverter(acad.ProcessId);
            return new AcadDesignApplication(DesignApplicationType.AutoCAD, 2020, acad.ProcessId, "http://localhost:" + port + "/", Fake<ILogger>.Create(c => null));
        }

        #endregion

        #region Choose the component of an AutoCAD content version

        /// <summary>
        /// Version entries: 1 (API 2020: Single with an Id, a null entry, Double with no Id), 2
        /// (API 2022), a null entry, 3 (no properties), and 4 (API 2020: Double, Pocket).
        /// </summary>
        private const string Details = "{\"Id\":\"8c4c5cf4-0b43-4a55-9d8e-0f2f7a1b2c3d\",\"Name\":\"Doors\",\"ContentFileDetails\":[" +
            "{\"FileVersion\":1,\"VersionProperties\":{\"RevitApiVersion\":2020,\"ContentFileComponents\":[{\"Id\":\"11111111-1111-1111-1111-111111111111\",\"Name\":\"Single\"},null,{\"Name\":\"Double\"}]}}," +
            "{\"FileVersion\":2,\"VersionProperties\":{\"RevitApiVersion\":2022,\"ContentFileComponents\":[{\"Name\":\"Sliding\"}]}}," +
            "null," +
            "{\"FileVersion\":3,\"VersionProperties\":null}," +
            "{\"FileVersion\":4,\"VersionProperties\":{\"RevitApiVersion\":2020,\"ContentFileComponents\":[{\"Name\":\"Double\"},{\"Name\":\"Pocket\"}]}}]}";

        /// <summary>
        /// The content's details as the program reads them from the CMS server (ContentClient.GetDetailsAsync).
        /// </summary>
        private static async Task<ContentDetails> ReadDetails()
        {
            using (var cms = new TestServer())
            {
                // BaseUri ends in "api". Cutting that off gives the server root, which both the
                // sign-in tools and the CMS client start from.
                var root = cms.BaseUri.Substring(0, cms.BaseUri.Length - "api".Length);
                using (var http = new HiveCmsHttpClient(root + "cms"))
                {
                    var auth = new AuthenticationTools(root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
                    await auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts);
                    // Drops the sign-in requests, so Single below sees only the details request
                    // and throws if there is any other.
                    cms.Requests.Clear();
                    // Queues the JSON the server answers to the next request.
                    cms.Reply(Details);
                    var id = Guid.Parse("8c4c5cf4-0b43-4a55-9d8e-0f2f7a1b2c3d");
                    var details = await new ContentClient(http, auth).GetDetailsAsync(id);
                    // The client adds api/v3/content/{id}/details and sends both exclude flags as
                    // False, so properties and components come back.
                    Assert.Equal("GET /cms/api/v3/content/" + id + "/details?excludeProperties=False&excludeContentFileComponents=False", cms.Requests.Single().Method + " " + cms.Requests.Single().PathAndQuery);
                    return details;
                }
            }
        }

        [Fact]
        public async Task Loading_takes_the_chosen_component_of_the_chosen_version_saved_in_the_AutoCAD_version()
        {
            // 2020 is the API version the versions are filtered by.
            var vm = new AcadContentTypeSelectorViewModel(await ReadDetails(), 2020);

            // Version 2 is dropped for API 2022, and the null entry and version 3 for having no
            // properties. That leaves 1 and 4, and the first is preselected.
            Assert.Equal(new int?[] { 1, 4 }, vm.Versions.Select(v => v.FileVersion));
            Assert.Same(vm.Versions[0], vm.SelectedVersion);
            Assert.Equal(new[] { "Single", "Double" }, vm.AcadFileTypes.Select(t => t.Description));
            // The first component of the chosen version starts out selected.
            Assert.Equal(new[] { true, false }, vm.AcadFileTypes.Select(t => t.IsSelected));

            vm.LoadSelectedAcadFileTypeCommand.Execute(null);
            Assert.Equal(Guid.Parse("11111111-1111-1111-1111-111111111111"), vm.SelectedContent.Id);
            Assert.True(vm.DialogResult);

            // Another version: its own components; the one loaded is that version's.
            vm.SelectedVersion = vm.Versions[1];
            // Changing the version clears what was loaded before.
            Assert.Null(vm.SelectedContent);
            vm.AcadFileTypes[0].IsSelected = false;
            vm.AcadFileTypes[1].IsSelected = true;
            vm.LoadSelectedAcadFileTypeCommand.Execute(null);
            // Worked example: version 4 lists Double, Pocket. The second is selected, so Pocket
            // loads.
            Assert.Equal("Pocket", vm.SelectedContent.Name);
        }

        [Fact]
        public async Task A_component_listed_after_an_empty_entry_loads()
        {
            // Version 1 lists Single, an empty entry, then Double; Double is chosen.
            var details = await ReadDetails();
            var vm = new AcadContentTypeSelectorViewModel(details, 2020);
            // The null entry is left out of the list, so index 1 is Double, which is entry 2 of
            // the version's raw components.
            vm.AcadFileTypes[0].IsSelected = false;
            vm.AcadFileTypes[1].IsSelected = true;

            vm.LoadSelectedAcadFileTypeCommand.Execute(null);

            // Same instance: the loaded component is the object deserialized from the server, even
            // though it has no Id.
            Assert.Same(details.ContentFileDetails[0].VersionProperties.ContentFileComponents[2], vm.SelectedContent);
            Assert.True(vm.DialogResult);
        }

        [Fact]
        public async Task Nothing_loads_without_a_chosen_component_and_a_version_without_AutoCAD_properties_lists_none()
        {
            var details = await ReadDetails();
            var vm = new AcadContentTypeSelectorViewModel(details, 2020);
            vm.AcadFileTypes[0].IsSelected = false;
            // Load is disabled while no component is selected.
            Assert.False(vm.LoadSelectedAcadFileTypeCommand.CanExecute(null));

            // Setting a version rebuilds the component list from that version's properties. With
            // none, the list is empty.
            vm.SelectedVersion = details.ContentFileDetails[3]; // FileVersion 3: no AutoCAD properties
            Assert.Empty(vm.AcadFileTypes);
            Assert.False(vm.LoadSelectedAcadFileTypeCommand.CanExecute(null));

            // No version targets API 2018, so nothing is selected or listed.
            var none = new AcadContentTypeSelectorViewModel(details, 2018);
            Assert.Empty(none.Versions);
            Assert.Null(none.SelectedVersion);
            Assert.Empty(none.AcadFileTypes);
        }

        #endregion

        /// <summary>
        /// GetMethod finds one non-public instance method by name. Invoke wraps any exception the
        /// method throws in a TargetInvocationException.
        /// </summary>
        private static object Call(object vm, string method, params object[] args) =>
            vm.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, args);

        private static FieldInfo Field(object vm, string name)
        {
            // A private field is only found on the type that declares it, so each base type is
            // searched in turn.
            for (var type = vm.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                    return field;
            }
            // A misspelt or renamed field fails here by name instead of as a null reference later.
            throw new MissingFieldException(vm.GetType().Name, name);
        }

        private static object GetField(object vm, string name) => Field(vm, name).GetValue(vm);

        private static void SetField(object vm, string name, object value) => Field(vm, name).SetValue(vm, value);
    }
}
