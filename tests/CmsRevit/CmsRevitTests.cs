/*
 * Exercises the add-in's local API routes one job per test against the single host shared by the
 * collection, then checks the effect on the host's documents directly through their API objects.
 * Because the host is shared, the constructor closes whatever an earlier test left open, and tests
 * whose routes open files of their own assert the document count at the end. Inputs are XML
 * documents written and saved through the host: Project builds a fixed set of elements with known
 * ids that many tests refer to, and Family builds a family with a type catalog beside it. Some
 * posts are followed by one more Host.Idle so that work the add-in left for the next idle is done
 * before the checks run.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.CmsRevit
{
    /// <summary>
    /// The jobs of the HIVE CMS add-in, each through its route of the add-in's local API.
    /// </summary>
    [Collection("CmsRevit")]
    public class CmsRevitTests
    {
        /// <summary>
        /// The collection fixture; xUnit builds this class again for each test, so every test gets
        /// the same host and folder.
        /// </summary>
        private readonly CmsAddIn _cms;

        public CmsRevitTests(CmsAddIn cms)
        {
            _cms = cms;
            // Each test starts with no open document, whatever the previous test left behind.
            _cms.CloseAll();
        }

        /// <summary>
        /// A project: a drafting view with a line placed on a sheet, a schedule, text, dimension and filled region types,
        /// a fill pattern, a line style and a material.
        /// </summary>
        private string Project(string name, string attributes = "", string elements = "") => _cms.Saved(name,
            "<RevitDocument" + attributes + ">" +
            "<Element id=\"5\" class=\"ViewDrafting\" name=\"Detail A\" category=\"OST_Views\"><Parameter name=\"Scale\" storage=\"Integer\">10</Parameter></Element>" +
            "<Element id=\"6\" class=\"DetailLine\" name=\"Detail Line\" category=\"OST_Lines\" view=\"5\"><Parameter name=\"Start\" storage=\"String\">0,0,0</Parameter><Parameter name=\"End\" storage=\"String\">2,0,0</Parameter></Element>" +
            "<Element id=\"7\" class=\"ViewSheet\" name=\"Plans\"><Parameter name=\"SheetNumber\" storage=\"String\">A101</Parameter></Element>" +
            "<Element id=\"9\" class=\"ElementType\" name=\"Title w Line\" category=\"OST_Viewports\"><Parameter name=\"VIEWPORT_ATTR_LABEL_TAG\" storage=\"ElementId\">-1</Parameter><Parameter name=\"VIEWPORT_ATTR_SHOW_LABEL\" storage=\"Integer\">1</Parameter></Element>" +
            "<Element id=\"8\" class=\"Viewport\" name=\"Viewport\" category=\"OST_Viewports\" view=\"7\" type=\"9\"><Ref name=\"ViewId\" id=\"5\" /><Parameter name=\"BoxCenter\" storage=\"String\">1,1,0</Parameter></Element>" +
            "<Element id=\"11\" class=\"TextNoteType\" name=\"3mm Arial\"><Parameter name=\"TEXT_SIZE\" storage=\"Double\">0.00984</Parameter></Element>" +
            "<Element id=\"12\" class=\"DimensionType\" name=\"Radius 3mm\"><Parameter name=\"FamilyName\" storage=\"String\">Radial Dimension Style</Parameter></Element>" +
            "<Element id=\"13\" class=\"FillPatternElement\" name=\"Diagonal\" />" +
            "<Element id=\"14\" class=\"GraphicsStyle\" name=\"Thin Lines\" category=\"OST_Lines\" />" +
            "<Element id=\"30\" class=\"Material\" name=\"Concrete\" category=\"OST_Materials\" />" + elements +
            "</RevitDocument>");

        [Fact]
        public void Host_info_and_readiness()
        {
            // The add-in runs inside the test process, so the process id it reports must be this
            // one.
            var info = _cms.Get("api/design-application");
            Assert.Equal(Process.GetCurrentProcess().Id, (int)info["ProcessId"]);
            Assert.Equal(2026, (int)info["Version"]);
            // Not available while no document is open; opening one makes it available.
            Assert.False((bool)_cms.Get("api/design-application/available"));
            _cms.Run("open " + Project("Ready.rvt"));
            Assert.True((bool)_cms.Get("api/design-application/available"));
        }

        [Fact]
        public void Active_document_reports_the_worksharing_of_its_file()
        {
            // The project names itself as its central model; after open and save the route reports
            // it saved, worksharing mode 1, and its own path as the central path.
            string path = Path.Combine(_cms.Folder, "Central.rvt");
            Project("Central.rvt", " workshared=\"true\" central=\"" + path + "\"");
            _cms.Run("open " + path, "save");
            var active = _cms.Get("api/revit/documents/active");
            Assert.Equal(path, (string)active["FilePath"]);
            Assert.True((bool)active["IsSaved"]);
            Assert.Equal(2026, (int)active["Version"]);
            Assert.Equal(1, (int)active["WorkSharingMode"]);
            Assert.Equal(path, (string)active["CentralModelFilePath"]);
        }

        [Fact]
        public void Display_units_are_read_from_a_file_that_is_then_closed()
        {
            // Metric.rvt is in millimetres and answers 0, Imperial.rvt keeps the default unit and
            // answers 1. Metric is not open when asked, and afterwards only Imperial is, so
            // reading the unit leaves no document behind.
            string metric = Project("Metric.rvt", " lengthUnit=\"Millimeters\"");
            _cms.Run("open " + Project("Imperial.rvt"));
            Assert.Equal(0, (int)_cms.Get("api/revit/documents/unit?filePath=" + metric));
            Assert.Equal(1, (int)_cms.Get("api/revit/documents/unit?filePath=" + Path.Combine(_cms.Folder, "Imperial.rvt")));
            Assert.Single(_cms.Host.UIApplication.Application.Documents);
        }

        [Fact]
        public void Files_open_directly_or_through_the_external_event()
        {
            string first = Project("First.rvt"), second = Project("Second.rvt");
            // open makes the file active within the request; after openexternal the test idles
            // once more before checking that the second file became active.
            _cms.Post("api/revit/documents/open", first);
            Assert.Equal(first, _cms.Host.UIApplication.ActiveUIDocument.Document.PathName);
            _cms.Post("api/revit/documents/openexternal", second);
            _cms.Host.Idle();
            Assert.Equal(second, _cms.Host.UIApplication.ActiveUIDocument.Document.PathName);
            // A missing file is sent through Send rather than the asserting Post, so its 500
            // status can be checked.
            Assert.Equal(500, _cms.Send(HttpMethod.Post, "api/revit/documents/open", Path.Combine(_cms.Folder, "Missing.rvt")).Status);
        }

        [Fact]
        public void Projects_open_detached_or_as_a_new_local_copy()
        {
            // A fresh name per run keeps the local copy, which is named after the central and the
            // user, from matching a file already in the folder.
            string name = "Tower" + System.Guid.NewGuid().ToString("N");
            string central = Path.Combine(_cms.Folder, name + ".rvt");
            Project(name + ".rvt", " workshared=\"true\" central=\"" + central + "\"");
            // Detached with its worksets discarded, the opened document is no longer workshared.
            _cms.Post("api/revit/projects/open", new { ModelFilePath = central, DetachFromCentral = true, DetachFromCentralDiscardWorksets = true });
            _cms.Host.Idle();
            Assert.False(_cms.Host.UIApplication.ActiveUIDocument.Document.IsWorkshared);
            _cms.CloseAll();

            // A new local copy is named <central name>_<user name>.rvt and is still workshared.
            _cms.Post("api/revit/projects/open", new { ModelFilePath = central, CreateNewLocalFileFromCentral = true, CentralModelFilePath = central });
            _cms.Host.Idle();
            var local = _cms.Host.UIApplication.ActiveUIDocument.Document;
            try
            {
                Assert.Equal(name + "_" + System.Environment.UserName + ".rvt", Path.GetFileName(local.PathName));
                Assert.True(local.IsWorkshared);
            }
            finally
            {
                // Runs even when an assertion fails: the local copy is closed first, then its file
                // is deleted.
                _cms.CloseAll();
                File.Delete(local.PathName);
            }
        }

        [Fact]
        public void A_template_opens_as_a_document()
        {
            // A file saved under an .rte name opens as the active document at that path.
            string template = Project("Office.rte");
            _cms.Post("api/revit/templates/open", template);
            _cms.Host.Idle();
            Assert.Equal(template, _cms.Host.UIApplication.ActiveUIDocument.Document.PathName);
        }

        [Fact]
        public void A_Dynamo_script_is_opened_and_run_once()
        {
            _cms.Run("open " + Project("Script.rvt"));
            string graph = _cms.File("Rooms.dyn", "{}");
            // The answer carries the active document's data, so its path is Script.rvt, not the
            // graph.
            var active = _cms.Post("api/revit/documents/loaddynamoscript", graph);
            _cms.Host.Idle();
            Assert.Equal(Path.Combine(_cms.Folder, "Script.rvt"), (string)active["FilePath"]);
            // The script host's model is reached by reflection through a static property; Single
            // fails unless exactly one loaded assembly has that name. A current file equal to the
            // graph and a run count of 1 show the route opened the script and ran it once.
            var dynamo = System.AppDomain.CurrentDomain.GetAssemblies().Single(a => a.GetName().Name == "DynamoRevitDS").GetType("Dynamo.Applications.DynamoRevit");
            dynamic model = dynamo.GetProperty("RevitDynamoModel").GetValue(null);
            Assert.Equal(graph, (string)model.CurrentFilePath);
            Assert.Equal(1, (int)model.RunCount);
        }

        /// <summary>
        /// A work-plane-based family with two types and their type catalog beside it.
        /// </summary>
        private string Family(string name)
        {
            // The catalog's two rows give Width in millimetres for the two types saved below,
            // whose Width values are the same lengths in feet: 1200 / 304.8 = 3.937 and 1600 /
            // 304.8 = 5.249.
            _cms.File(name + ".txt", ",Width##LENGTH##MILLIMETERS,Model##OTHER##\r\n1200 x 600,1200,D-1\r\n1600 x 800,1600,D-2\r\n");
            // Saved through the host, so Desk.rfa sits in the same folder as Desk.txt and is in
            // the host's file format.
            return _cms.Saved(name + ".rfa",
                "<RevitDocument family=\"true\">" +
                "<Element id=\"1\" class=\"Family\" name=\"" + name + "\" category=\"OST_StructuralColumns\"><Parameter name=\"Work Plane-Based\" storage=\"Integer\">1</Parameter></Element>" +
                "<Element id=\"2\" class=\"FamilySymbol\" name=\"1200 x 600\" category=\"OST_StructuralColumns\"><Ref name=\"Family\" id=\"1\" /><Parameter name=\"Width\" storage=\"Double\">3.937</Parameter><Parameter name=\"Model\" storage=\"String\">D-1</Parameter></Element>" +
                "<Element id=\"3\" class=\"FamilySymbol\" name=\"1600 x 800\" category=\"OST_StructuralColumns\"><Ref name=\"Family\" id=\"1\" /><Parameter name=\"Width\" storage=\"Double\">5.249</Parameter><Parameter name=\"Model\" storage=\"String\">D-2</Parameter></Element>" +
                "</RevitDocument>");
        }

        [Fact]
        public void A_family_is_read_for_upload_with_its_types_and_catalog()
        {
            string desk = Family("Desk");
            // Processing answers with the file's name, size, host type, version, catalog bytes and
            // types, and must leave no document open; the types come back in file order.
            var data = _cms.Post("api/revit/families/process", new { FilePath = desk });
            Assert.Equal("Desk.rfa", (string)data["Name"]);
            Assert.Equal(new FileInfo(desk).Length, (long)data["FileSizeInBytes"]);
            Assert.Equal(6, (int)data["RevitFamilyHostType"]);
            Assert.Equal(2026, (int)data["RevitVersion"]);
            Assert.NotNull((string)data["TypeCatalogFileBytes"]);
            Assert.Equal(new[] { "1200 x 600", "1600 x 800" }, data["RevitFamilyTypes"].Select(t => (string)t["Name"]));
            Assert.Empty(_cms.Host.UIApplication.Application.Documents);
        }

        [Fact]
        public void A_file_that_fails_to_be_read_for_upload_answers_an_error()
        {
            // A project is not a family, so processing answers a non-200 status, and still no
            // document stays open.
            string project = Project("NotAFamily.rvt");
            var answer = _cms.Send(HttpMethod.Post, "api/revit/families/process", new { FilePath = project });
            Assert.NotEqual(200, answer.Status);
            Assert.Empty(_cms.Host.UIApplication.Application.Documents);
        }

        [Fact]
        public void A_family_is_loaded_whole_or_by_type_and_offered_for_placement()
        {
            string desk = Family("Desk");
            _cms.Run("open " + Project("Office.rvt"));
            Assert.False((bool)_cms.Get("api/revit/families/loaded?familyName=Desk"));
            // The host's log is captured so the placement prompt can be found in it.
            var log = new StringWriter();
            _cms.Host.Log = log;
            // Only 1600 x 800 is asked for, with placement prompted; the answer carries the active
            // document's path.
            var before = _cms.Post("api/revit/families/load", new { FamilyName = "Desk", FamilyFilePath = desk, FamilyTypesToLoad = new[] { "1600 x 800" }, PromptFamilyInstancePlacement = true });
            _cms.Host.Idle();
            Assert.Equal(Path.Combine(_cms.Folder, "Office.rvt"), (string)before["FilePath"]);
            Assert.True((bool)_cms.Get("api/revit/families/loaded?familyName=Desk"));
            var document = _cms.Host.UIApplication.ActiveUIDocument.Document;
            Assert.Equal(new[] { "1600 x 800" }, new Autodesk.Revit.DB.FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.FamilySymbol)).Select(t => t.Name));
            Assert.Contains("place an instance of 1600 x 800", log.ToString());

            // Loading again without ReloadFamily keeps the one type already loaded; with
            // ReloadFamily the family comes in whole and both types are present.
            _cms.Post("api/revit/families/load", new { FamilyName = "Desk", FamilyFilePath = desk });
            Assert.Equal(1, new Autodesk.Revit.DB.FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.FamilySymbol)).Count());
            _cms.Post("api/revit/families/load", new { FamilyName = "Desk", FamilyFilePath = desk, ReloadFamily = true });
            Assert.Equal(2, new Autodesk.Revit.DB.FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.FamilySymbol)).Count());
        }

        [Fact]
        public void The_shareable_elements_of_the_project_are_listed_with_their_icons()
        {
            _cms.Run("open " + Project("Shared.rvt"));
            // The expected names leave out the material, the viewport, its type and the detail
            // line; a sheet is listed as number - name, a dimension type as family name - type
            // name, a text note type as its class - name. Assert.Equal also checks this order.
            var elements = _cms.Get("api/revit/projects/elements").ToDictionary(e => (string)e["Name"]);
            Assert.Equal(new[] { "Detail A", "A101 - Plans", "Thin Lines", "Diagonal", "TextNoteType - 3mm Arial", "Radial Dimension Style - Radius 3mm" }, elements.Keys);
            Assert.Equal("TextNoteType", (string)elements["TextNoteType - 3mm Arial"]["Category"]["Name"]);
            Assert.Equal(-6001, (int)elements["TextNoteType - 3mm Arial"]["Category"]["Id"]);
            // Text note and dimension types come with icon bytes, the drafting view with none.
            Assert.NotNull((string)elements["TextNoteType - 3mm Arial"]["ImageBytes"]);
            Assert.NotNull((string)elements["Radial Dimension Style - Radius 3mm"]["ImageBytes"]);
            Assert.Null((string)elements["Detail A"]["ImageBytes"]);
        }

        [Fact]
        public void The_viewports_on_a_sheet_of_another_file_are_listed()
        {
            string source = Project("Source.rvt");
            _cms.Run("open " + Project("Target.rvt"));
            // Source is not the open document: the viewport on sheet 7 comes back as its id 8 with
            // the name of the view it shows, and Source is not left open afterwards.
            var viewports = _cms.Post("api/revit/projects/elements/vports", new { ElementId = 7, SourceProjectFilePath = source });
            Assert.Equal("8 Detail A", string.Join(";", viewports.Select(v => (int)v["ElementId"] + " " + (string)v["Name"])));
            Assert.Single(_cms.Host.UIApplication.Application.Documents);
        }

        /// <summary>
        /// The target holds a viewport type of the same name as the source's: the copy goes on silently with it, leaving
        /// no warning behind. The text note on the sheet comes with its type, which the target lacks.
        /// </summary>
        [Fact]
        public void A_sheet_is_copied_from_another_project_with_its_drafting_view()
        {
            // Text note 20 sits on sheet 7 with type 11, which the Empty target lacks; the
            // target's own type 3 has the same name, Title w Line, as the source's type 9.
            string source = Project("Source.rvt", elements: "<Element id=\"20\" class=\"TextNote\" name=\"Note\" category=\"-2000300\" view=\"7\" type=\"11\" />");
            _cms.Run("open " + _cms.Saved("Empty.rvt", "<RevitDocument><Element id=\"3\" class=\"ElementType\" name=\"Title w Line\" category=\"OST_Viewports\"><Parameter name=\"VIEWPORT_ATTR_LABEL_TAG\" storage=\"ElementId\">-1</Parameter></Element></RevitDocument>"));
            var target = _cms.Host.UIApplication.ActiveUIDocument.Document;
            var result = _cms.Post("api/revit/projects/elements/load", new { ElementId = 7, ElementName = "Plans", SourceProjectFilePath = source });
            Assert.Equal(Path.Combine(_cms.Folder, "Empty.rvt"), (string)result["FilePath"]);
            var sheet = new Autodesk.Revit.DB.FilteredElementCollector(target).OfClass(typeof(Autodesk.Revit.DB.ViewSheet)).Cast<Autodesk.Revit.DB.ViewSheet>().Single(v => v.Name == "Plans");
            var viewport = (Autodesk.Revit.DB.Viewport)target.GetElement(sheet.GetAllViewports().Single());
            Assert.Equal("Detail A", target.GetElement(viewport.ViewId).Name);
            Assert.Single(new Autodesk.Revit.DB.FilteredElementCollector(target, viewport.ViewId).OfClass(typeof(Autodesk.Revit.DB.DetailLine)));
            // The copied viewport uses the target's type 3 rather than a second type of that name.
            Assert.Equal(3, viewport.GetTypeId().IntegerValue);
            var note = (Autodesk.Revit.DB.TextNote)new Autodesk.Revit.DB.FilteredElementCollector(target, sheet.Id).OfClass(typeof(Autodesk.Revit.DB.TextNote)).Single();
            Assert.Equal("3mm Arial", note.TextNoteType?.Name);
            // No warning about the duplicate type name is left in the target.
            Assert.Empty(target.GetWarnings());
            // The new sheet is among the view ids the route reports as open, and Source is closed
            // again below.
            Assert.Contains((int)sheet.Id.IntegerValue, result["OpenViewIds"].Select(i => (int)i));
            Assert.Single(_cms.Host.UIApplication.Application.Documents);
        }

        [Fact]
        public void A_drafting_view_is_copied_from_another_project_with_its_lines()
        {
            string source = Project("Drafting.rvt");
            // Into a blank target the drafting view arrives with its one detail line, which is
            // looked up inside the copied view.
            _cms.Run("open " + _cms.Saved("Blank.rvt", "<RevitDocument />"));
            var target = _cms.Host.UIApplication.ActiveUIDocument.Document;
            _cms.Post("api/revit/projects/elements/load", new { ElementId = 5, ElementName = "Detail A", SourceProjectFilePath = source });
            var view = new Autodesk.Revit.DB.FilteredElementCollector(target).OfClass(typeof(Autodesk.Revit.DB.ViewDrafting)).Single(v => v.Name == "Detail A");
            Assert.Single(new Autodesk.Revit.DB.FilteredElementCollector(target, view.Id).OfClass(typeof(Autodesk.Revit.DB.DetailLine)));
        }

        [Fact]
        public void A_dimension_type_copied_over_a_matching_one_takes_over_its_dimensions()
        {
            // The shared parameter text ends with the closing Element tag, so it closes each
            // dimension type element it is appended to; the target's dimension 4 follows as an
            // element of its own.
            string style = "<Parameter name=\"Superscript Mode\" storage=\"Integer\">0</Parameter><Parameter name=\"Center Dimension Line Between Witness Lines\" storage=\"Integer\">0</Parameter></Element>";
            string source = _cms.Saved("Styles.rvt", "<RevitDocument><Element id=\"12\" class=\"DimensionType\" name=\"Linear 2mm\">" + style + "</RevitDocument>");
            _cms.Run("open " + _cms.Saved("Dimensioned.rvt", "<RevitDocument><Element id=\"3\" class=\"DimensionType\" name=\"Linear 3mm\">" + style + "<Element id=\"4\" class=\"Dimension\" name=\"Dimension\" type=\"3\" /></RevitDocument>"));
            var target = _cms.Host.UIApplication.ActiveUIDocument.Document;
            // Linear 2mm comes in over the target's Linear 3mm, and the one dimension that used
            // Linear 3mm must now use the copied type.
            _cms.Post("api/revit/projects/elements/load", new { ElementId = 12, ElementName = "Linear 2mm", SourceProjectFilePath = source });
            var dimension = new Autodesk.Revit.DB.FilteredElementCollector(target).OfClass(typeof(Autodesk.Revit.DB.Dimension)).Single();
            Assert.Equal("Linear 2mm", target.GetElement(dimension.GetTypeId())?.Name);
        }

        [Fact]
        public void A_material_copied_over_one_of_its_name_gives_its_new_assets_names_not_yet_taken()
        {
            // The source's Concrete points at assets Steel and Heat; the target already has Steel,
            // Heat, Steel_0 and Heat_0.
            string source = _cms.Saved("Materials.rvt", "<RevitDocument><Element id=\"40\" class=\"PropertySetElement\" name=\"Steel\" /><Element id=\"41\" class=\"PropertySetElement\" name=\"Heat\" />" +
                "<Element id=\"30\" class=\"Material\" name=\"Concrete\" category=\"OST_Materials\"><Ref name=\"StructuralAssetId\" id=\"40\" /><Ref name=\"ThermalAssetId\" id=\"41\" /></Element></RevitDocument>");
            _cms.Run("open " + _cms.Saved("Assets.rvt", "<RevitDocument><Element id=\"3\" class=\"PropertySetElement\" name=\"Steel\" /><Element id=\"4\" class=\"PropertySetElement\" name=\"Heat\" />" +
                "<Element id=\"5\" class=\"PropertySetElement\" name=\"Steel_0\" /><Element id=\"6\" class=\"PropertySetElement\" name=\"Heat_0\" />" +
                "<Element id=\"7\" class=\"Material\" name=\"Concrete\" category=\"OST_Materials\"><Ref name=\"StructuralAssetId\" id=\"3\" /><Ref name=\"ThermalAssetId\" id=\"4\" /></Element></RevitDocument>"));
            var target = _cms.Host.UIApplication.ActiveUIDocument.Document;
            _cms.Post("api/revit/projects/elements/load", new { ElementId = 30, ElementName = "Concrete", SourceProjectFilePath = source });
            // The target's Concrete keeps id 7 and now points at new assets with the next free
            // suffix: _0 is taken, so Steel_1 and Heat_1.
            var material = (Autodesk.Revit.DB.Material)target.GetElement(new Autodesk.Revit.DB.ElementId(7));
            Assert.Equal(new[] { "Steel_1", "Heat_1" }, new[] { target.GetElement(material.StructuralAssetId).Name, target.GetElement(material.ThermalAssetId).Name });
        }

        /// <summary>
        /// The copy gives a viewport type without a title the first title of the source for the time of the copy: the
        /// copied type has none again afterwards, and a target's own type of that name keeps its title.
        /// </summary>
        [Fact]
        public void A_copied_sheet_leaves_the_titles_of_the_viewport_types_as_they_were()
        {
            // The source adds title symbol 16 and a type Title Only that uses it, so the source
            // has a title to lend; its Title w Line (9) has none, -1.
            string source = Project("Titles.rvt", elements: "<Element id=\"16\" class=\"FamilySymbol\" name=\"Viewport Title\" category=\"OST_ViewportLabel\" />" +
                "<Element id=\"17\" class=\"ElementType\" name=\"Title Only\" category=\"OST_Viewports\"><Parameter name=\"VIEWPORT_ATTR_LABEL_TAG\" storage=\"ElementId\">16</Parameter></Element>");
            // Two targets: an empty one, after which the copied Title w Line is back at -1, and
            // one with its own Title w Line titled by symbol 3, which keeps 3.
            foreach (var (target, title) in new[] { ("<RevitDocument />", -1), ("<RevitDocument><Element id=\"3\" class=\"FamilySymbol\" name=\"Own Title\" category=\"OST_ViewportLabel\" />" +
                "<Element id=\"4\" class=\"ElementType\" name=\"Title w Line\" category=\"OST_Viewports\"><Parameter name=\"VIEWPORT_ATTR_LABEL_TAG\" storage=\"ElementId\">3</Parameter><Parameter name=\"VIEWPORT_ATTR_SHOW_LABEL\" storage=\"Integer\">1</Parameter></Element></RevitDocument>", 3) })
            {
                // The previous round's document is closed before Untitled.rvt is written again.
                _cms.CloseAll();
                _cms.Run("open " + _cms.Saved("Untitled.rvt", target));
                _cms.Post("api/revit/projects/elements/load", new { ElementId = 7, ElementName = "Plans", SourceProjectFilePath = source });
                var type = new Autodesk.Revit.DB.FilteredElementCollector(_cms.Host.UIApplication.ActiveUIDocument.Document).OfClass(typeof(Autodesk.Revit.DB.ElementType)).Single(t => t.Name == "Title w Line");
                Assert.Equal(title, type.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.VIEWPORT_ATTR_LABEL_TAG).AsElementId().IntegerValue);
            }
        }

        [Fact]
        public void Open_views_other_than_the_listed_and_the_active_one_are_closed()
        {
            // Views 5 and 7 are opened in turn, leaving 7 active.
            _cms.Run("open " + Project("Views.rvt"), "view 5", "view 7");
            // Only 5 is listed, so 7 stays open as the active view and any other open view is
            // closed.
            _cms.Post("api/revit/projects/close-views", new[] { 5 });
            // Sorted, so the check does not depend on the order in which the open views are
            // reported.
            Assert.Equal(new[] { 5, 7 }, _cms.Host.UIApplication.ActiveUIDocument.GetOpenUIViews().Select(v => v.ViewId.IntegerValue).OrderBy(i => i));
        }

        [Fact]
        public void An_element_is_extracted_to_a_project_of_its_own()
        {
            string source = Project("Library.rvt", " lengthUnit=\"Millimeters\"");
            _cms.Run("open " + source);
            // Element 30 is the Concrete material: the extract is named with its kind, reports the
            // source's millimetre unit as 0 (as in the units test) and carries the new project's
            // bytes.
            var data = _cms.Post("api/revit/projects/elements/process", new { ElementId = 30, ProjectFilePath = source });
            Assert.Equal("Concrete (Material)", (string)data["Name"]);
            Assert.Equal(0, (int)data["DisplayUnit"]);
            Assert.Equal(2026, (int)data["RevitVersion"]);
            Assert.Equal(30, (int)data["SourceProjectElementId"]);
            Assert.NotNull((string)data["FileBytes"]);
        }
    }
}
