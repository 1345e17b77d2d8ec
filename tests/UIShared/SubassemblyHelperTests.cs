/*
 * Tests reading subassembly .pkt packages with SubassemblyHelper. MakePkt writes the given files
 * into a fresh folder and zips it with ZipPKT. IsValidSubassembly then has to unpack the package,
 * enforce its rules and fill a SubassemblyInsertData. A separate test stages loose subassembly
 * files through ExtractDataFromNode and round-trips the staged folder through ZipPKT and UnzipPKT.
 * Every file goes under a per-instance temporary folder that Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using TELBEZO.Hive.Cms.UI.Shared.Acad;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Util.LoggingTools;
using Xunit;

namespace Program.Tests.UIShared
{
    public class SubassemblyHelperTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "pkt-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The "assy.xml" tag makes the companion file ending in _assy.xml required, as the
        /// missing-file case below shows; the preset with an empty tag adds no such requirement.
        /// </summary>
        private const string Presets = "<Presets><Preset tagid=\"assy.xml\" /><Preset tagid=\"\" /></Presets>";

        /// <summary>
        /// Width and Side have values and are read as parameters; Unset has no value and does not
        /// appear among the read parameters.
        /// </summary>
        private static string Subassembly(string formatVersion = "2.1", string source = "20180390.2021.EBST.EMAG", string previewRef = "Lane.png") =>
            "<Subassembly><Source><PKT2_source>" + source + "</PKT2_source></Source><Sysdef_XML><Lane>" +
            "<Assembly ref=\"X.Assembly.Lane.xml\" />" +
            "<General><AssemblyName>Lane</AssemblyName><Preview_Image><Small ref=\"" + previewRef + "\" /></Preview_Image></General>" +
            "<Sysdef><PKT2_subasmInfo><Version_Number>" + formatVersion + "</Version_Number><Subasm_Parameters>" +
            "<Width DataType=\"Double\" Display_Name=\"Lane width\" Description=\"Width of the lane\">3.5</Width>" +
            "<Side DataType=\"Enum\" Display_Name=\"Side\">R<Choices><Left>L</Left><Right>R</Right></Choices></Side>" +
            "<Unset DataType=\"Double\" />" +
            "</Subasm_Parameters></PKT2_subasmInfo></Sysdef></Lane></Sysdef_XML></Subassembly>";

        /// <summary>
        /// Lays out a package's files and zips them into a .pkt with SubassemblyHelper.ZipPKT.
        /// </summary>
        private string MakePkt(Dictionary<string, string> files)
        {
            // A new source folder per call keeps packages built in one test apart.
            string source = Path.Combine(_folder, "src" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(source);
            foreach (var file in files)
            {
                File.WriteAllText(Path.Combine(source, file.Key), file.Value);
            }
            string pkt = Path.Combine(_folder, "Lane" + Guid.NewGuid().ToString("N") + ".pkt");
            SubassemblyHelper.ZipPKT(source, pkt);
            return pkt;
        }

        private static Dictionary<string, string> ValidFiles() => new Dictionary<string, string>
        {
            { "presets.xml", Presets },
            { "Lane_subasm.xml", Subassembly() },
            { "Lane_subasm_assy.xml", "<Assembly />" },
            { "Lane.png", "PNG" },
        };

        [Fact]
        public void A_zipped_package_is_read_into_its_insert_data()
        {
            string pkt = MakePkt(ValidFiles());

            Assert.True(SubassemblyHelper.IsValidSubassembly(pkt, out SubassemblyInsertData data));

            Assert.Equal(pkt, data.PKTFilePath);
            Assert.Equal("Lane", data.SubassemblyName);
            // The version comes from the second dot-separated part of PKT2_source, here 2021.
            Assert.Equal("XLane", data.ItemID);
            Assert.Equal(2021, data.Version);
            Assert.Equal("PNG", System.Text.Encoding.UTF8.GetString(data.PreviewImage));
            Assert.Equal(new[] { "Width", "Side" }, data.Params.Select(p => p.Name));
            var width = data.Params[0];
            Assert.Equal(new[] { "3.5", "Double", "Lane width", "Width of the lane" }, new[] { width.ValueText, width.DataType, width.DisplayName, width.Description });
            // Side's stored value "R" is shown by the name of its matching choice, "Right".
            Assert.Equal("Right", data.Params[1].Value.DisplayValue);
            Assert.Equal(2, data.Params[1].ValueChoices.Count());
            // No extraction folder named after the package is left in the temp directory.
            Assert.False(Directory.Exists(Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(pkt))));
        }

        [Fact]
        public void Packages_that_break_a_rule_are_refused()
        {
            // A file that presets.xml requires is missing: thrown without a logger, logged with one.
            var files = ValidFiles();
            files.Remove("Lane_subasm_assy.xml");
            string pkt = MakePkt(files);
            // Without a logger the failure is thrown; with one it is logged as an Error whose
            // details are the package path, false is returned and data is null.
            Assert.Contains("_assy.xml", Assert.Throws<Exception>(() => SubassemblyHelper.IsValidSubassembly(pkt, out _)).Message);
            var logger = new EventLoggingDSFunctions();
            Assert.False(SubassemblyHelper.IsValidSubassembly(pkt, out var none, logger));
            Assert.Null(none);
            var logged = logger.EventLoggingDS.Event.Rows[0];
            Assert.Equal(new object[] { "Error", pkt }, new[] { logged["Severity"], logged["Details"] });

            // Only format version 2.1 is read.
            files = ValidFiles();
            files["Lane_subasm.xml"] = Subassembly(formatVersion: "2.0");
            string oldFormat = MakePkt(files);
            // A format version of 2.0 is refused with a generic message.
            Assert.Equal("Invalid subassembly PKT file.", Assert.Throws<Exception>(() => SubassemblyHelper.IsValidSubassembly(oldFormat, out _)).Message);

            // An unknown year gives version -1, and a preview outside the package is not read.
            files["Lane_subasm.xml"] = Subassembly(source: "20180390.2030.EBST", previewRef: "../outside.png");
            Assert.True(SubassemblyHelper.IsValidSubassembly(MakePkt(files), out var data));
            // The year 2030 is not recognised, so Version is -1 while the package is still
            // accepted.
            Assert.Equal(-1, data.Version);
            Assert.Null(data.PreviewImage);

            // A file that is not a zip.
            string notZip = Path.Combine(_folder, "broken.pkt");
            File.WriteAllText(notZip, "not a zip");
            // A file that is not a zip returns false rather than throwing, even without a logger.
            Assert.False(SubassemblyHelper.IsValidSubassembly(notZip, out _));
        }

        [Fact]
        public void Loose_subassembly_files_are_staged_into_a_package_folder_and_zipped()
        {
            string loose = Path.Combine(_folder, "loose");
            Directory.CreateDirectory(loose);
            string subasm = Path.Combine(loose, "Curb.xml");
            File.WriteAllText(subasm, "<Curb><Source><PKT2_source>1.2022.x</PKT2_source></Source></Curb>");
            File.WriteAllText(Path.Combine(loose, "Curb_assy.xml"), "<Assembly />");
            File.WriteAllText(Path.Combine(loose, "Curb_Thumbnail.png"), "PNG");
            var node = new XmlDocument();
            // The Subasm_File path attribute points the helper at the loose file; its companions
            // are found by the name prefix "Curb".
            node.LoadXml("<Data><PKT2_subasmInfo><Version_Number>2.1</Version_Number><Subasm_File path=\"" + subasm + "\" /></PKT2_subasmInfo></Data>");
            var data = new SubassemblyInsertData { SubassemblyName = "Curb" + Guid.NewGuid().ToString("N") };

            // With createPKt true the helper stages a package folder and sets TempPKTFolderPath;
            // the version 2022 comes from "1.2022.x".
            SubassemblyHelper.ExtractDataFromNode(node.DocumentElement, ref data, createPKt: true);

            Assert.Equal(2022, data.Version);
            // The staged folder holds the loose file, its two companions and a copy named
            // Curb_subasm.xml; ordinal sorting fixes the order for comparison.
            Assert.Equal(new[] { "Curb.xml", "Curb_Thumbnail.png", "Curb_assy.xml", "Curb_subasm.xml" },
                Directory.GetFiles(data.TempPKTFolderPath).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            string zip = data.TempPKTFolderPath + ".zip";
            SubassemblyHelper.ZipPKT(data.TempPKTFolderPath, zip);
            string unzipped = Path.Combine(_folder, "unzipped");
            Assert.True(SubassemblyHelper.UnzipPKT(zip, unzipped));
            Assert.Equal(4, Directory.GetFiles(unzipped).Length);
            File.Delete(zip);
            // Removed here because Dispose only deletes _folder.
            Directory.Delete(data.TempPKTFolderPath, true);

            // Without its companion files nothing is staged.
            File.Delete(Path.Combine(loose, "Curb_assy.xml"));
            // With Curb_assy.xml gone, the call clears data through its ref parameter instead of
            // staging.
            SubassemblyHelper.ExtractDataFromNode(node.DocumentElement, ref data, createPKt: true);
            Assert.Null(data);
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder)) { Directory.Delete(_folder, true); }
        }
    }
}
