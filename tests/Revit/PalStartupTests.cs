using System;
using System.IO;
using System.Reflection;
using System.Text;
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

        /// <summary>
        /// The user startup folder's step of OnStartup, which the step above keeps OnStartup from reaching under Mono:
        /// the folder's own DLLs are loaded, those of its Revit&lt;version&gt; subfolders are not.
        /// </summary>
        [Fact]
        public void The_user_startup_folder_loads_its_own_dlls_but_not_those_of_its_subfolders()
        {
            string startup = AddInFolders.NewFolder();
            AddInFolders.Compile(Path.Combine(startup, "PalStartupUserDll.dll"));
            AddInFolders.Compile(Path.Combine(startup, "Revit2024", "PalStartupUserDll2024.dll"));
            string part = Path.Combine(AddInFolders.PartOutput("005_TELBEZOHIVEPALStartup"), "TELBEZO.HIVE.PAL.Startup.dll");
            object app = Activator.CreateInstanceFrom(part, "TELBEZO.HIVE.PAL.Startup.App").Unwrap();
            var errors = new StringBuilder();

            app.GetType().GetMethod("CopyFiles", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(app, new object[] { startup, errors, true });

            Assert.Equal("", errors.ToString());
            Assert.True(AddInFolders.IsLoaded("PalStartupUserDll"));
            Assert.False(AddInFolders.IsLoaded("PalStartupUserDll2024"));
        }
    }
}
