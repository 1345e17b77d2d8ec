/*
 * Checks the add-in's host routes and commands against an AcadProcess. Each test starts its own
 * host, drives it with typed commands and HTTP routes, and waits on the host's output wherever a
 * command acts asynchronously. The tests cover whether a drawing is open, the host version, the
 * main window's state, and loading files, LISP and a compiled add-in through the command line.
 * They also cover trusted locations, templates and sheet set descriptions.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using Microsoft.CSharp;
using Xunit;

namespace Program.Tests.CmsAcad
{
    /// <summary>
    /// The jobs of the HIVE CMS AutoCAD add-in: its commands, and its routes over the add-in's local API.
    /// </summary>
    public class CmsAcadTests
    {
        [Fact]
        public void The_host_is_described_and_drawings_are_made_and_closed()
        {
            using (var acad = new AcadProcess())
            {
                var info = acad.Get("api/design-application");
                Assert.Equal(100, (int)info["Type"]);
                // A fresh host has no drawing, so available is false until new makes one.
                Assert.False((bool)acad.Get("api/design-application/available"));
                Assert.True((bool)acad.Get("api/design-application/new"));
                Assert.True((bool)acad.Get("api/design-application/available"));
                string drawing = Path.Combine(acad.Folder, "Plan.dwg");
                acad.Type("saveas " + drawing);
                acad.WaitForOutput("saved " + drawing);
                Assert.Equal(2018, (int)acad.Get("api/design-application/ver"));
                acad.Type("HiveVer");
                // The version command prints the add-in's assembly name followed by a space.
                acad.WaitForOutput("TELBEZO.Hive.Cms.Acad ");
                // Closing the only drawing leaves none, so available turns false again.
                Assert.True((bool)acad.Get("api/design-application/close"));
                Assert.False((bool)acad.Get("api/design-application/available"));
            }
        }

        [Fact]
        public void The_main_window_is_minimized_and_its_state_set_and_read()
        {
            using (var acad = new AcadProcess())
            {
                // The state parameter is 0 in every read, yet the answers change, so the read
                // reports the window's current state rather than the parameter.
                Assert.Equal(0, (int)acad.Get("api/acad/documents/getwindowstate?state=0"));
                acad.Get("api/acad/documents/minimizewindow");
                Assert.Equal(1, (int)acad.Get("api/acad/documents/getwindowstate?state=0"));
                // setwindowstate answers true, and the next read returns the state that was set.
                Assert.True((bool)acad.Get("api/acad/documents/setwindowstate?state=2"));
                Assert.Equal(2, (int)acad.Get("api/acad/documents/getwindowstate?state=0"));
            }
        }

        /// <summary>
        /// The core files (a drawing, a .NET add-in) and the LISP routine reach the command line; trusted paths, a drawing template and a sheet
        /// set's description go through AutoCAD's settings and files.
        /// </summary>
        [Fact]
        public void Core_files_LISP_trusted_paths_templates_and_sheet_sets()
        {
            using (var acad = new AcadProcess())
            {
                string template = Path.Combine(acad.Folder, "Base.dwt"), drawing = Path.Combine(acad.Folder, "Core.dwg");
                acad.Type("new");
                acad.Type("saveas " + drawing);
                // Both saves are typed before any wait; waiting for the later save's output is
                // enough, since the host runs typed commands in order.
                acad.Type("saveas " + template);
                acad.WaitForOutput("saved " + template);
                // core/load sends the command string with the file path, here opening the drawing
                // just saved.
                acad.Post("api/acad/core/load", new { FilePath = drawing, CommandString = "_open" });
                acad.WaitForOutput("opened " + drawing);
                string addIn = Path.Combine(acad.Folder, "Tool.dll");
                // A minimal IExtensionApplication compiled against the AutoCAD runtime assembly,
                // so that NETLOAD has a class to initialise.
                var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters(new[] { typeof(Autodesk.AutoCAD.Runtime.IExtensionApplication).Assembly.Location }, addIn),
                    "public class Tool : Autodesk.AutoCAD.Runtime.IExtensionApplication { public void Initialize() { } public void Terminate() { } }");
                Assert.False(compiled.Errors.HasErrors);
                acad.Post("api/acad/core/load", new { FilePath = addIn, CommandString = "_NETLOAD" });
                acad.WaitForOutput("Initialize Tool: done");
                File.WriteAllText(Path.Combine(acad.Folder, "tools.lsp"), "(defun c:tools () (princ))");
                acad.Post("api/acad/core/loadlisproutine", new { FilePath = Path.Combine(acad.Folder, "tools.lsp"), CommandString = "(load", FunctionName = "tools" });
                // After loading the routine, the host receives the function name as a command,
                // which it reports as unknown.
                acad.WaitForOutput("Unknown command \"TOOLS\".");
                // secureload answers the raw text 1 rather than JSON, hence Send and Body.
                Assert.Equal("1", acad.Send(HttpMethod.Post, "api/acad/core/secureload", "").Body);
                acad.Post("api/acad/core/addtrustedlocations", acad.Folder);
                // The answer is exactly the one folder just added.
                Assert.Equal(acad.Folder, (string)acad.Post("api/acad/core/gettrustedlocations", ""));
                Assert.Equal(drawing, (string)acad.Get("api/acad/documents/active")["FilePath"]);
                acad.Post("api/acad/core/drawingtemplate/load", new { FilePath = template });
                // Loading a template makes a new, unsaved drawing active, so its FilePath is null.
                Assert.Null((string)acad.Get("api/acad/documents/active")["FilePath"]);
                File.WriteAllText(Path.Combine(acad.Folder, "Tower.dst"), "<SheetSet Desc=\"Tower sheets\"/>");
                // The description is read from the Desc attribute of the sheet set file.
                Assert.Equal("Tower sheets", (string)acad.Post("api/acad/core/sheetsetprop", Path.Combine(acad.Folder, "Tower.dst"))["Value"]);
            }
        }
    }
}
