/*
 * Checks that loading the suite external application's manifest in a Revit 2026 host succeeds,
 * preloads dependency assemblies from the UnloadDependentAssemblies tree, and runs the suite
 * member's startup and shutdown. Each test builds that tree under a fresh folder. It points
 * XDG_CONFIG_HOME at the tree so the code under test looks there, and restores the old value in a
 * finally block. The tests then check which compiled dependencies ended up loaded in the process.
 * Startup and shutdown are read back from a marker file that the compiled suite member appends to.
 */
using System;
using System.IO;
using Autodesk.Revit.UI;
using Xunit;

namespace Program.Tests.Revit
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so only one of them changes the
    /// process-wide XDG_CONFIG_HOME at a time.
    /// </summary>
    [Collection("Process environment")]
    public class SuiteLoaderTests
    {
        [Fact]
        public void The_suite_app_preloads_the_dependency_dlls_then_starts_and_shuts_down_the_suite()
        {
            string folder = AddInFolders.NewFolder();
            string appData = Path.Combine(folder, "appdata");
            string dependencies = Path.Combine(appData, "UnloadDependentAssemblies");
            AddInFolders.Compile(Path.Combine(dependencies, "Shared", "SuiteDependencyShared.dll"));
            AddInFolders.Compile(Path.Combine(dependencies, "Revit2026", "SuiteDependency2026.dll"));
            AddInFolders.Compile(Path.Combine(dependencies, "1.0.0.4", "SuiteDependencyOldVersion.dll"));
            AddInFolders.Compile(Path.Combine(dependencies, "Shared", "SuiteDependencyBanker.dll"));

            string suite = Path.Combine(folder, "suite");
            string manifest = AddInFolders.CopyPart("004_TELBEZORETSuiteExternalApp", "TELBEZO.RET.SuiteExternalApp", suite);
            string marker = Path.Combine(folder, "suite-app.txt");
            // The compiled member writes a line to the marker file when it starts and another when
            // it shuts down, so its file contents show call order.
            AddInFolders.Compile(Path.Combine(suite, "SuiteMember.dll"), "Suite.Member.App", marker);
            // A file with a .dll name that is not an assembly; the load below is still expected to
            // succeed with it present.
            File.WriteAllText(Path.Combine(suite, "readme.dll"), "not an assembly");

            string oldAppData = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            try
            {
                var host = new RevitHost.Host("2026");

                var loaded = Assert.Single(host.Load(manifest));
                Assert.Equal("TELBEZO.RET.SuiteExternalApp.App", loaded.Application.GetType().FullName);
                Assert.Equal(Result.Succeeded, loaded.Result);
                Assert.True(AddInFolders.IsLoaded("SuiteDependencyShared"));
                Assert.True(AddInFolders.IsLoaded("SuiteDependency2026"));
                Assert.False(AddInFolders.IsLoaded("SuiteDependencyOldVersion"));
                Assert.False(AddInFolders.IsLoaded("SuiteDependencyBanker"));
                // The member's startup line carries the host's version string, "2026".
                Assert.Equal("startup 2026\n", File.ReadAllText(marker));

                host.Shutdown();
                Assert.Equal("startup 2026\nshutdown\n", File.ReadAllText(marker));
            }
            finally
            {
                // If the variable was unset before, oldAppData is null and setting null removes it
                // again.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldAppData);
            }
        }

        [Fact]
        public void The_dependency_dlls_of_another_Revit_version_are_not_preloaded()
        {
            string folder = AddInFolders.NewFolder();
            string appData = Path.Combine(folder, "appdata");
            // Only a Revit2025 folder exists here, so a 2026 host must load the suite without
            // loading anything from it.
            AddInFolders.Compile(Path.Combine(appData, "UnloadDependentAssemblies", "Revit2025", "SuiteDependency2025.dll"));
            string manifest = AddInFolders.CopyPart("004_TELBEZORETSuiteExternalApp", "TELBEZO.RET.SuiteExternalApp", Path.Combine(folder, "suite"));

            string oldAppData = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            try
            {
                var host = new RevitHost.Host("2026");
                Assert.Equal(Result.Succeeded, Assert.Single(host.Load(manifest)).Result);
                Assert.False(AddInFolders.IsLoaded("SuiteDependency2025"));
                host.Shutdown();
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldAppData);
            }
        }
    }
}
