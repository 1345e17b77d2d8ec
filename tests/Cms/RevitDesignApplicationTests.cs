using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// HIVE CMS's Revit proxy (RevitDesignApplication) against the real HIVE CMS Revit add-in (014), run in the Revit
    /// stand-in host as a process of its own (this process has 008 loaded, which the add-in's Web API would scan).
    /// </summary>
    // The tests that run a CAD stand-in host as a process of their own run one at a time: together they time out.
    [Collection("CAD hosts")]
    public class RevitDesignApplicationTests
    {
        [Fact]
        public async Task The_proxy_checks_Revit_reads_its_active_document_and_loads_a_family_into_it()
        {
            string folder = NewFolder(), desk = Path.Combine(folder, "Desk.rfa"), office = Path.Combine(folder, "Office.rvt");
            File.WriteAllText(desk, "<RevitDocument family=\"true\">" +
                "<Element id=\"1\" class=\"Family\" name=\"Desk\" category=\"OST_StructuralColumns\"><Parameter name=\"Work Plane-Based\" storage=\"Integer\">1</Parameter></Element>" +
                "<Element id=\"2\" class=\"FamilySymbol\" name=\"1200 x 600\" category=\"OST_StructuralColumns\"><Ref name=\"Family\" id=\"1\" /><Parameter name=\"Width\" storage=\"Double\">3.937</Parameter></Element>" +
                "</RevitDocument>");
            File.WriteAllText(office, "<RevitDocument>" +
                "<Element id=\"5\" class=\"ViewDrafting\" name=\"Detail A\" category=\"OST_Views\"><Parameter name=\"Scale\" storage=\"Integer\">10</Parameter></Element>" +
                "</RevitDocument>");

            await AgainstRevitAsync(folder, new[] { "open " + desk, "save", "close", "open " + office, "save" }, async proxy =>
            {
                // The active document (api/revit/documents/active), once the host has opened the project.
                Assert.Equal(office, (await ActiveAsync(proxy, office)).FilePath);
                Assert.False(await proxy.CheckIfFamilyIsLoadedAsync("Desk"));

                // A family loaded through api/revit/families/load is in the document the proxy reads afterwards.
                var after = await proxy.LoadFamilyAsync(new LoadRevitFamilyRequest("Desk", desk, false, false));
                Assert.Equal(office, after.FilePath);
                Assert.True(await proxy.CheckIfFamilyIsLoadedAsync("Desk"));
            });
        }

        [Fact]
        public async Task The_proxy_opens_projects_lists_their_elements_and_copies_a_sheet_from_one_into_another()
        {
            string folder = NewFolder(), source = Path.Combine(folder, "Source.rvt"), target = Path.Combine(folder, "Target.rvt");
            File.WriteAllText(source, "<RevitDocument>" +
                "<Element id=\"5\" class=\"ViewDrafting\" name=\"Detail A\" category=\"OST_Views\"><Parameter name=\"Scale\" storage=\"Integer\">10</Parameter></Element>" +
                "<Element id=\"6\" class=\"DetailLine\" name=\"Detail Line\" category=\"OST_Lines\" view=\"5\"><Parameter name=\"Start\" storage=\"String\">0,0,0</Parameter><Parameter name=\"End\" storage=\"String\">2,0,0</Parameter></Element>" +
                "<Element id=\"7\" class=\"ViewSheet\" name=\"Plans\"><Parameter name=\"SheetNumber\" storage=\"String\">A101</Parameter></Element>" +
                "<Element id=\"9\" class=\"ElementType\" name=\"Title w Line\" category=\"OST_Viewports\"><Parameter name=\"VIEWPORT_ATTR_LABEL_TAG\" storage=\"ElementId\">-1</Parameter></Element>" +
                "<Element id=\"8\" class=\"Viewport\" name=\"Viewport\" category=\"OST_Viewports\" view=\"7\" type=\"9\"><Ref name=\"ViewId\" id=\"5\" /><Parameter name=\"BoxCenter\" storage=\"String\">1,1,0</Parameter></Element>" +
                "<Element id=\"11\" class=\"TextNoteType\" name=\"3mm Arial\"><Parameter name=\"TEXT_SIZE\" storage=\"Double\">0.00984</Parameter></Element>" +
                "</RevitDocument>");
            File.WriteAllText(target, "<RevitDocument><Element id=\"3\" class=\"ElementType\" name=\"Title w Line\" category=\"OST_Viewports\"><Parameter name=\"VIEWPORT_ATTR_LABEL_TAG\" storage=\"ElementId\">-1</Parameter></Element></RevitDocument>");

            await AgainstRevitAsync(folder, new[] { "open " + source, "save", "close", "open " + target, "save" }, async proxy =>
            {
                await ActiveAsync(proxy, target);

                // api/revit/projects/open raises an external event: the host opens the project when next idle (as is: neither
                // detached nor a new local copy; with none of those three flags set nothing is opened).
                await proxy.OpenProjectAsync(new OpenRevitProjectFileRequest { ModelFilePath = source, OpenFileAsIs = true });
                Assert.Equal(source, (await ActiveAsync(proxy, source)).FilePath);
                var shared = (await proxy.GetProjectElementsAsync()).ToList();
                Assert.Equal(new[] { "Detail A", "A101 - Plans", "TextNoteType - 3mm Arial" }, shared.Select(e => e.Name));

                // api/revit/documents/open back to the target, which has none of them; then the sheet is copied into it.
                await proxy.OpenFileAsync(target);
                Assert.Equal(target, (await ActiveAsync(proxy, target)).FilePath);
                Assert.DoesNotContain("A101 - Plans", (await proxy.GetProjectElementsAsync()).Select(e => e.Name));
                var plans = shared.Single(e => e.Name == "A101 - Plans");
                var loaded = await proxy.LoadProjectElementAsync(new LoadRevitProjectElementRequest(plans.ElementId, "Plans", source, false, false));
                Assert.Equal(source, loaded.LoadedElement.FilePath);
                Assert.Null(loaded.DynamoGraphName);
                Assert.Equal(new[] { "Detail A", "A101 - Plans" }, (await proxy.GetProjectElementsAsync()).Select(e => e.Name));
            });
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "cmsrevitproxy-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Starts the add-in in the Revit stand-in host (mono RevitHost.exe &lt;014 .addin&gt;), types the commands into it,
        /// waits for the proxy's alive check, drives the proxy, then quits the host and deletes the folder.
        /// </summary>
        private static async Task AgainstRevitAsync(string folder, string[] commands, Func<RevitProxy, Task> drive)
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Program.sln"))) { root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar)); }
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(root, "stubs", "Revit", "RevitHost", "bin", "Debug", "net48", "RevitHost.exe") + "\" \"" +
                Path.Combine(root, "014_TELBEZOHiveCmsRevit", "bin", "Debug", "net48", "TELBEZO.Hive.Cms.Revit.addin") + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var revit = Process.Start(start))
            {
                revit.OutputDataReceived += (s, e) => { };
                revit.ErrorDataReceived += (s, e) => { };
                revit.BeginOutputReadLine();
                revit.BeginErrorReadLine();
                try
                {
                    foreach (var command in commands) { revit.StandardInput.WriteLine(command); }
                    revit.StandardInput.Flush();

                    int port = TELBEZO.Hive.Cms.UI.Shared.HiveCmsServiceHelper.ProcessToPortConverter(revit.Id);
                    using (var proxy = new RevitProxy(revit.Id, "http://localhost:" + port + "/"))
                    {
                        // The alive check (api/design-application/available) answers once the add-in's API is up.
                        bool alive = false;
                        for (var until = DateTime.UtcNow.AddSeconds(60); !alive && DateTime.UtcNow < until;)
                        {
                            try { alive = await proxy.IsAliveAsync(); } catch (Exception) { await Task.Delay(200); }
                        }
                        Assert.True(alive);
                        await drive(proxy);
                    }

                    revit.StandardInput.WriteLine("quit");
                    revit.StandardInput.Flush();
                    Assert.True(revit.WaitForExit(30000));
                }
                finally
                {
                    if (!revit.HasExited) { revit.Kill(); }
                    try { Directory.Delete(folder, true); } catch (IOException) { }
                }
            }
        }

        /// <summary>
        /// The active document (api/revit/documents/active) once it is the file at path, or as it is after 30 seconds.
        /// </summary>
        private static async Task<ActiveRevitDocumentData> ActiveAsync(RevitProxy proxy, string path)
        {
            ActiveRevitDocumentData active = null;
            for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until && active?.FilePath != path; await Task.Delay(200))
            {
                active = await proxy.GetActiveDocumentAsync();
            }
            return active;
        }

        private sealed class RevitProxy : RevitDesignApplication
        {
            public RevitProxy(int processId, string apiBaseUri)
                : base(2026, processId, apiBaseUri, Fake<ILogger>.Create(call => null))
            {
            }

            public Task<bool> IsAliveAsync() => VerifyAvailabilityAsync();
        }
    }
}
