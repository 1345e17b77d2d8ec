/*
 * Drives the add-in's Civil 3D, standards and Dynamo routes against an AcadProcess host and checks
 * the drawings it saves. Each test builds its input drawings with CivilDrawing, which saves a
 * Database and then appends Civil objects straight into the saved file's XML. The test opens one
 * drawing through the command line and calls a route. Where the route asks the user for a point,
 * the call runs on a background task while the test types the answer. Results are read back by
 * saving the active drawing under a new name and querying its XML with Objects, ValueOf, RefOf and
 * Named, where objects point at one another by hexadecimal handle.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Newtonsoft.Json.Linq;
using Program.Tests.Revit;
using Xunit;

namespace Program.Tests.CmsAcad
{
    /// <summary>
    /// The Civil 3D jobs of the add-in (assemblies and subassemblies inserted, styles packaged and imported) and the
    /// TELBEZO standards and Dynamo routes: through the add-in's routes, in the AutoCAD stand-in host. The Civil 3D
    /// objects of the input drawings are written into the stand-in's drawing file (the values its AeccDbMgd headers
    /// name), and the results are read from the drawings saved.
    /// </summary>
    public class CivilTests
    {
        /// <summary>
        /// A drawing whose named objects dictionary has the TELBEZO standards dictionary (the add-in's routes insert
        /// only into such a drawing), with layers, saved, and Civil 3D objects then written into its file.
        /// </summary>
        private sealed class CivilDrawing
        {
            /// <summary>
            /// Where the drawing is first saved and where Save later writes the edited XML back.
            /// </summary>
            private readonly string _path;
            /// <summary>
            /// The saved drawing's XML, loaded once after the Database save; Add appends to it, and
            /// nothing reaches the file until Save.
            /// </summary>
            private readonly XDocument _xml;
            /// <summary>
            /// Highest handle used so far, read from the file's lastHandle attribute; Add raises it
            /// by one for each object, so handles never repeat within one drawing.
            /// </summary>
            private long _lastHandle;

            /// <summary>
            /// Creates the file at once: the Database is saved and disposed before its XML is
            /// loaded. When no layers are given, only the drawing's own layers exist.
            /// </summary>
            public CivilDrawing(string path, params string[] layers)
            {
                _path = path;
                using (var db = new Database(true, true))
                {
                    using (var tr = db.TransactionManager.StartTransaction())
                    {
                        // The named objects dictionary gets an empty dictionary under the
                        // standards key, the entry the add-in's routes look for before they insert
                        // anything.
                        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
                        nod.SetAt("TELBEZO_STANDARD_USER", new DBDictionary());
                        var table = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                        // Each requested layer gets only a name; its colour, linetype and weight
                        // are not set here.
                        foreach (var layer in layers) { table.Add(new LayerTableRecord { Name = layer }); }
                        tr.Commit();
                    }
                    // The save must come before the XML load below, because the XML read is the
                    // file that SaveAs writes.
                    db.SaveAs(path, DwgVersion.Current);
                }
                _xml = XDocument.Load(path);
                // The explicit cast throws when the attribute is missing, since a null XAttribute
                // cannot become a long.
                _lastHandle = (long)_xml.Root.Attribute("lastHandle");
            }

            /// <summary>
            /// Adds an object of a Civil 3D class; its values are "name=text" (a Point3d value is "name=@x,y,z") and its
            /// refs "name->handle". Returns its handle.
            /// </summary>
            public string Add(string civilClass, params string[] content)
            {
                // Handles are the next number in upper-case hexadecimal: with lastHandle at 31,
                // the first Add returns "20" and the next returns "21".
                string handle = (++_lastHandle).ToString("X");
                // Every class is prefixed with Autodesk.Civil., so callers pass only the rest, as
                // in DatabaseServices.Assembly. A content string holding "->" becomes a Ref, split
                // at its first "->". Any other string is split at its first '=', so a value may
                // contain '=' but a name may not. A string with neither makes Substring throw.
                _xml.Root.Add(new XElement("Object", new XAttribute("handle", handle), new XAttribute("class", "Autodesk.Civil." + civilClass),
                    content.Select(c => c.Contains("->")
                        ? new XElement("Ref", new XAttribute("name", c.Substring(0, c.IndexOf("->"))), new XAttribute("handle", c.Substring(c.IndexOf("->") + 2)))
                        : Value(c.Substring(0, c.IndexOf('=')), c.Substring(c.IndexOf('=') + 1)))));
                // The handle is returned so that later objects can point at this one with
                // "name->handle".
                return handle;
            }

            private static XElement Value(string name, string text) => text.StartsWith("@")
                ? new XElement("Value", new XAttribute("name", name), new XAttribute("type", "Autodesk.AutoCAD.Geometry.Point3d"), text.Substring(1))
                : new XElement("Value", new XAttribute("name", name), new XAttribute("type", "String"), text);

            /// <summary>
            /// Must follow the last Add: it writes the raised counter back into lastHandle so the
            /// file's counter covers the handles added here, then overwrites the file and returns
            /// its path for Open.
            /// </summary>
            public string Save()
            {
                _xml.Root.SetAttributeValue("lastHandle", _lastHandle);
                _xml.Save(_path);
                return _path;
            }
        }

        /// <summary>
        /// The objects of a class (by its name without namespace) of a saved drawing, not erased.
        /// </summary>
        private static XElement[] Objects(string xml, string className) => XDocument.Parse(xml).Root.Elements("Object")
            .Where(o => ((string)o.Attribute("class")).EndsWith("." + className) && o.Attribute("erased") == null).ToArray();

        /// <summary>
        /// Gives the text of the first Value with that name, or null when there is none, since
        /// converting a null XElement to string gives null.
        /// </summary>
        private static string ValueOf(XElement o, string name) => (string)o.Elements("Value").FirstOrDefault(v => (string)v.Attribute("name") == name);

        /// <summary>
        /// Gives the handle of the first Ref with that name; the null-conditional operator yields
        /// null when the object has no such Ref.
        /// </summary>
        private static string RefOf(XElement o, string name) => (string)o.Elements("Ref").FirstOrDefault(r => (string)r.Attribute("name") == name)?.Attribute("handle");

        /// <summary>
        /// Single throws when no object, or more than one, has that Name, so a missing or
        /// duplicated name fails the test outright.
        /// </summary>
        private static XElement Named(XElement[] objects, string name) => objects.Single(o => ValueOf(o, "Name") == name);

        /// <summary>
        /// Types the open command and blocks until the host echoes the opened path, so the routes
        /// called afterwards act on this drawing.
        /// </summary>
        private static void Open(AcadProcess acad, string path)
        {
            acad.Type("open " + path);
            acad.WaitForOutput("opened " + path);
        }

        /// <summary>
        /// Saves the active drawing under a new path and returns the file's text, the XML that
        /// Objects parses.
        /// </summary>
        private static string SaveAs(AcadProcess acad, string path)
        {
            acad.Type("saveas " + path);
            acad.WaitForOutput("saved " + path);
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Waits until the host has asked the prompt (a line of its own) so many times.
        /// </summary>
        private static void WaitForPrompt(AcadProcess acad, string prompt, int times)
        {
            // The prompt counts only when it fills a whole line: it must be preceded by a line
            // feed and followed by the environment's newline.
            string line = "\n" + prompt + Environment.NewLine;
            // Splitting on that line gives one more piece than there are occurrences: with \r\n as
            // the newline, output "x\ns\r\ny\ns\r\n" and prompt "s" split into three pieces, so
            // asked returns 2.
            Func<int> asked = () => acad.Output.Split(new[] { line }, StringSplitOptions.None).Length - 1;
            // Polls every 100 ms for at most 200 rounds, about 20 seconds, and stops as soon as
            // the count is reached.
            for (int i = 0; i < 200 && asked() < times; i++) { Thread.Sleep(100); }
            // The whole host output goes into the failure message, to show which prompts did
            // appear.
            Assert.True(asked() >= times, "the prompt \"" + prompt + "\" not asked " + times + " times in:\n" + acad.Output);
        }

        [Fact]
        public void An_assembly_is_imported_under_a_free_name_and_placed_at_the_point_the_user_gives()
        {
            using (var acad = new AcadProcess())
            {
                // The source holds the typed assembly Lane at the origin, with its own style
                // Library and two subassemblies whose origins are 0,0,0 and 3.5,-0.07,0.
                var source = new CivilDrawing(Path.Combine(acad.Folder, "Library.dwg"));
                string sourceStyle = source.Add("DatabaseServices.Styles.StyleBase", "Collection=AssemblyStyles", "Name=Library");
                string lane = source.Add("DatabaseServices.Assembly", "Name=Lane", "Type=UndividedCrownedRoad", "Location=@0,0,0", "StyleId->" + sourceStyle);
                source.Add("DatabaseServices.Subassembly", "Name=LaneOutside", "Origin=@0,0,0", "Group=(Right)", "Points=0,0;3.5,-0.07", "AssemblyId->" + lane);
                source.Add("DatabaseServices.Subassembly", "Name=Curb", "Origin=@3.5,-0.07,0", "Group=(Right)", "Points=0,0;0.15,0.15", "AssemblyId->" + lane);
                string library = source.Save();

                // The target already has an assembly named Lane, so the import must pick another
                // name; its settings name the layer C-ASSM and the style Basic for new assemblies.
                var target = new CivilDrawing(Path.Combine(acad.Folder, "Road.dwg"), "C-ASSM");
                string style = target.Add("DatabaseServices.Styles.StyleBase", "Collection=AssemblyStyles", "Name=Basic");
                target.Add("DatabaseServices.Assembly", "Name=Lane", "Location=@-50,0,0");
                target.Add("Settings.CivilDrawingSettings", "ObjectLayer.Assembly=C-ASSM", "CreateAssemblyTool.AssemblyStyleId->" + style);
                string road = target.Save();
                Open(acad, road);

                var request = new { AssemblyInsertInstructions = new { Name = "Lane", SourceFile = library } };
                // The route blocks until the user answers its point prompt, so it runs on a
                // background task while the test waits for the prompt and types the point.
                var insert = Task.Run(() => acad.Post("api/acad/documents/assembly/load", request));
                WaitForPrompt(acad, "s", 1);
                acad.Type("100,20");
                // Result waits for the route to finish; Type 1 is what these tests expect of a
                // completed insert.
                Assert.Equal(1, (int)insert.Result["Type"]);

                string saved = SaveAs(acad, Path.Combine(acad.Folder, "Placed.dwg"));
                // The taken name Lane becomes Lane_1.
                var assembly = Named(Objects(saved, "Assembly"), "Lane_1");
                Assert.Equal("100,20,0", ValueOf(assembly, "Location"));
                Assert.Equal("UndividedCrownedRoad", ValueOf(assembly, "Type"));
                // The style comes from the target's settings rather than the source's Library
                // style, and the layer comes from the C-ASSM setting.
                Assert.Equal(style, RefOf(assembly, "StyleId"));
                var layer = Objects(saved, "LayerTableRecord").Single(l => ValueOf(l, "Name") == "C-ASSM");
                Assert.Equal((string)layer.Attribute("handle"), RefOf(assembly, "LayerId"));
                // The subassemblies move with their assembly by the picked point's offset from the
                // source origin, 100,20: 0,0,0 becomes 100,20,0, and 3.5,-0.07,0 becomes
                // 103.5,19.93,0.
                var parts = Objects(saved, "Subassembly").Where(s => RefOf(s, "AssemblyId") == (string)assembly.Attribute("handle")).ToArray();
                Assert.Equal("100,20,0", ValueOf(Named(parts, "LaneOutside"), "Origin"));
                Assert.Equal("103.5,19.93,0", ValueOf(Named(parts, "Curb"), "Origin"));
            }
        }

        [Fact]
        public void A_subassembly_of_a_package_is_attached_to_the_assembly_under_the_cursor_at_its_nearest_point()
        {
            using (var acad = new AcadProcess())
            {
                // Road stands at 100,50, with one subassembly Lane running from there to 3.5,-0.07
                // further on, so Lane's far end is at 103.5,49.93.
                var target = new CivilDrawing(Path.Combine(acad.Folder, "Road.dwg"));
                string road = target.Add("DatabaseServices.Assembly", "Name=Road", "Location=@100,50,0");
                string lane = target.Add("DatabaseServices.Subassembly", "Name=Lane", "Origin=@100,50,0", "Group=(Right)", "Points=0,0;3.5,-0.07", "AssemblyId->" + road);
                Open(acad, target.Save());

                // The package: the file the loader imports the subassembly from (the first "*.dwg*.wpf" in it), and
                // the files of a Subassembly Composer package.
                string package = Path.Combine(acad.Folder, "Curb.pkt");
                using (var zip = ZipFile.Open(package, ZipArchiveMode.Create))
                {
                    // Each entry only needs to exist; all three hold the same small XML text.
                    foreach (var name in new[] { ".dwgCurb.wpf", "presets.xml", "Curb_subasm.xml" })
                    {
                        using (var writer = new StreamWriter(zip.CreateEntry(name).Open())) { writer.Write("<Curb />"); }
                    }
                }

                // Params carry a type name and a text each; the saved subassembly stores them as
                // Param.<type>.<name>, with Boolean shortened to Bool.
                var request = new
                {
                    SubassemblyInsertInstructions = new
                    {
                        PKTFilePath = package,
                        SubassemblyName = "Curb",
                        ItemID = "C-1",
                        Params = new[]
                        {
                            new { Name = "Width", DataType = "Double", ValueText = "0.5" },
                            new { Name = "Mountable", DataType = "Boolean", ValueText = "true" },
                            new { Name = "Side", DataType = "String", ValueText = "Right" },
                        },
                    },
                };
                // Runs in the background because the route keeps asking for points until the user
                // cancels.
                var insert = Task.Run(() => acad.Post("api/acad/documents/subassembly/load", request));
                const string prompt = "Specify assembly insertion point (or press ESC or Enter to cancel)";
                WaitForPrompt(acad, prompt, 1);
                acad.Type("10,10");                                   // nothing under the cursor: asked again
                WaitForPrompt(acad, prompt, 2);
                // The answer gives the picked point and, after "on", the handle of the entity
                // under it, here Lane; the curb is attached at Lane's point nearest to 103.4,49.9,
                // its end at 103.5,49.93.
                acad.Type("103.4,49.9,0 on " + lane);
                WaitForPrompt(acad, prompt, 3);
                // An empty answer, like Enter, ends the prompting; only then does the route
                // return.
                acad.Type("");
                Assert.Equal(1, (int)insert.Result["Type"]);
                // No folder named after the subassembly may be left in the temporary path once the
                // route is done.
                Assert.False(Directory.Exists(Path.Combine(Path.GetTempPath(), "Curb")));

                string saved = SaveAs(acad, Path.Combine(acad.Folder, "Attached.dwg"));
                var curb = Named(Objects(saved, "Subassembly"), "Curb");
                Assert.Equal(road, RefOf(curb, "AssemblyId"));
                // The side is copied from the subassembly the curb was attached to.
                Assert.Equal("(Right)", ValueOf(curb, "Group"));
                Assert.Equal("103.5,49.93,0", ValueOf(curb, "Origin"));
                Assert.Equal("C-1", ValueOf(curb, "ItemId"));
                Assert.Equal("0.5", ValueOf(curb, "Param.Double.Width"));
                // The text true becomes a Boolean and is written back as True.
                Assert.Equal("True", ValueOf(curb, "Param.Bool.Mountable"));
                Assert.Equal("Right", ValueOf(curb, "Param.String.Side"));
            }
        }

        [Fact]
        public void A_subassembly_package_that_cannot_be_unzipped_is_reported_as_an_error()
        {
            using (var acad = new AcadProcess())
            {
                Open(acad, new CivilDrawing(Path.Combine(acad.Folder, "Road.dwg")).Save());
                string package = Path.Combine(acad.Folder, "Curb.pkt");
                // The file has the .pkt name but plain text content, so it cannot be opened as a
                // zip archive.
                File.WriteAllText(package, "not a package");
                var request = new { SubassemblyInsertInstructions = new { PKTFilePath = package, SubassemblyName = "Curb" } };
                // Called directly rather than on a task, because the error comes back before any
                // prompt.
                Assert.Equal(0, (int)acad.Post("api/acad/documents/subassembly/load", request)["Type"]); // an error
            }
        }

        [Fact]
        public void A_style_is_packaged_into_a_drawing_of_its_own_and_imported_into_the_active_drawing()
        {
            using (var acad = new AcadProcess())
            {
                // The set style Major and Minor points at the two station label styles as Child0
                // and Child1, and the drawing's settings use feet.
                var source = new CivilDrawing(Path.Combine(acad.Folder, "Styles.dwg"));
                string major = source.Add("DatabaseServices.Styles.LabelStyle", "Collection=LabelStyles.AlignmentLabelStyles.MajorStationLabelStyles", "Name=Perpendicular");
                string minor = source.Add("DatabaseServices.Styles.LabelStyle", "Collection=LabelStyles.AlignmentLabelStyles.MinorStationLabelStyles", "Name=Tick");
                source.Add("DatabaseServices.Styles.LabelStyle", "Collection=LabelSetStyles.AlignmentLabelSetStyles", "Name=Major and Minor",
                    "Description=Stations", "CreateBy=jdoe", "Child0->" + major, "Child1->" + minor);
                source.Add("Settings.CivilDrawingSettings", "DrawingUnits=Feet");
                string styles = source.Save();
                Open(acad, new CivilDrawing(Path.Combine(acad.Folder, "Road.dwg")).Save());

                // Packaging finds the named style of the given category in the source file and
                // returns it with its properties and a drawing of its own as base64 bytes.
                var packaged = acad.Post("api/c3d/styles/process", new { Name = "Major and Minor", SourceFilePath = styles, StyleCategory = "AlignmentLabelSetStyles" });
                Assert.Equal("Major and Minor", (string)packaged["Name"]);
                Assert.Equal(1, (int)packaged["StyleType"]);                 // a label style
                Assert.Equal(1, (int)packaged["DisplayUnit"]);               // feet: English
                // Description and CreateBy come back under the keys Description_Text and
                // CreatedBy_Text.
                Assert.Equal("Stations", (string)packaged["StyleProperties"].Single(p => (string)p["Key"] == "Description_Text")["Value"]);
                Assert.Equal("jdoe", (string)packaged["StyleProperties"].Single(p => (string)p["Key"] == "CreatedBy_Text")["Value"]);
                // The package bytes are a drawing file, which is XML text here, read with the
                // reader's default encoding.
                string file = new StreamReader(new MemoryStream(Convert.FromBase64String((string)packaged["FileBytes"]))).ReadToEnd();
                // The packaged drawing holds the set and both styles it points at, plus the
                // drawing settings carrying the units.
                Assert.Equal(new[] { "Major and Minor", "Perpendicular", "Tick" }, Objects(file, "LabelStyle").Select(s => ValueOf(s, "Name")).OrderBy(n => n));
                Assert.Equal("Feet", ValueOf(Objects(file, "CivilDrawingSettings").Single(), "DrawingUnits"));
                // Packaging works from the source file and leaves the active drawing as it was.
                Assert.Equal(Path.Combine(acad.Folder, "Road.dwg"), (string)acad.Get("api/acad/documents/active")["FilePath"]);

                // Loading a set that exists in the source gives Type 1; a name absent from the
                // source gives Type 0.
                var loaded = acad.Post("api/c3d/styles/load", new { Name = "Major and Minor", SourceFilePath = styles, StyleCategory = "AlignmentLabelSetStyles", ReloadStyle = false });
                Assert.Equal(1, (int)loaded["Result"]["Type"]);
                var missing = acad.Post("api/c3d/styles/load", new { Name = "Minor only", SourceFilePath = styles, StyleCategory = "AlignmentLabelSetStyles", ReloadStyle = false });
                Assert.Equal(0, (int)missing["Result"]["Type"]);

                string saved = SaveAs(acad, Path.Combine(acad.Folder, "Styled.dwg"));
                var set = Named(Objects(saved, "LabelStyle"), "Major and Minor");
                Assert.Equal("LabelSetStyles.AlignmentLabelSetStyles", ValueOf(set, "Collection"));
                // Child0 must lead to an object of the target drawing named Perpendicular, so the
                // children come along with the set and the refs point at the copies.
                Assert.Equal("Perpendicular", ValueOf(Objects(saved, "LabelStyle").Single(s => (string)s.Attribute("handle") == RefOf(set, "Child0")), "Name"));
            }
        }

        [Fact]
        public void A_standards_property_is_written_into_the_drawing_once_its_standards_api_loads()
        {
            using (var acad = new AcadProcess())
            {
                // The drawing carries the standards dictionary that CivilDrawing always adds.
                string road = new CivilDrawing(Path.Combine(acad.Folder, "Road.dwg")).Save();
                Open(acad, road);
                string json = Path.Combine(acad.Folder, "user.json");
                File.WriteAllText(json, "{\"User\":\"jdoe\"}");
                // The filePath is escaped because it is a full path, and appName matches the key
                // of the dictionary in the drawing.
                string route = "api/acad/documents/LoadCIMTemplate?appName=TELBEZO_STANDARD_USER&filePath=" + Uri.EscapeDataString(json);

                // With no standards library present, the route refuses, and its message names the
                // app.
                var refused = acad.Get(route);
                Assert.Equal(0, (int)refused["Type"]);
                Assert.Contains("TELBEZO_STANDARD_USER", (string)refused["Message"]);

                // The library name joins a prefix, the app name and the process bitness, 64 or 32,
                // so the name differs between 64-bit and 32-bit test runs.
                AddInFolders.Compile(Path.Combine(acad.Folder, "CTCstandardsapi.TELBEZO_STANDARD_USER" + (Environment.Is64BitProcess ? "64" : "32") + ".dll"));
                // Once the library exists, the same route answers JSON null, and the host receives
                // the verify command, which it reports as unknown.
                Assert.Equal(JTokenType.Null, acad.Get(route).Type);
                acad.WaitForOutput("Unknown command \"CTCSTANDARDUSERVERIFY\"");

                string saved = SaveAs(acad, Path.Combine(acad.Folder, "Standard.dwg"));
                // Objects are indexed by handle to follow refs: the object with handle 1 names the
                // named objects dictionary, its entry leads to the standards dictionary, and that
                // dictionary's entry with the same key leads to the record.
                var objects = XDocument.Parse(saved).Root.Elements("Object").ToDictionary(o => (string)o.Attribute("handle"));
                var nod = objects[RefOf(objects["1"], "NamedObjects")];
                var hive = objects[RefOf(nod, "Entry:TELBEZO_STANDARD_USER")];
                var record = objects[RefOf(hive, "Entry:TELBEZO_STANDARD_USER")];
                // The record's Data holds the text of the JSON file.
                Assert.Contains("{\"User\":\"jdoe\"}", ValueOf(record, "Data"));
            }
        }

        [Fact]
        public void A_Dynamo_script_is_run_on_the_active_drawing()
        {
            using (var acad = new AcadProcess())
            {
                string road = new CivilDrawing(Path.Combine(acad.Folder, "Road.dwg")).Save();
                Open(acad, road);
                string script = Path.Combine(acad.Folder, "Tidy.dyn");
                // A script with no nodes is enough, since only the host's log line and the answer
                // are checked.
                File.WriteAllText(script, "{\"Nodes\":[]}");

                // The route runs the script on the active drawing and answers with that drawing's
                // data.
                var data = acad.Get("api/acad/documents/loaddynamoscript?filename=" + Uri.EscapeDataString(script));
                acad.WaitForOutput("Dynamo script " + script + " run on " + road);
                Assert.Equal(road, (string)data["FilePath"]);
                // A script path that does not exist gets JSON null back.
                Assert.Equal(JTokenType.Null, acad.Get("api/acad/documents/loaddynamoscript?filename=" + Uri.EscapeDataString(script + ".missing")).Type);
            }
        }
    }
}
