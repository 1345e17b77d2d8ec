using System.IO;
using Autodesk.Revit.UI;
using Xunit;

namespace Program.Tests.Revit
{
    [Collection("Process environment")]
    public class PalStartupTests
    {
        /// <summary>
        /// The loader's folders hang off the parent of the CommonDocuments folder, which Mono leaves empty: here
        /// OnStartup stops at that step, logs and swallows the error, and Revit still sees Succeeded.
        /// </summary>
        [Fact]
        public void Startup_errors_are_swallowed_and_shutdown_forwards_only_to_loaded_apps()
        {
            string folder = AddInFolders.NewFolder();
            string manifest = AddInFolders.CopyPart("005_TELBEZOHIVEPALStartup", "TELBEZO.HIVE.PAL.Startup", folder);
            string marker = Path.Combine(folder, "loader.txt");
            AddInFolders.Compile(Path.Combine(folder, "LoadUIByRevitVersion", "2026", "TELBEZO.HIVE.PAL.Loader.dll"), "TELBEZO.HIVE.PAL.Loader.App", marker);
            var host = new RevitHost.Host("2026");

            var loaded = Assert.Single(host.Load(manifest));
            Assert.Equal(Result.Succeeded, loaded.Result);
            Assert.False(File.Exists(marker));

            host.Shutdown();
            Assert.False(File.Exists(marker));
        }
    }
}
