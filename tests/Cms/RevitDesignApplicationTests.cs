using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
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
    public class RevitDesignApplicationTests
    {
        [Fact]
        public async Task The_proxy_checks_Revit_reads_its_active_document_and_loads_a_family_into_it()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Program.sln"))) { root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar)); }
            string folder = Path.Combine(Path.GetTempPath(), "cmsrevitproxy-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string desk = Path.Combine(folder, "Desk.rfa"), office = Path.Combine(folder, "Office.rvt");
            File.WriteAllText(desk, "<RevitDocument family=\"true\">" +
                "<Element id=\"1\" class=\"Family\" name=\"Desk\" category=\"OST_StructuralColumns\"><Parameter name=\"Work Plane-Based\" storage=\"Integer\">1</Parameter></Element>" +
                "<Element id=\"2\" class=\"FamilySymbol\" name=\"1200 x 600\" category=\"OST_StructuralColumns\"><Ref name=\"Family\" id=\"1\" /><Parameter name=\"Width\" storage=\"Double\">3.937</Parameter></Element>" +
                "</RevitDocument>");
            File.WriteAllText(office, "<RevitDocument>" +
                "<Element id=\"5\" class=\"ViewDrafting\" name=\"Detail A\" category=\"OST_Views\"><Parameter name=\"Scale\" storage=\"Integer\">10</Parameter></Element>" +
                "</RevitDocument>");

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
                    foreach (var command in new[] { "open " + desk, "save", "close", "open " + office, "save" }) { revit.StandardInput.WriteLine(command); }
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

                        // The active document (api/revit/documents/active), once the host has opened the project.
                        ActiveRevitDocumentData active = null;
                        for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until && active?.FilePath != office; await Task.Delay(200))
                        {
                            active = await proxy.GetActiveDocumentAsync();
                        }
                        Assert.Equal(office, active.FilePath);
                        Assert.False(await proxy.CheckIfFamilyIsLoadedAsync("Desk"));

                        // A family loaded through api/revit/families/load is in the document the proxy reads afterwards.
                        var after = await proxy.LoadFamilyAsync(new LoadRevitFamilyRequest("Desk", desk, false, false));
                        Assert.Equal(office, after.FilePath);
                        Assert.True(await proxy.CheckIfFamilyIsLoadedAsync("Desk"));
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

        private sealed class RevitProxy : RevitDesignApplication
        {
            public RevitProxy(int processId, string apiBaseUri)
                : base(2026, processId, apiBaseUri, Fake<ILogger>.Create(call => null))
            {
            }

            public Task<bool> IsAliveAsync() => VerifyAvailabilityAsync();
        }

        /// <summary>
        /// An implementation of interface T whose calls all go to one handler.
        /// </summary>
        private sealed class Fake<T> : RealProxy where T : class
        {
            private readonly Func<IMethodCallMessage, object> _handler;

            private Fake(Func<IMethodCallMessage, object> handler) : base(typeof(T))
            {
                _handler = handler;
            }

            public static T Create(Func<IMethodCallMessage, object> handler)
            {
                return (T)new Fake<T>(handler).GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                var result = _handler(call);
                var returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                if (result == null && returnType.IsValueType && returnType != typeof(void))
                    result = Activator.CreateInstance(returnType);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
