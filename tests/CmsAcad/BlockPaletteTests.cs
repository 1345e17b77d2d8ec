/*
 * Drives the add-in's block, palette and command-macro routes against a host process started for
 * each test, and checks the effect by reading the saved drawing back or by searching the host's
 * output. Each test builds its inputs in the process's folder: a block drawing from MakeValves,
 * palette XML from Tool, or a zip archive. Where the add-in prompts, the HTTP call runs on a
 * worker task while the test types the answers. Otherwise a test posts, types saveas and waits for
 * the saved line before it opens the file with Read.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Program.Tests.Revit;
using Xunit;

namespace Program.Tests.CmsAcad
{
    /// <summary>
    /// Blocks inserted or copied into the drawing, tool palettes read and installed, and palette command macros run:
    /// through the add-in's routes, in the AutoCAD stand-in host.
    /// </summary>
    public class BlockPaletteTests
    {
        /// <summary>
        /// Ids written into each tool's StockToolRef by Tool: the first for the block tools, the
        /// second for the command tool.
        /// </summary>
        private const string BlockStockTool = "{C779FF32-9424-44BA-81D8-E7059A976096}";
        private const string CommandStockTool = "{43E966AF-0064-4FF3-A97C-A230C819179D}";

        /// <summary>
        /// A drawing holding the block "Valve": a text and an attribute.
        /// </summary>
        private static string MakeValves(string folder)
        {
            string path = Path.Combine(folder, "Valves.dwg");
            // Built with its default tables, so the block table exists to be opened for write; the
            // database is disposed once saved.
            using (var db = new Database(true, true))
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                    var block = new BlockTableRecord { Name = "Valve" };
                    table.Add(block);
                    // Each new object is registered with the transaction right after it is added;
                    // text and attribute go into the block record, not model space.
                    tr.AddNewlyCreatedDBObject(block, true);
                    var text = new DBText { Position = new Point3d(2, 1, 0), TextString = "V" };
                    block.AppendEntity(text);
                    tr.AddNewlyCreatedDBObject(text, true);
                    var tag = new AttributeDefinition { Position = new Point3d(0, -1, 0), Tag = "TAG", TextString = "V-1" };
                    block.AppendEntity(tag);
                    tr.AddNewlyCreatedDBObject(tag, true);
                    // Committed before SaveAs, because disposing an uncommitted transaction rolls
                    // its changes back and the file would lack the block.
                    tr.Commit();
                }
                db.SaveAs(path, DwgVersion.Current);
            }
            return path;
        }

        /// <summary>
        /// Reads a saved drawing without default contents or an editor document; the caller owns
        /// the database and disposes it.
        /// </summary>
        private static Database Read(string path)
        {
            var db = new Database(false, true);
            db.ReadDwgFile(path, FileOpenMode.OpenForReadAndAllShare, true, "");
            return db;
        }

        /// <summary>
        /// The returned path is only where tests later save with saveas; nothing is written there
        /// yet. Waiting for "created " works because each test has its own process, so no earlier
        /// line can match.
        /// </summary>
        private static string NewDrawing(AcadProcess acad)
        {
            acad.Type("new");
            acad.WaitForOutput("created ");
            return Path.Combine(acad.Folder, "Plan.dwg");
        }

        [Fact]
        public void A_block_is_inserted_at_the_point_the_user_gives()
        {
            using (var acad = new AcadProcess())
            {
                // The block drawing has no units of its own; the request declares its units as
                // inches.
                string valves = MakeValves(acad.Folder);
                // An inch block in a drawing in metres, its scale typed at the prompt.
                string plan = Path.Combine(acad.Folder, "Plan.dwg");
                using (var db = new Database(true, true)) { db.Insunits = UnitsValue.Meters; db.SaveAs(plan, DwgVersion.Current); }
                acad.Type("open " + plan);
                acad.WaitForOutput("opened ");
                var request = new { BlockName = "Valve", BlockFilePath = valves, BlockInsertInstructions = new { ScaleFactor = 2, Rotation = 90, PromptForScale = 1, InsertUnits = (int)UnitsValue.Inches } };
                // Post blocks until the add-in answers, and the add-in waits on its prompts, so
                // the call runs on a worker task while this thread types the point and the scale.
                var insert = Task.Run(() => acad.Post("api/acad/documents/blocks/load", request));
                acad.WaitForOutput("Block insertion point");
                acad.Type("10,20");
                acad.WaitForOutput("scale insertion block");
                acad.Type("2");
                var result = insert.Result;
                Assert.False((bool)result["IsAnnotative"]);
                // Reading back needs the file on disk; waiting for the saved line keeps the read
                // from starting early.
                acad.Type("saveas " + plan);
                acad.WaitForOutput("saved " + plan);

                using (var db = Read(plan))
                {
                    // The route returns the reference's handle as hex text; parsed base 16 it
                    // finds the same object in the saved file.
                    var id = db.GetObjectId(false, new Handle(Convert.ToInt64((string)result["Handle"], 16)), 0);
                    var reference = (BlockReference)id.GetObject(OpenMode.ForRead);
                    Assert.Equal("Valve", reference.Name);
                    Assert.Equal(new Point3d(10, 20, 0), reference.Position);
                    // Scale 2 (requested and typed alike) times 0.0254 metres per inch gives
                    // 0.0508; the 90 degrees requested are checked as π/2 radians.
                    Assert.Equal(0.0508, reference.ScaleFactors.X, 9);
                    Assert.Equal(Math.PI / 2, reference.Rotation, 6);
                    Assert.Equal(1, reference.AttributeCollection.Count);
                }
            }
        }

        [Fact]
        public void A_preview_request_places_the_block_in_the_drawing()
        {
            using (var acad = new AcadProcess())
            {
                string valves = MakeValves(acad.Folder);
                string plan = NewDrawing(acad);
                // No prompt is answered here, yet the saved plan holds the reference at the
                // returned handle.
                var result = acad.Post("api/acad/documents/blocks/load", new { BlockName = "Valve", BlockFilePath = valves, CreatingPreview = true, BlockInsertInstructions = new { ScaleFactor = 1 } });
                acad.Type("saveas " + plan);
                acad.WaitForOutput("saved " + plan);

                using (var db = Read(plan))
                {
                    var id = db.GetObjectId(false, new Handle(Convert.ToInt64((string)result["Handle"], 16)), 0);
                    Assert.Equal("Valve", ((BlockReference)id.GetObject(OpenMode.ForRead)).Name);
                }
            }
        }

        [Fact]
        public void Copying_a_block_brings_only_its_definition()
        {
            using (var acad = new AcadProcess())
            {
                string valves = MakeValves(acad.Folder);
                string plan = NewDrawing(acad);
                // After saving, the block table must hold Valve while model space stays empty, and
                // no insertion prompt may appear in the output.
                acad.Post("api/acad/documents/blocks/copy", new { BlockName = "Valve", BlockFilePath = valves, BlockInsertInstructions = new { } });
                acad.Type("saveas " + plan);
                acad.WaitForOutput("saved " + plan);

                using (var db = Read(plan))
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    Assert.True(table.Has("Valve"));
                    var model = (BlockTableRecord)tr.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                    Assert.Empty(model.Cast<ObjectId>());
                }
                Assert.DoesNotContain("Block insertion point", acad.Output);
            }
        }

        [Fact]
        public void A_palette_file_gives_its_blocks_and_command_macros()
        {
            using (var acad = new AcadProcess())
            {
                string valves = MakeValves(acad.Folder);
                string palette = Path.Combine(acad.Folder, "Valves.xtp");
                // Four tools: Valve with general properties, scale 2 and a rotation of 1.5707963
                // radians, Valves with scale 1, Missing whose source file does not exist, and a
                // command tool with a saveas macro.
                File.WriteAllText(palette,
                    "<Palette><ItemID idValue=\"{11111111-1111-1111-1111-111111111111}\" /><Properties><ItemName>Valves</ItemName></Properties><Tools>" +
                    Tool("Valve", "Stock", BlockStockTool,
                        "<GeneralProperties>" +
                        "<Color><BasicPropInfo><PropValue unspecified=\"FALSE\" /></BasicPropInfo></Color>" +
                        "<Layer><BasicPropInfo><PropValue unspecified=\"FALSE\" valueType=\"5\" value=\"Pipes\" /></BasicPropInfo></Layer>" +
                        "<Linetype><BasicPropInfo><PropValue unspecified=\"FALSE\" valueType=\"5\" value=\"Continuous\" /></BasicPropInfo></Linetype>" +
                        "<PlotStyle><BasicPropInfo><PropValue unspecified=\"TRUE\" /></BasicPropInfo></PlotStyle>" +
                        "<LineWeight><BasicPropInfo><PropValue unspecified=\"FALSE\" valueType=\"1\" value=\"25\" /></BasicPropInfo></LineWeight>" +
                        "<Textstyle><BasicPropInfo><PropValue unspecified=\"TRUE\" /></BasicPropInfo></Textstyle>" +
                        "<Dimstyle><BasicPropInfo><PropValue unspecified=\"TRUE\" /></BasicPropInfo></Dimstyle>" +
                        "</GeneralProperties>" +
                        "<Block><SourceFile>" + valves + "</SourceFile><Scale>2</Scale><Rotation>1.5707963</Rotation></Block>") +
                    Tool("Valves", "Stock", BlockStockTool, "<Block><SourceFile>" + valves + "</SourceFile><Scale>1</Scale></Block>") +
                    Tool("Missing", "Stock", BlockStockTool, "<Block><SourceFile>" + Path.Combine(acad.Folder, "Nowhere.dwg") + "</SourceFile></Block>") +
                    Tool("Save plan", "Command", CommandStockTool, "<Macro>saveas Plan.dwg</Macro>") +
                    "</Tools></Palette>");

                var paths = acad.Get("api/acad/documents/PalettePaths").Select(p => (string)p);
                Assert.Contains(AddInFolders.PartOutput(Path.Combine("stubs", "AutoCAD", "AcadHost")), paths);

                var elements = acad.Get("api/acad/documents/AcadElementsFromToolPalette?filename=" + Uri.EscapeDataString(palette));
                var blocks = elements["Blocks"];
                // Missing is left out of Blocks and reported in ErrorResponses instead; the second
                // tool is named after its source file, Valves.dwg.
                Assert.Equal(new[] { "Valve", "Valves.dwg" }, blocks.Select(b => (string)b["BlockName"]));
                Assert.Equal(2.0, (double)blocks[0]["ScaleFactor"]);
                // 1.5707963 radians must come back as exactly 90.0 degrees.
                Assert.Equal(90.0, (double)blocks[0]["Rotation"]);
                Assert.Equal("Pipes", (string)blocks[0]["LayerName"]);
                Assert.Equal("Continuous", (string)blocks[0]["LineTypeName"]);
                Assert.Equal("saveas Plan.dwg", (string)elements["CommandMacros"].Single()["CommandString"]);
                Assert.Contains("Nowhere.dwg", (string)elements["ErrorResponses"].Single()["Message"]);
            }
        }

        [Fact]
        public void A_palette_archive_is_unpacked_into_the_catalog_folder()
        {
            using (var acad = new AcadProcess())
            {
                string archive = Path.Combine(acad.Folder, "Valves.zip");
                // Disposing the writer and then the archive flushes and closes the file before the
                // route reads it.
                using (var zip = ZipFile.Open(archive, ZipArchiveMode.Create))
                using (var writer = new StreamWriter(zip.CreateEntry("Valves.xtp").Open()))
                {
                    writer.Write("<Palette />");
                }
                NewDrawing(acad);
                // The Project.42 folder does not exist beforehand; the .atc path names the folder
                // where the palette is unpacked.
                string catalog = Path.Combine(acad.Folder, "Catalogs", "Project.42", "Valves.atc");

                acad.Post("api/acad/documents/palettearchive/load", new { PaletteName = "Valves", PalettePath = archive, PaletteInstructions = new { CatalogPath = catalog } });

                // The entry lands beside the catalog path, and the .atc file itself is not
                // created.
                acad.WaitForOutput("Successfully loaded palette Valves to " + Path.GetDirectoryName(catalog));
                Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(catalog), "Valves.xtp")));
                Assert.False(File.Exists(catalog));
            }
        }

        [Fact]
        public void A_palette_archive_loaded_again_replaces_what_it_unpacked_before()
        {
            using (var acad = new AcadProcess())
            {
                string archive = Path.Combine(acad.Folder, "Valves.zip");
                string catalog = Path.Combine(acad.Folder, "Catalogs", "Valves.atc");
                NewDrawing(acad);
                foreach (string palette in new[] { "<Palette />", "<Palette Name=\"Valves\" />" })
                {
                    // Create mode fails on an existing file, so the previous round's archive is
                    // removed first; File.Delete does nothing when the file is absent.
                    File.Delete(archive);
                    using (var zip = ZipFile.Open(archive, ZipArchiveMode.Create))
                    using (var writer = new StreamWriter(zip.CreateEntry("Valves.xtp").Open())) { writer.Write(palette); }
                    acad.Post("api/acad/documents/palettearchive/load", new { PaletteName = "Valves", PalettePath = archive, PaletteInstructions = new { CatalogPath = catalog } });
                }

                // Only the second round's text remains.
                Assert.Equal("<Palette Name=\"Valves\" />", File.ReadAllText(Path.Combine(acad.Folder, "Catalogs", "Valves.xtp")));
                Assert.False(File.Exists(catalog));
            }
        }

        [Fact]
        public void A_command_macro_runs_as_a_command_line()
        {
            using (var acad = new AcadProcess())
            {
                string plan = NewDrawing(acad);
                // The command string runs as if typed; the route answers Success and the host then
                // prints its saved line.
                var saved = acad.Post("api/acad/documents/commandmacro/load", new { CommandMacroInsertData = new { Name = "Save plan", CommandString = "saveas " + plan } });
                Assert.Equal("Success", (string)saved["Message"]);
                acad.WaitForOutput("saved " + plan);
                Assert.True(File.Exists(plan));

                // Leading ^C cancels and a trailing semicolon as Enter; the add-in's version line
                // shows the command ran.
                acad.Post("api/acad/documents/commandmacro/load", new { CommandMacroInsertData = new { Name = "Version", CommandString = "^C^C_HiveVer;" } });
                acad.WaitForOutput("TELBEZO.Hive.Cms.Acad ");
            }
        }

        /// <summary>
        /// Each call gives its tool a fresh GUID item id; name, type and data go in unescaped, so
        /// they must already be valid XML.
        /// </summary>
        private static string Tool(string name, string type, string stockTool, string data) =>
            "<Tool><ItemID idValue=\"{" + Guid.NewGuid() + "}\" /><Properties><ItemName>" + name + "</ItemName></Properties>" +
            "<ToolType>" + type + "</ToolType><StockToolRef idValue=\"" + stockTool + "\" /><Data>" + data + "</Data></Tool>";
    }
}
