/*
 * Tests the block-insert settings of the AutoCAD content processor's view model. The layers,
 * linetypes, lineweights and colours are loaded through a proxy to a separately started AutoCAD
 * host, or from saved settings when no drawing can be read; changed settings are saved as JSON
 * files named after the block. The constructor points the static settings folder at a per-test
 * temporary folder and subscribes to the shared message distributor. Dispose undoes both, so later
 * tests see the real folder and no stale handler. Saving runs as an async void command, so Save
 * polls the collected notes instead of awaiting it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Autodesk.AutoCAD.DatabaseServices;
using Newtonsoft.Json;
using Program.Tests.CmsAcad;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Shared.Acad.Methods.Cms;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.SharedProps.Acad;
using TELBEZO.Hive.Cms.UI.Shared.Messages;
using TELBEZO.Hive.Cms.ViewModels;
using Xunit;
using AcColor = Autodesk.AutoCAD.Colors.Color;
using DesignApplicationType = TELBEZO.Hive.Cms.UI.Shared.Models.DesignApplicationType;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The AutoCAD block-insert settings of HIVE CMS through the content
    /// processor's view model: the layers, linetypes, lineweights and colours read from the block's drawing by the real
    /// AutoCAD add-in (010, in the AutoCAD stand-in host) through the program's AutoCAD proxy, or from the saved
    /// settings; the settings changed and saved (a JSON file a block in the settings folder, here a folder of the test).
    /// </summary>
    // The tests that run a CAD stand-in host as a process of their own run one at a time: together they time out.
    [Collection("CAD hosts")]
    public class AcadInsertSettingsViewModelTests : IDisposable
    {
        /// <summary>
        /// The settings folder is static and shared, so its previous value is kept here and put
        /// back in Dispose.
        /// </summary>
        private readonly string _savedFolder = CmsAcadHelpers.SettingsFolder;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "AcadInsertSettings" + Guid.NewGuid().ToString("N"));
        private readonly List<NotificationMessage> _notes = new List<NotificationMessage>();
        /// <summary>
        /// Kept in a field because Unsubscribe needs the same delegate instance that was
        /// subscribed.
        /// </summary>
        private readonly Action<NotificationMessage> _noted;

        public AcadInsertSettingsViewModelTests()
        {
            CmsAcadHelpers.SettingsFolder = _folder;
            _noted = m => { lock (_notes) _notes.Add(m); };
            MessageDistributor.Subscribe(_noted);
        }

        public void Dispose()
        {
            MessageDistributor.Unsubscribe(_noted);
            CmsAcadHelpers.SettingsFolder = _savedFolder;
            // The folder exists only once a settings file has been written; the unnamed-settings
            // test relies on it never being created.
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        private static AcadContentProcessorViewModel ViewModel(BlockInsertData settings, AcadDesignApplication acad = null)
        {
            // The current application is the given proxy, or null when a test runs without
            // AutoCAD.
            var manager = Fake<IDesignApplicationManager>.Create(c => c.MethodName == "GetCurrentDesignApplication" ? acad : null);
            return new AcadContentProcessorViewModel(null, manager) { Logger = Fake<ILogger>.Create(c => null), AcadBlockSettings = settings };
        }

        /// <summary>
        /// Each block's settings live in "&lt;name&gt;.json" in the test's folder.
        /// </summary>
        private BlockInsertData Saved(string name) =>
            JsonConvert.DeserializeObject<BlockInsertData>(File.ReadAllText(Path.Combine(_folder, name + ".json")));

        /// <summary>
        /// Runs the save command (async void) and waits for its note.
        /// </summary>
        private NotificationMessage Save(AcadContentProcessorViewModel vm)
        {
            vm.SaveSettingsCommand.Execute(null);
            // Polls up to 100 times, 50 ms apart, so about five seconds. Single expects exactly
            // one note, so _notes must be cleared before saving again.
            for (int i = 0; i < 100; i++)
            {
                lock (_notes)
                    if (_notes.Count > 0)
                        return _notes.Single();
                System.Threading.Thread.Sleep(50);
            }
            throw new TimeoutException("The settings were not saved.");
        }

        #region Load the block's property values

        [Fact]
        public async Task Loading_reads_the_layers_of_the_blocks_drawing_through_the_AutoCAD_add_in()
        {
            using (var acad = new AcadProcess())
            {
                string plan = MakeDrawing(acad.Folder);
                var vm = ViewModel(new BlockInsertData { Name = "Door", BlockName = "Door", SourceFile = plan }, Proxy(acad));

                await vm.LoadPropertyValuesAsync();

                // Layer "0" and the drawing's own layer Walls, read from the file by the add-in.
                Assert.Equal(new[] { "0", "Walls" }, vm.AcadLayers);
                var walls = vm.AcadLayerProps.Single(l => l.Name == "Walls");
                // Walls' colour comes back as "30", its linetype as DASHED and its lineweight as
                // 50.
                Assert.Equal(new object[] { "30", "DASHED", 50 }, new object[] { walls.ByLayerColor, walls.ByLayerLinetype, walls.ByLayerLineWeight });
                Assert.Contains("DASHED", vm.AcadLinetypes);
                // Lineweights are offered as millimetre labels, so 50 shows as "0.50mm".
                Assert.Contains("0.50mm", vm.AcadLineWeights);
                // ByLayer and ByBlock come first, followed by the colours found in the drawing.
                Assert.Equal(new[] { "ByLayer", "ByBlock", "7", "30" }, vm.AcadColors);
                Assert.Equal("0", vm.AcadSelectedLayer);
                // IsBusy is cleared again once loading ends.
                Assert.False(vm.IsBusy);

                // Saved settings select their layer and their own values for it.
                vm = ViewModel(new BlockInsertData { Name = "Door", SourceFile = plan, LayerProps = new CmsAcadLayerProps { Name = "Walls", ByLayerColor = "5", ByLayerLinetype = "DASHED", ByLayerLineWeight = 35 } }, Proxy(acad));
                await vm.LoadPropertyValuesAsync();
                // The saved LayerProps win over the drawing's values for that layer. The
                // lineweight 35 is shown as the string "35".
                Assert.Equal(new object[] { "Walls", false, "5", "DASHED", "35" },
                    new object[] { vm.AcadSelectedLayer, vm.IsNewLayer, vm.AcadSelectedColor, vm.AcadSelectedLinetype, vm.AcadSelectedLineWeight });
            }
        }

        [Fact]
        public async Task Without_a_readable_drawing_the_layers_come_from_the_saved_settings_else_layer_0()
        {
            // No drawing can be read: layer "0" with the fallback values.
            var vm = ViewModel(new BlockInsertData { Name = "Pump", SourceFile = @"C:\missing\Pump.dwg" });
            await vm.LoadPropertyValuesAsync();
            var zero = vm.AcadLayerProps.Single();
            // The fallback layer is white, takes the default lineweight and is active.
            Assert.Equal(new object[] { "0", "White", DefaultAcadFallbacks.ByLayerLineWeight, true }, new object[] { zero.Name, zero.ByLayerColor, zero.ByLayerLineWeight, zero.IsActive });
            Assert.Equal("0", vm.AcadSelectedLayer);

            // Saved settings of other blocks offer their layers (one a name).
            Directory.CreateDirectory(_folder);
            foreach (var name in new[] { "Valve", "Tap" })
                File.WriteAllText(Path.Combine(_folder, name + ".json"), JsonConvert.SerializeObject(new BlockInsertData { Name = name, LayerProps = new CmsAcadLayerProps { Name = "Plumbing", ByLayerColor = "150" } }));
            // An unreadable settings file is skipped without failing the load.
            File.WriteAllText(Path.Combine(_folder, "Broken.json"), "{ not json");
            vm = ViewModel(new BlockInsertData { Name = "Pump" });
            await vm.LoadPropertyValuesAsync();
            // Two saved blocks with the same layer name give a single entry.
            Assert.Equal(new[] { "Plumbing" }, vm.AcadLayers);
            Assert.Equal("150", vm.AcadSelectedColor);
        }

        [Fact]
        public async Task A_drawing_the_add_in_cannot_read_is_logged_and_the_fallback_layer_is_offered()
        {
            using (var acad = new AcadProcess())
            {
                var logged = new List<string>();
                var vm = ViewModel(new BlockInsertData { Name = "Pump", SourceFile = Path.Combine(acad.Folder, "Missing.dwg") }, Proxy(acad));
                // LogException's second argument is the message, which is what gets recorded.
                vm.Logger = Fake<ILogger>.Create(c => { if (c.MethodName == "LogException") logged.Add((string)c.Args[1]); return null; });

                await vm.LoadPropertyValuesAsync();

                // The message names the drawing path that could not be read.
                Assert.Equal("The layers of " + Path.Combine(acad.Folder, "Missing.dwg") + " could not be read", logged.Single());
                Assert.Equal(new[] { "0" }, vm.AcadLayers);
            }
        }

        #endregion

        #region Change the settings and save them

        [Fact]
        public async Task Changed_scale_rotation_explode_prompt_layer_and_colour_are_saved_under_the_blocks_name()
        {
            var vm = ViewModel(new BlockInsertData { Name = "Door", BlockName = "Door" });
            await vm.LoadPropertyValuesAsync();
            vm.AcadSelectedScaleFactor = 2;
            vm.AcadSelectedScaleFactorY = 3;
            vm.AcadSelectedScaleFactorZ = 4;
            vm.AcadMatchXScaleFactor = true;
            vm.AcadSelectedRotation = 90;
            vm.AcadSelectedExplodeOption = vm.AcadExplodeOptions.Single(e => e.Description == CmsAcadConstants.AcadExplode);
            vm.AcadSelectedPromptForScale = vm.AcadPromptForScales.Single(p => p.Description == CmsAcadConstants.AcadYes);
            vm.AcadSelectedAuxScale = vm.AcadAuxScales.Single(a => a.Measurement == CmsAcadConstants.AcadFoot);
            vm.AcadNewLayer = "Doors";
            vm.AcadNewColor = "30";
            vm.AcadSelectedLineWeight = "0.35mm";

            var note = Save(vm);

            Assert.Equal("Content Processor updated successfully", note.Message);
            var saved = Saved("Door");
            // The chosen explode, prompt and auxiliary-scale options are stored as the numbers
            // asserted here, beside the scales and rotation.
            Assert.Equal(new object[] { 2.0, 3.0, 4.0, true, 90.0, 1, 1, 1.0 }, new object[] { saved.ScaleFactor, saved.SpecialOptions.ScaleFactorY,
                saved.SpecialOptions.ScaleFactorZ, saved.SpecialOptions.MatchXScaleFactor, saved.Rotation, saved.ExplodeOption, saved.PromptForScale, saved.AuxScale });
            // The new layer name is written both as NewLayer and as the layer's name. "0.35mm" is
            // stored as 35, and the linetype takes Continuous.
            Assert.Equal(new object[] { "Doors", "Doors", "30", "Continuous", 35 }, new object[] { saved.NewLayer, saved.LayerProps.Name,
                saved.LayerProps.ByLayerColor, saved.LayerProps.ByLayerLinetype, saved.LayerProps.ByLayerLineWeight });
            Assert.Contains("30", vm.AcadColors);
            // The entry for typing a new layer stays last in the list after saving.
            Assert.Equal(CmsAcadConstants.AcadTypeNewLayer, vm.AcadLayers.Last());

            // Saved again, the file is replaced; loading the block again selects what was saved.
            vm.AcadSelectedRotation = 180;
            // Cleared so that Save's Single finds only the note of this second save.
            _notes.Clear();
            Save(vm);
            Assert.Equal(180.0, Saved("Door").Rotation);
            // A view model built from the saved file alone shows that loading restores the chosen
            // values.
            var reloaded = ViewModel(Saved("Door"));
            await reloaded.LoadPropertyValuesAsync();
            Assert.Equal(new object[] { "Doors", 180.0, 2.0, CmsAcadConstants.AcadExplode, CmsAcadConstants.AcadFoot },
                new object[] { reloaded.AcadSelectedLayer, reloaded.AcadSelectedRotation, reloaded.AcadSelectedScaleFactor,
                    reloaded.AcadSelectedExplodeOption.Description, reloaded.AcadSelectedAuxScale.Measurement });
        }

        [Fact]
        public async Task Settings_without_a_name_are_not_saved_and_no_success_is_shown()
        {
            var vm = ViewModel(new BlockInsertData());
            await vm.LoadPropertyValuesAsync();

            vm.SaveSettingsCommand.Execute(null);

            // With no name nothing is written, so the folder is never created and no note is sent.
            Assert.False(Directory.Exists(_folder));
            Assert.Empty(_notes);
        }

        [Fact]
        public void A_block_name_that_a_file_name_cannot_hold_is_saved_under_a_safe_name()
        {
            // A "/" in the block name becomes "_" in the file name, while the JSON keeps the name
            // as it was.
            Assert.True(CmsAcadHelpers.SaveAcadSettingsAsync(new BlockInsertData { BlockName = "Door/Left 1" }).GetAwaiter().GetResult());
            Assert.Equal("Door/Left 1", Saved("Door_Left 1").BlockName);
        }

        [Theory]
        [InlineData("0.25mm", 25)]
        [InlineData(".25", 25)]
        [InlineData("0.05mm", 5)]
        [InlineData("211", 211)]
        [InlineData("-1", -1)]
        [InlineData("ByLayer", 0)]
        [InlineData(null, 0)]
        public void A_lineweight_label_is_saved_as_hundredths_of_a_millimetre(string label, int saved)
        {
            // "0.25mm" and ".25" both give 25 and "211" stays 211; "ByLayer" and null give 0.
            Assert.Equal(saved, label.ToSafeInt());
        }

        #endregion

        /// <summary>
        /// A drawing with the layer Walls (orange, DASHED, 0.50 mm) besides layer 0, made with the stand-in's Database
        /// API.
        /// </summary>
        private static string MakeDrawing(string folder)
        {
            string path = Path.Combine(folder, "Door.dwg");
            using (var db = new Database(true, true))
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var linetypes = (LinetypeTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForWrite);
                    var dashed = new LinetypeTableRecord { Name = "DASHED" };
                    linetypes.Add(dashed);
                    tr.AddNewlyCreatedDBObject(dashed, true);
                    var layers = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                    // The orange RGB colour, the DASHED linetype and lineweight 050 are the values
                    // the loading test expects back.
                    var walls = new LayerTableRecord { Name = "Walls", Color = AcColor.FromRgb(255, 128, 0), LinetypeObjectId = dashed.ObjectId, LineWeight = LineWeight.LineWeight050 };
                    layers.Add(walls);
                    tr.AddNewlyCreatedDBObject(walls, true);
                    tr.Commit();
                }
                db.SaveAs(path, DwgVersion.Current);
            }
            return path;
        }

        private static AcadDesignApplication Proxy(AcadProcess acad)
        {
            // The proxy is built the same way as in the element tests, using the port derived from
            // the host's process id.
            int port = TELBEZO.Hive.Cms.UI.Shared.HiveCmsServiceHelper.ProcessToPortConverter(acad.ProcessId);
            return new AcadDesignApplication(DesignApplicationType.AutoCAD, 2020, acad.ProcessId, "http://localhost:" + port + "/", Fake<ILogger>.Create(c => null));
        }
    }
}
