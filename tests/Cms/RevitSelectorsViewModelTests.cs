/*
 * Tests the sheet-view, project-element and open-RVT view models against a real sheets reader and
 * a TestServer that answers for the add-in's web API. A shared set of reflection helpers reaches
 * private fields and methods so the view models can be driven without their WPF views. The tests
 * share no state; each builds its own view model and, where the add-in is called, its own
 * TestServer disposed at the end of the test. The open-RVT tests read back the JSON body the
 * add-in received and compare it with the options set on the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Program.Tests.Account;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.FileReader;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Hive.Cms.ViewModels;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The Revit loading options of HIVE CMS through their view models: the sheet views
    /// to load (names read by the sheets file reader of the application state), the project elements to load (read from
    /// the Revit add-in's web API, stood in by a TestServer, through the Revit proxy), and the options for opening an RVT
    /// (sent to the add-in's api/revit/projects/open). Picking one element (RevitProjectElementSelectorViewModel) is
    /// not tested: its SelectProjectElement names WPF's MessageBox, so Mono cannot compile it.
    /// </summary>
    public class RevitSelectorsViewModelTests
    {
        #region Sheet views

        /// <summary>
        /// Three viewports of a sheet showing the views 10, 11 and 12, as the add-in reads them (each named by its view).
        /// </summary>
        private static List<RevitElementData> Viewports() => new List<RevitElementData>
        {
            Viewport(101, 12, "Section A"), Viewport(100, 10, "Level 1"), Viewport(102, 11, "Level 2"),
        };

        /// <summary>
        /// The view's id goes into FileData.ReferencedViewId and its name into the element name;
        /// the sheets reader test shows that an element with no FileData contributes no view.
        /// </summary>
        private static RevitElementData Viewport(int id, int viewId, string viewName) =>
            new RevitElementData(id, viewName) { FileData = new RevitElementFileData { Path = @"C:\Sheets.rvt", ReferencedViewId = viewId } };

        /// <summary>
        /// The reader has already read the viewports before the view model is built, so its view
        /// names are ready when InitializeViewNames asks for them.
        /// </summary>
        private static RevitSheetViewsSelectorViewModel SheetViews(List<RevitElementData> viewports)
        {
            var reader = new RevitSheetsFileReader();
            reader.Read(viewports);
            // The application state answers only the RevitSheetsFileReader getter and gives null
            // for every other member, so the view model can reach nothing else of the state.
            return new RevitSheetViewsSelectorViewModel(Fake<IApplicationState>.Create(c => c.MethodName == "get_RevitSheetsFileReader" ? reader : null), 2020);
        }

        /// <summary>
        /// The viewports are listed as views 12, 10 and 11, yet the names come back as Level 1,
        /// Level 2, Section A (views 10, 11, 12); name order and id order agree here, so either
        /// would give this result.
        /// </summary>
        [Fact]
        public async Task Choose_sheet_views_lists_the_views_filters_them_and_names_the_ticked_view_on_its_viewport()
        {
            var viewports = Viewports();
            var vm = SheetViews(viewports);

            await vm.InitializeViewNames(viewports);
            Assert.Equal(new[] { "Level 1", "Level 2", "Section A" }, vm.ViewNames.Select(i => i.Name));
            Assert.Equal(3, vm.RevitSheetVieEntities.Count);

            // The upper-case filter still keeps both Level views (ids 10 and 11) and drops Section
            // A, so the match ignores case.
            vm.ViewNameFilter = "LEVEL";
            await vm.FilterViewNames();
            Assert.Equal(new[] { 10, 11 }, vm.ViewNames.Select(i => i.Id));

            // Only the Level 2 row (view 11) is ticked, so only viewports[2], whose
            // ReferencedViewId is 11, is named; viewports[1] shows view 10 and is left null.
            vm.ViewNames.Single(i => i.Name == "Level 2").IsSelected = true;
            vm.LoadSelectedViewsCommand.Execute(null);

            Assert.Equal("Level 2", viewports[2].RevitLoadSheetView);
            Assert.Equal("Level 2", viewports[2].RevitSheetViewport.ViewName);
            Assert.Null(viewports[1].RevitLoadSheetView);
            Assert.Equal(1, vm.TotalSheetViews);
            Assert.True(vm.DialogResult);
        }

        /// <summary>
        /// The filter is set but FilterViewNames is never called, so LoadAllViewsCommand applies
        /// the filter text itself rather than relying on the filtered list.
        /// </summary>
        [Fact]
        public async Task Load_all_views_names_every_viewport_whose_view_passes_the_filter_and_clears_the_ticks()
        {
            var viewports = Viewports();
            var vm = SheetViews(viewports);
            await vm.InitializeViewNames(viewports);
            vm.ViewNames.First().IsSelected = true;

            vm.ViewNameFilter = "level";
            vm.LoadAllViewsCommand.Execute(null);

            // Traced in list order, viewports[0] shows Section A, which fails "level" and stays
            // null, while views 10 and 11 pass and are named, giving a total of 2.
            Assert.Equal(new[] { null, "Level 1", "Level 2" }, viewports.Select(v => v.RevitLoadSheetView));
            Assert.Equal(2, vm.TotalSheetViews);
            Assert.DoesNotContain(vm.ViewNames, i => i.IsSelected);

            // With no filter every viewport is named.
            vm.ViewNameFilter = "";
            // Running the command again with an empty filter names all three viewports, Section A
            // included, and the total goes from 2 to 3.
            vm.LoadAllViewsCommand.Execute(null);
            Assert.Equal(3, vm.TotalSheetViews);
            Assert.Equal("Section A", viewports[0].RevitSheetViewport.ViewName);
        }

        /// <summary>
        /// The reader keeps what it has read across calls: the second Read adds a new name for view
        /// 11 and an element without FileData, which is ignored.
        /// </summary>
        [Fact]
        public async Task The_sheets_reader_lists_only_views_it_has_read_once_each_and_a_later_read_renames_a_view()
        {
            var reader = new RevitSheetsFileReader();
            reader.Read(Viewports());
            reader.Read(new[] { Viewport(103, 11, "Level 2 - Renamed"), new RevitElementData(104, "No file") });

            // The ids 11, 11, 10, 99 give two names: the repeated 11 appears once with its later
            // name, 10 follows in request order, and 99 was never read, so it is skipped.
            var names = await reader.GetViewNamesAsync(new[] { 11, 11, 10, 99 });
            Assert.Equal(new[] { "Level 2 - Renamed", "Level 1" }, names.Select(i => i.Name));
            Assert.Empty(await reader.FilterViewNamesAsync(new[] { 10, 11, 12 }, "elevation"));
        }

        #endregion

        #region Project elements

        /// <summary>
        /// Passing null as the running application means no design application is open, which
        /// leaves the element list empty.
        /// </summary>
        private static SelectRevitProjectElementsViewModel ProjectElements(DesignApplication running)
        {
            // The constructor names WPF's CollectionViewSource (for ProjectElementItemsView), which Mono lacks: the view
            // model is built with its fields set as the constructor sets them, without the view.
            var vm = (SelectRevitProjectElementsViewModel)FormatterServices.GetUninitializedObject(typeof(SelectRevitProjectElementsViewModel));
            // The manager answers GetCurrentDesignApplication with the given application and every
            // other call with null.
            SetField(vm, "_designApplicationManager", Fake<IDesignApplicationManager>.Create(c => c.MethodName == "GetCurrentDesignApplication" ? running : null));
            // The collection must exist beforehand, because InitializeViewModelAsync fills it and
            // Items reads it.
            SetField(vm, "_projectElementItems", new ObservableRangeCollection<RevitProjectElementItem>());
            return vm;
        }

        /// <summary>
        /// Reads the private collection the view model fills and returns it as a list, so tests can
        /// index it and tick its rows.
        /// </summary>
        private static List<RevitProjectElementItem> Items(SelectRevitProjectElementsViewModel vm) =>
            ((IEnumerable<RevitProjectElementItem>)GetField(vm, "_projectElementItems")).ToList();

        /// <summary>
        /// The reply holds element 1 twice, so the list keeps the duplicate and the selection
        /// collapses it.
        /// </summary>
        [Fact]
        public async Task Check_project_elements_reads_the_active_projects_elements_from_Revit_and_keeps_the_checked_ones_once_each()
        {
            using (var addIn = new TestServer())
            {
                // The add-in's reply lists Workset1 (id 1) twice, with Basic Wall (id 2) between.
                addIn.Reply("[{\"ElementId\":1,\"Name\":\"Workset1\"},{\"ElementId\":2,\"Name\":\"Basic Wall\"},{\"ElementId\":1,\"Name\":\"Workset1\"}]");
                var vm = ProjectElements(new RevitDesignApplication(2020, ThisProcess, AddInRoot(addIn), NoLog));

                await vm.InitializeViewModelAsync();

                Assert.Equal("GET /api/revit/projects/elements", addIn.Last.Method + " " + addIn.Last.PathAndQuery);
                var items = Items(vm);
                // All three rows are listed, including the repeated Workset1, so no duplicates are
                // removed while the list is built.
                Assert.Equal(new[] { "Workset1", "Basic Wall", "Workset1" }, items.Select(i => i.Text));
                Assert.True(vm.IsViewModelInitialized);

                // Both rows of element 1 are ticked and Basic Wall is not; the chosen elements
                // must then hold id 1 once only.
                items[0].IsChecked = true;
                items[2].IsChecked = true;
                Invoke(vm, "SelectRevitProjectItems");

                Assert.Equal(new[] { 1 }, vm.SelectedRevitProjectElements.Select(e => e.ElementId));
                Assert.False(vm.Canceled);
            }
        }

        /// <summary>
        /// With no running application nothing is listed, so the test adds one ticked row by hand
        /// to give a first selection.
        /// </summary>
        [Fact]
        public async Task Adding_with_nothing_checked_cancels_and_keeps_the_earlier_choice_and_without_Revit_nothing_is_listed()
        {
            var vm = ProjectElements(null);
            await vm.InitializeViewModelAsync();
            Assert.Empty(Items(vm));

            ((ObservableRangeCollection<RevitProjectElementItem>)GetField(vm, "_projectElementItems")).Add(new RevitProjectElementItem(new RevitElementData(3, "Level 1")) { IsChecked = true });
            // This first call records the ticked row as the selection; the reference is kept so
            // the next call can be compared with it.
            Invoke(vm, "SelectRevitProjectItems");
            var chosen = vm.SelectedRevitProjectElements;

            // With every row unticked, the second call leaves the earlier selection in place and
            // only marks the dialog as cancelled.
            Items(vm)[0].IsChecked = false;
            Invoke(vm, "SelectRevitProjectItems");

            // Assert.Same checks that the very same collection object is kept, not merely an equal
            // one.
            Assert.Same(chosen, vm.SelectedRevitProjectElements);
            Assert.True(vm.Canceled);
            Assert.False(vm.DialogResult);
        }

        /// <summary>
        /// FilterProjectElementItem is private and reads _projectElementFilterText, so the text
        /// field is set directly and each case calls the method on one row.
        /// </summary>
        [Fact]
        public void The_element_filter_matches_part_of_the_shown_text_in_any_case_and_a_blank_filter_shows_all()
        {
            var vm = ProjectElements(null);
            var wall = new RevitProjectElementItem(new RevitElementData(2, "Basic Wall")) { Text = "Basic Wall" };
            Func<bool> shown = () => (bool)typeof(SelectRevitProjectElementsViewModel).GetMethod("FilterProjectElementItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, new object[] { wall });

            // An upper-case WALL matches the row text Basic Wall, so the match ignores case and
            // looks at part of the text.
            SetField(vm, "_projectElementFilterText", "WALL");
            Assert.True(shown());
            SetField(vm, "_projectElementFilterText", "door");
            Assert.False(shown());
            // A filter made only of spaces counts as blank and shows the row.
            SetField(vm, "_projectElementFilterText", "  ");
            Assert.True(shown());
        }

        #endregion

        #region Open an RVT

        /// <summary>
        /// The command sends its request asynchronously, so this polls every 25 ms, up to 200 times
        /// (about 5 s), until DialogResult is no longer null, then checks the last request and
        /// parses the JSON body it carried.
        /// </summary>
        private static async Task<JObject> OpenSent(TestServer addIn, OpenRevitProjectViewModel vm)
        {
            vm.OpenCommand.Execute(null);
            for (var i = 0; i < 200 && vm.DialogResult == null; i++)
                await Task.Delay(25);
            Assert.Equal("POST /api/revit/projects/open", addIn.Last.Method + " " + addIn.Last.PathAndQuery);
            return JObject.Parse(addIn.Last.Body);
        }

        /// <summary>
        /// The model path is passed with a null third argument and the fourth argument true, and
        /// that same path comes back as CentralModelFilePath.
        /// </summary>
        [Fact]
        public async Task Open_a_central_model_as_a_new_local_file_asks_the_add_in_for_a_new_local_from_that_model()
        {
            using (var addIn = new TestServer())
            {
                var vm = new OpenRevitProjectViewModel(new RevitDesignApplication(2020, ThisProcess, AddInRoot(addIn), NoLog), @"C:\Central.rvt", null, true, true)
                {
                    CreateNewLocalFileFromCentral = true,
                };

                var sent = await OpenSent(addIn, vm);

                Assert.Equal(@"C:\Central.rvt", (string)sent["ModelFilePath"]);
                Assert.True((bool)sent["CreateNewLocalFileFromCentral"]);
                Assert.Equal(@"C:\Central.rvt", (string)sent["CentralModelFilePath"]);
                // Neither open-as-is nor detach was asked for, so both flags must be false; the
                // assertion fails if either one is true.
                Assert.False((bool)sent["OpenFileAsIs"] || (bool)sent["DetachFromCentral"]);
                Assert.True(vm.DialogResult);
            }
        }

        /// <summary>
        /// Each row gives the expected OpenFileAsIs, DetachFromCentral, preserve, discard,
        /// CreateNewLocalFileFromCentral and CentralModelFilePath values for one option chosen in
        /// the dialog.
        /// </summary>
        [Theory]
        [InlineData("detach preserve", false, true, true, false, false, @"C:\Central.rvt")]
        [InlineData("detach discard", false, true, false, true, false, @"C:\Central.rvt")]
        [InlineData("local new local", false, false, false, false, true, @"C:\Central.rvt")]
        [InlineData("local new local, not allowed", true, false, false, false, false, @"C:\Central.rvt")]
        [InlineData("continue local", true, false, false, false, false, @"C:\Central.rvt")]
        public async Task The_open_options_reach_the_add_in_as_its_open_request_reads_them(string choice, bool asIs, bool detach,
            bool preserve, bool discard, bool newLocal, string central)
        {
            using (var addIn = new TestServer())
            {
                // The fifth argument is false only for the "not allowed" row: there
                // CreateNewLocalFromLocal is still set, yet the add-in receives
                // CreateNewLocalFileFromCentral false and OpenFileAsIs true.
                var vm = new OpenRevitProjectViewModel(new RevitDesignApplication(2020, ThisProcess, AddInRoot(addIn), NoLog), @"C:\Local.rvt",
                    @"C:\Central.rvt", false, choice != "local new local, not allowed");
                vm.DetachFromCentral = choice.StartsWith("detach");
                vm.DetachFromCentralPreserveWorksets = choice == "detach preserve";
                vm.DetachFromCentralDiscardWorksets = choice == "detach discard";
                // Both "local new local" rows start with that text, so both set
                // CreateNewLocalFromLocal; only the view model's fifth argument tells them apart.
                vm.CreateNewLocalFromLocal = choice.StartsWith("local new local");
                vm.ContinueOpeningLocalFile = choice == "continue local";

                var sent = await OpenSent(addIn, vm);

                Assert.Equal(new object[] { asIs, detach, preserve, discard, newLocal, central },
                    new object[] { (bool)sent["OpenFileAsIs"], (bool)sent["DetachFromCentral"], (bool)sent["DetachFromCentralPreserveWorksets"],
                        (bool)sent["DetachFromCentralDiscardWorksets"], (bool)sent["CreateNewLocalFileFromCentral"], (string)sent["CentralModelFilePath"] });
            }
        }

        /// <summary>
        /// When the add-in answers 500, the view model must neither close nor send a second
        /// request.
        /// </summary>
        [Fact]
        public async Task When_Revit_cannot_open_the_file_the_options_stay_open()
        {
            using (var addIn = new TestServer())
            {
                // The add-in answers every open request with status 500 and a message body.
                addIn.Reply("{\"Message\":\"no such file\"}", 500);
                var vm = new OpenRevitProjectViewModel(new RevitDesignApplication(2020, ThisProcess, AddInRoot(addIn), NoLog), @"C:\Gone.rvt", null, false, false)
                {
                    ContinueOpeningLocalFile = true,
                };

                vm.OpenCommand.Execute(null);
                // DialogResult never changes here, so OpenSent cannot be used; this waits for the
                // request itself, and then a further 200 ms for the failed response to be handled.
                for (var i = 0; i < 200 && addIn.Requests.Count == 0; i++)
                    await Task.Delay(25);
                await Task.Delay(200);

                Assert.Single(addIn.Requests);
                // A null DialogResult means the options dialog was left open after the failure.
                Assert.Null(vm.DialogResult);
            }
        }

        #endregion

        /// <summary>
        /// TestServer's base ends in "api"; cutting those three letters off lets the application
        /// append its own api/... paths without doubling the segment.
        /// </summary>
        private static string AddInRoot(TestServer addIn) => addIn.BaseUri.Substring(0, addIn.BaseUri.Length - "api".Length);

        /// <summary>
        /// Every logger call returns null, so nothing is logged or checked.
        /// </summary>
        private static ILogger NoLog => Fake<ILogger>.Create(c => null);

        /// <summary>
        /// The id of the running test process, so the design application is given a process that
        /// exists.
        /// </summary>
        private static int ThisProcess => System.Diagnostics.Process.GetCurrentProcess().Id;

        /// <summary>
        /// Calls a private parameterless instance method by name, such as the handler behind a
        /// command.
        /// </summary>
        private static void Invoke(object vm, string method) =>
            vm.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, null);

        /// <summary>
        /// GetField with NonPublic does not return private fields declared on base classes, so this
        /// walks up the type chain until the field is found.
        /// </summary>
        private static FieldInfo Field(object vm, string name)
        {
            for (var type = vm.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                    return field;
            }
            // A field that is not found anywhere in the chain fails the test with its name and the
            // view model's type, rather than being skipped silently.
            throw new MissingFieldException(vm.GetType().Name, name);
        }

        private static object GetField(object vm, string name) => Field(vm, name).GetValue(vm);

        private static void SetField(object vm, string name, object value) => Field(vm, name).SetValue(vm, value);
    }
}
