/*
 * Checks what the add-in reads from drawings over its documents routes: the metadata of a file or
 * of the active drawing, images, and block and assembly data. Every test builds the same Plan.dwg
 * with MakePlan. MakePlan first saves it through a Database, then adds dynamic block parameters
 * and Civil 3D objects straight into the saved XML. The tests query the file by name while it is
 * closed, and often again after opening it. Images come back as base64 and are decoded by
 * ImageSize. PATCH routes go through Patch, which fails the test on any status other than 200.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Newtonsoft.Json.Linq;
using Xunit;
using AcColor = Autodesk.AutoCAD.Colors.Color;

namespace Program.Tests.CmsAcad
{
    /// <summary>
    /// What the add-in reads of drawings over its documents routes: a drawing's metadata, its previews and thumbnails,
    /// and the insert data and dynamic properties of its blocks.
    /// </summary>
    public class DrawingDataTests
    {
        /// <summary>
        /// Every route below starts with this prefix.
        /// </summary>
        private const string Documents = "api/acad/documents/";

        [Fact]
        public void The_metadata_of_a_drawing_file_and_of_the_active_drawing_is_read()
        {
            using (var acad = new AcadProcess())
            {
                string plan = MakePlan(acad.Folder);
                string file = "?filename=" + Uri.EscapeDataString(plan);
                // Before anything is opened there is no active file, so isSaved is false and
                // FilePath is null.
                Assert.False((bool)acad.Get(Documents + "isSaved"));
                Assert.Equal(JTokenType.Null, acad.Get(Documents + "active")["FilePath"].Type);

                // The file was saved in the AC1027 format, which the route reports as 2013.
                Assert.Equal(2013, (int)acad.Get(Documents + "version" + file));
                var layers = new[] { "0", "Walls" };
                // The three linetypes every drawing has, plus the DASHED linetype that MakePlan
                // adds.
                var linetypes = new[] { "ByLayer", "ByBlock", "Continuous", "DASHED" };
                var plotStyles = new[] { "Normal" };
                // The default weight, plus the 0.50 mm weight of Walls.
                var lineWeights = new[] { "ByLineWeightDefault", "LineWeight050" };
                Assert.Equal(layers, acad.Get(Documents + "layers" + file).ToObject<string[]>());
                Assert.Equal(linetypes, acad.Get(Documents + "linetypes" + file).ToObject<string[]>());
                Assert.Equal(plotStyles, acad.Get(Documents + "plotstyles" + file).ToObject<string[]>());
                Assert.Equal(lineWeights, acad.Get(Documents + "lineweights" + file).ToObject<string[]>());
                // props returns the four lists in the order layers, linetypes, plot styles, line
                // weights.
                Assert.Equal(new[] { layers, linetypes, plotStyles, lineWeights }, acad.Get(Documents + "props" + file).ToObject<string[][]>());
                var walls = acad.Get(Documents + "layerprops" + file).Single(l => (string)l["Name"] == "Walls");
                Assert.Equal("DASHED", (string)walls["LinetypeName"]);
                Assert.Equal("LineWeight050", (string)walls["LineWeightName"]);
                Assert.Equal("30", (string)walls["ColorName"]); // the colour index nearest to 255,128,0
                Assert.Equal(1, (int)acad.Get(Documents + "measurement" + file)); // metric
                Assert.Equal(4, (int)acad.Get(Documents + "insunit" + file)); // millimetres
                // The colour name is the decimal text of the unsigned constant; the answer gives
                // the red, green and blue parts separated by spaces.
                Assert.Equal("255 128 0", (string)acad.Get(Documents + "color?colorname=" + 0xC2FF8000u));

                var elements = acad.Get(Documents + "elements" + file);
                // Only the two named blocks are listed, not the layout blocks every drawing has.
                Assert.Equal(new[] { "Door", "Window" }, elements["Blocks"].Select(b => (string)b["Name"]).ToArray());
                Assert.All(elements["Blocks"], b => Assert.Equal(2013, (int)b["Version"]));
                var road = elements["Assemblies"].Single();
                Assert.Equal("Road", (string)road["Name"]);
                // Each subassembly is given as its group and its name joined by a bar.
                Assert.Equal(new[] { "Left|LaneLeft", "Right|LaneRight" }, road["Subassemblies"].ToObject<string[]>());
                Assert.Empty(elements["ErrorResponses"]);

                acad.Type("open " + plan);
                acad.WaitForOutput("opened " + plan);
                // After the file is opened, isSaved turns true, and active reports its path and
                // version.
                Assert.True((bool)acad.Get(Documents + "isSaved"));
                var active = acad.Get(Documents + "active");
                Assert.Equal(plan, (string)active["FilePath"]);
                Assert.Equal(2013, (int)active["Version"]);
                Assert.Equal(2013, (int)acad.Get(Documents + "currentversion"));
            }
        }

        [Fact]
        public void Previews_and_thumbnails_are_made_of_drawings_blocks_and_assemblies()
        {
            using (var acad = new AcadProcess())
            {
                string plan = MakePlan(acad.Folder);
                string file = "?filename=" + Uri.EscapeDataString(plan);

                // One thumbnail per block, in the order Door, Window.
                var thumbnails = acad.Get(Documents + "thumbnails" + file);
                Assert.Equal(new[] { "Door", "Window" }, thumbnails.Select(t => (string)t["Name"]).ToArray());
                Assert.Equal(new Size(32, 32), ImageSize(thumbnails[0]["ImageBytes"]));
                Assert.Equal(JTokenType.Null, thumbnails[1]["ImageBytes"].Type); // the Window has no preview icon
                Assert.Equal(new Size(32, 32), ImageSize(acad.Get(Documents + "thumbnail" + file + "&blockname=Door")["ImageBytes"]));
                // A block the drawing lacks gets JSON null instead of an entry.
                Assert.Equal(JTokenType.Null, acad.Get(Documents + "thumbnail" + file + "&blockname=Stair").Type);
                // The drawing's own thumbnail, as it was saved.
                Assert.Equal(new Size(40, 30), ImageSize(acad.Get(Documents + "AccThumbnail" + file)));

                // The image is as large as imageSize asks, 64 by 64.
                Assert.Equal(new Size(64, 64), ImageSize(acad.Get(Documents + "preview" + file + "&imageStyle=1&imageSize=64")));
                // createpreview renders the Window block given with unit scale factors; its image
                // is 100 by 100.
                var blockPreview = Patch(acad, "createpreview", new
                {
                    BlockName = "Window",
                    BlockFilePath = plan,
                    CreatingPreview = true,
                    BlockInsertInstructions = new { BlockName = "Window", ScaleFactor = 1, ScaleFactorY = 1, ScaleFactorZ = 1 }
                });
                Assert.Equal(new Size(100, 100), ImageSize(blockPreview));

                // assembly/properties reads Road from the plan file and returns its type, its
                // subassemblies as group|name and a preview image.
                var assembly = Patch(acad, "assembly/properties", new { AssemblyInsertInstructions = new { Name = "Road", SourceFile = plan } });
                Assert.Equal("DividedCrownedRoad", (string)assembly["Type"]);
                Assert.Equal(new[] { "Left|LaneLeft", "Right|LaneRight" }, assembly["Subassemblies"].ToObject<string[]>());
                Assert.Equal(new Size(1, 100), ImageSize(assembly["PreviewImage"]));
            }
        }

        [Fact]
        public void A_drawings_thumbnail_closes_the_drawing_only_if_it_was_not_open()
        {
            using (var acad = new AcadProcess())
            {
                string plan = MakePlan(acad.Folder);
                string file = "?filename=" + Uri.EscapeDataString(plan);
                // Reading the thumbnail of a closed file must not leave it open: no file is active
                // afterwards.
                acad.Get(Documents + "AccThumbnail" + file);
                Assert.Equal(JTokenType.Null, acad.Get(Documents + "active")["FilePath"].Type);

                acad.Type("open " + plan);
                acad.WaitForOutput("opened " + plan);
                // When the file is already open, the route leaves it open and active.
                acad.Get(Documents + "AccThumbnail" + file);
                Assert.Equal(plan, (string)acad.Get(Documents + "active")["FilePath"]);
            }
        }

        [Fact]
        public void Blocks_insert_data_and_dynamic_properties_are_read_from_their_instances()
        {
            using (var acad = new AcadProcess())
            {
                string plan = MakePlan(acad.Folder);
                // The file parameter starts with & because blockname comes first in these queries.
                string file = "&filename=" + Uri.EscapeDataString(plan);

                var door = acad.Get(Documents + "blockinsertdata?blockname=Door" + file);
                // The reference's scale 2,3,4 comes back unchanged on each axis.
                Assert.Equal(new[] { 2.0, 3.0, 4.0 }, new[] { (double)door["ScaleFactor"], (double)door["ScaleFactorY"], (double)door["ScaleFactorZ"] });
                // The rotation of PI/2 radians comes back in degrees, 90, compared to six decimals
                // because the value is floating point.
                Assert.Equal(90, (double)door["Rotation"], 6);
                Assert.Equal("Walls", (string)door["LayerName"]);
                Assert.Equal(2013, (int)door["Version"]);
                Assert.Equal(1, (int)door["SystemMeasure"]);
                // Door is a plain block, so its list of dynamic properties is empty.
                Assert.Empty(door["DynamicProperties"]);
                // Both routes give the same property list for Window.
                AssertWindowProperties(acad.Get(Documents + "blockinsertdata?blockname=Window" + file)["DynamicProperties"]);
                AssertWindowProperties(acad.Get(Documents + "dynamicprops?blockname=Window" + file));

                var drawing = acad.Get(Documents + "drawinginsertdata?filename=" + Uri.EscapeDataString(plan));
                // The block name is the file name without its extension.
                Assert.Equal("Plan", (string)drawing["BlockName"]);
                Assert.Equal(4, (int)drawing["InsertUnits"]);
                Assert.Equal(1, (int)drawing["SystemMeasure"]);
                // The drawing's preview is its saved 40 by 30 thumbnail.
                Assert.Equal(new Size(40, 30), ImageSize(drawing["PreviewImage"]));

                Assert.False((bool)acad.Get(Documents + "checkIfSelfReferencedDwg?filename=" + Uri.EscapeDataString(plan)));
                string doorDrawing = Path.Combine(acad.Folder, "Door.dwg");
                File.Copy(plan, doorDrawing);
                // A copy named Door.dwg counts as self-referenced, because the drawing holds a
                // block named Door, the copy's own file name.
                Assert.True((bool)acad.Get(Documents + "checkIfSelfReferencedDwg?filename=" + Uri.EscapeDataString(doorDrawing)));

                // The routes without a file name read the active drawing.
                Assert.Equal(JTokenType.Null, acad.Get(Documents + "blockinsertdata2?blockname=Door").Type);
                acad.Type("open " + plan);
                acad.WaitForOutput("opened " + plan);
                // With Plan.dwg active, the route answers the Door reference's data, and
                // SourceFile is the active path.
                var activeDoor = acad.Get(Documents + "blockinsertdata2?blockname=Door");
                Assert.Equal(plan, (string)activeDoor["SourceFile"]);
                Assert.Equal("Walls", (string)activeDoor["LayerName"]);
                AssertWindowProperties(acad.Get(Documents + "dynamicprops2?blockname=Window"));
            }
        }

        /// <summary>
        /// The Window's properties that can be set, with its reference's values: Width (a real, 600 on the reference, one
        /// of 600 and 900) and Style (text, the block's default); its read-only Origin is left out.
        /// </summary>
        private static void AssertWindowProperties(JToken bags)
        {
            // Width comes first and Style second; the Origin parameter marked ReadOnly is absent.
            Assert.Equal(new[] { "Width", "Style" }, bags.Select(b => (string)b["Name"]).ToArray());
            // The reference's own value, 600, wins over the 900 stored on the parameter.
            Assert.Equal("600", (string)bags[0]["Value"]);
            Assert.Equal(40, (int)bags[0]["ValueType"]);
            // The options are the parameter's allowed values, Allowed0 and Allowed1.
            Assert.Equal(new[] { "600", "900" }, bags[0]["Options"].ToObject<string[]>());
            // Style has no value on the reference, so the parameter's Casement is given.
            Assert.Equal("Casement", (string)bags[1]["Value"]);
            Assert.Equal(1, (int)bags[1]["ValueType"]);
        }

        /// <summary>
        /// Sends the body as a PATCH to a documents route, fails with the status and body when the
        /// status is not 200, and parses the answer as JSON.
        /// </summary>
        private static JToken Patch(AcadProcess acad, string route, object body)
        {
            var answer = acad.Send(new HttpMethod("PATCH"), Documents + route, body);
            Assert.True(answer.Status == 200, answer.Status + " " + answer.Body);
            return JToken.Parse(answer.Body);
        }

        private static Size ImageSize(JToken bytes)
        {
            // The JSON string holds base64 image bytes; the image is disposed once its size is
            // read, and bytes that do not decode make the test throw.
            using (var image = Image.FromStream(new MemoryStream(Convert.FromBase64String((string)bytes))))
            {
                return image.Size;
            }
        }

        /// <summary>
        /// Plan.dwg, saved as AutoCAD 2013 makes it, metric in millimetres, with a 40x30 thumbnail: the layer Walls
        /// (DASHED, 0.50 mm, 255,128,0); the block Door (with a 32x32 preview icon) referenced in model space on Walls,
        /// scaled 2,3,4 and turned 90 degrees; the dynamic block Window (Width, Style and a read-only Origin) referenced
        /// with its Width at 600; and the Civil 3D assembly Road of the subassemblies LaneLeft and LaneRight. The dynamic
        /// parameters and the assembly are written into the file, as the stand-in reads them from there.
        /// </summary>
        private static string MakePlan(string folder)
        {
            // The drawing is built and saved through a Database first; the file is then reloaded
            // as XML, extended and saved again.
            string path = Path.Combine(folder, "Plan.dwg");
            // The Window block's handle, kept as a number so that the XML edits below can still
            // find its reference and its parameters once the Database is disposed.
            long window;
            using (var db = new Database(true, true))
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var linetypes = (LinetypeTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForWrite);
                    var dashed = new LinetypeTableRecord { Name = "DASHED" };
                    linetypes.Add(dashed);
                    // Every new record is registered with the transaction right after it joins its
                    // table, so that the commit writes it.
                    tr.AddNewlyCreatedDBObject(dashed, true);
                    var layers = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                    // Walls takes the colour 255,128,0, the DASHED linetype and the 0.50 mm weight
                    // that the metadata routes report.
                    var walls = new LayerTableRecord { Name = "Walls", Color = AcColor.FromRgb(255, 128, 0), LinetypeObjectId = dashed.ObjectId, LineWeight = LineWeight.LineWeight050 };
                    layers.Add(walls);
                    tr.AddNewlyCreatedDBObject(walls, true);

                    var blocks = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                    // Door gets a 32 by 32 preview icon; Window gets none, which is why Window's
                    // thumbnail is null.
                    var door = new BlockTableRecord { Name = "Door", PreviewIcon = new Bitmap(32, 32) };
                    blocks.Add(door);
                    tr.AddNewlyCreatedDBObject(door, true);
                    var windowBlock = new BlockTableRecord { Name = "Window" };
                    blocks.Add(windowBlock);
                    tr.AddNewlyCreatedDBObject(windowBlock, true);
                    window = windowBlock.ObjectId.Handle.Value;

                    var modelSpace = (BlockTableRecord)tr.GetObject(blocks[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    // Door is referenced at 5,5 on Walls, turned PI/2 and scaled 2,3,4; Window is
                    // referenced at 9,5 with default values.
                    foreach (var reference in new[]
                    {
                        new BlockReference(new Point3d(5, 5, 0), door.ObjectId) { Rotation = Math.PI / 2, ScaleFactors = new Scale3d(2, 3, 4), Layer = "Walls" },
                        new BlockReference(new Point3d(9, 5, 0), windowBlock.ObjectId)
                    })
                    {
                        modelSpace.AppendEntity(reference);
                        tr.AddNewlyCreatedDBObject(reference, true);
                    }

                    db.Insunits = UnitsValue.Millimeters;
                    db.Measurement = MeasurementValue.Metric;
                    // The drawing thumbnail that AccThumbnail and drawinginsertdata return at 40
                    // by 30.
                    db.ThumbnailBitmap = new Bitmap(40, 30);
                    tr.Commit();
                }
                db.SaveAs(path, DwgVersion.AC1027);
            }

            var drawing = XDocument.Load(path);
            // Handles in the file are upper-case hexadecimal, so the numeric handle is formatted
            // the same way to match.
            string windowHandle = window.ToString("X");
            // Exactly one block reference points at the Window block, and it gets Dynamic:Width
            // 600; Single throws if none or several match.
            drawing.Root.Elements("Object")
                .Single(o => (string)o.Attribute("class") == typeof(BlockReference).FullName && o.Elements("Ref").Any(r => (string)r.Attribute("name") == "BlockTableRecord" && (string)r.Attribute("handle") == windowHandle))
                .Add(Value("Dynamic:Width", "Double", "600"));
            // Parameters 100 to 102 belong to the Window block through OwnerId, in the order
            // Width, Origin, Style. Assembly 110 has no owner, and subassemblies 111 and 112 point
            // at it through AssemblyId.
            drawing.Root.Add(
                Object("100", "Autodesk.AutoCAD.DatabaseServices.DynamicBlockParameter", windowHandle,
                    Value("PropertyName", "String", "Width"), Value("TypeCode", "Int16", "1"), Value("Value", "Double", "900"),
                    Value("Allowed0", "Double", "600"), Value("Allowed1", "Double", "900")),
                Object("101", "Autodesk.AutoCAD.DatabaseServices.DynamicBlockParameter", windowHandle,
                    Value("PropertyName", "String", "Origin"), Value("TypeCode", "Int16", "7"), Value("ReadOnly", "Boolean", "true")),
                Object("102", "Autodesk.AutoCAD.DatabaseServices.DynamicBlockParameter", windowHandle,
                    Value("PropertyName", "String", "Style"), Value("TypeCode", "Int16", "5"), Value("Value", "String", "Casement")),
                Object("110", "Autodesk.Civil.DatabaseServices.Assembly", null,
                    Value("Name", "String", "Road"), Value("Type", "String", "DividedCrownedRoad")),
                Object("111", "Autodesk.Civil.DatabaseServices.Subassembly", null,
                    Value("Name", "String", "LaneLeft"), Value("Group", "String", "Left"), Ref("AssemblyId", "110")),
                Object("112", "Autodesk.Civil.DatabaseServices.Subassembly", null,
                    Value("Name", "String", "LaneRight"), Value("Group", "String", "Right"), Ref("AssemblyId", "110")));
            // Saving rewrites the file that SaveAs produced, so the routes see the Database
            // content and the added objects together.
            drawing.Save(path);
            return path;
        }

        /// <summary>
        /// A null owner adds no OwnerId Ref, since XElement skips null content.
        /// </summary>
        private static XElement Object(string handle, string type, string owner, params XElement[] content) =>
            new XElement("Object", new XAttribute("handle", handle), new XAttribute("class", type), content, owner == null ? null : Ref("OwnerId", owner));

        /// <summary>
        /// Builds a Value with a type name and text, the same shape that CivilDrawing writes.
        /// </summary>
        private static XElement Value(string name, string type, string value) =>
            new XElement("Value", new XAttribute("name", name), new XAttribute("type", type), value);

        /// <summary>
        /// Builds a Ref that points at another object by its handle.
        /// </summary>
        private static XElement Ref(string name, string handle) =>
            new XElement("Ref", new XAttribute("name", name), new XAttribute("handle", handle));
    }
}
