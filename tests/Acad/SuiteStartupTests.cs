/*
 * Runs the suite startup add-in inside the AutoCAD test host with XDG_CONFIG_HOME pointed at a
 * per-test folder, so every folder the add-in reads under its TELBEZO config folder is built by
 * the test itself. The constructor redirects the environment and creates the host. Each test lays
 * out its files and then calls LoadAddIn. Dispose shuts the host down and restores XDG_CONFIG_HOME
 * and PATH. External programs started by the commands are compiled or scripted here to write a
 * marker file, which WaitFor polls for.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.CSharp;
using Program.Tests.Revit;
using Xunit;

namespace Program.Tests.Acad
{
    /// <summary>
    /// The AutoCAD suite startup add-in (012) in the AutoCAD stand-in host, with the user's application-data folder of
    /// the test's own: the add-in is copied into a folder of its own, where it writes its log.
    /// </summary>
    [Collection("Process environment")]
    public class SuiteStartupTests : IDisposable
    {
        /// <summary>
        /// Static, so all instances share one copy of the add-in DLL and the log.log it writes
        /// beside it; the pack test deletes that log before loading so it reads only its own
        /// entries.
        /// </summary>
        private static readonly string AddInFolder = AddInFolders.NewFolder();
        /// <summary>
        /// Saved before the constructor changes it and written back in Dispose, because environment
        /// variables are process-wide; the Collection attribute keeps other classes of that
        /// collection from running at the same time.
        /// </summary>
        private readonly string _oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string _oldPath = Environment.GetEnvironmentVariable("PATH");
        private readonly string _folder = AddInFolders.NewFolder();
        private readonly StringWriter _log = new StringWriter();
        private readonly AcadHost.Host _host;

        public SuiteStartupTests()
        {
            // Set before the host is created and before LoadAddIn, so the add-in finds its data
            // folders under this test's own folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_folder, "config"));
            _host = new AcadHost.Host { Log = _log };
        }

        /// <summary>
        /// The place the tests put PackDLLs and the started program: the XDG_CONFIG_HOME folder
        /// plus TELBEZO.
        /// </summary>
        private string TelbezoFolder => Path.Combine(_folder, "config", "TELBEZO");

        private void LoadAddIn()
        {
            string dll = Path.Combine(AddInFolder, "TELBEZO.ACAD.SuiteStartup.dll");
            // Copied only when missing, because the static folder outlives each test; loading the
            // copy makes the add-in write its log into AddInFolder rather than beside the build
            // output.
            if (!File.Exists(dll)) { File.Copy(Path.Combine(AddInFolders.PartOutput("012_TELBEZOACADSuiteStartup"), "TELBEZO.ACAD.SuiteStartup.dll"), dll); }
            _host.Load(dll);
        }

        /// <summary>
        /// A program that writes the arguments it was started with to a file beside it.
        /// </summary>
        private static void CompileProgram(string exePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(exePath));
            var parameters = new CompilerParameters(new string[0], exePath) { GenerateExecutable = true };
            // The generated Main joins its arguments with spaces into exePath + ".started";
            // started with no arguments it writes an empty file, which the HiveCms test expects.
            string source = "class P { static void Main(string[] a) { System.IO.File.WriteAllText(@\"" + exePath + ".started\", string.Join(\" \", a)); } }";
            var results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            // Compiler errors become the assertion message, one per line, so a failed build shows
            // why.
            Assert.False(results.Errors.HasErrors, string.Join(Environment.NewLine, results.Errors.Cast<CompilerError>()));
        }

        /// <summary>
        /// An AutoCAD add-in whose Initialize and command "PackCommand" write to a file beside it.
        /// </summary>
        private static void CompilePack(string dllPath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(dllPath));
            // The only reference is the assembly holding IExtensionApplication, which the
            // generated class implements.
            var parameters = new CompilerParameters(new[] { typeof(Autodesk.AutoCAD.Runtime.IExtensionApplication).Assembly.Location }, dllPath);
            string write = "System.IO.File.AppendAllText(@\"" + dllPath + ".log\", ";
            // Initialize appends "Initialize " and the PackCommand handler appends "PackCommand"
            // to dllPath + ".log", so the text "Initialize PackCommand" shows one initialization
            // followed by one command run.
            string source = "public class Pack : Autodesk.AutoCAD.Runtime.IExtensionApplication { public void Initialize() { " + write + "\"Initialize \"); }" +
                " public void Terminate() { } [Autodesk.AutoCAD.Runtime.CommandMethod(\"PackCommand\")] public void Run() { " + write + "\"PackCommand\"); } }";
            var results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            Assert.False(results.Errors.HasErrors, string.Join(Environment.NewLine, results.Errors.Cast<CompilerError>()));
        }

        private static string WaitFor(string path)
        {
            // Polls every 100 ms up to 100 times, about ten seconds, because the started process
            // writes its marker on its own time; if it never appears, ReadAllText throws and the
            // test fails.
            for (int i = 0; i < 100 && !File.Exists(path); i++) { Thread.Sleep(100); }
            return File.ReadAllText(path);
        }

        [Fact]
        public void The_suite_DLLs_load_at_start_and_the_ones_that_fail_are_logged()
        {
            // PackDLLs is the root scanned at load: one pack goes in a Tools subfolder, one in
            // YEAR_2021 and an invalid file directly in the root.
            string packs = Path.Combine(TelbezoFolder, "PackDLLs");
            // GUID-based names make each compiled assembly unique, so IsLoaded cannot match an
            // assembly loaded earlier in the same process.
            string pack = "Pack" + Guid.NewGuid().ToString("N"), year = "Year" + Guid.NewGuid().ToString("N");
            CompilePack(Path.Combine(packs, "Tools", pack + ".dll"));
            AddInFolders.Compile(Path.Combine(packs, "YEAR_2021", year + ".dll"));
            Directory.CreateDirectory(packs);
            // Text with a .dll name cannot load as an assembly, which gives the failure that must
            // reach log.log.
            File.WriteAllText(Path.Combine(packs, "Broken.dll"), "not an assembly");
            string log = Path.Combine(AddInFolder, "log.log");
            File.Delete(log);

            LoadAddIn();

            Assert.True(AddInFolders.IsLoaded(pack));
            // Running the command shows that the pack's CommandMethod was registered, not only
            // that its assembly was loaded.
            _host.Execute("PackCommand");
            Assert.Equal("Initialize PackCommand", File.ReadAllText(Path.Combine(packs, "Tools", pack + ".dll.log")));
            Assert.True(AddInFolders.IsLoaded(year));
            Assert.Contains("Couldn't load DLLs root folder", File.ReadAllText(log));
            // Backslashes become slashes before the search, so the path matches whichever
            // separator the add-in wrote.
            Assert.Contains(Path.Combine(packs, "Broken.dll"), File.ReadAllText(log).Replace('\\', '/'));
        }

        [Fact]
        public void The_HiveCms_command_starts_the_HIVE_CMS_program()
        {
            string program = Path.Combine(TelbezoFolder, "HIVE CMS", "TELBEZO.CMS.exe");
            CompileProgram(program);
            LoadAddIn();
            _host.Execute("HiveCms");
            // The command passes no arguments, so the marker is empty; waiting for it also shows
            // the program really started.
            Assert.Equal("", WaitFor(program + ".started"));
        }

        [Fact]
        public void The_HiveCmsSupport_command_opens_the_support_form_for_the_add_in()
        {
            string opener = Path.Combine(_folder, "bin", "xdg-open");
            Directory.CreateDirectory(Path.GetDirectoryName(opener));
            // A shell script named xdg-open, placed first on PATH, catches what the command opens
            // by echoing its arguments into a marker file.
            File.WriteAllText(opener, "#!/bin/sh\necho \"$@\" > \"" + opener + ".started\"\n");
            // The script must be executable to run; WaitForExit ensures the bit is set before the
            // command runs.
            System.Diagnostics.Process.Start("chmod", "+x \"" + opener + "\"").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", Path.GetDirectoryName(opener) + ":" + _oldPath);
            LoadAddIn();
            _host.Execute("HiveCmsSupport");
            Assert.Equal("https://supportcenter.example/submitfeedback.aspx?Subject=Hivelab%20HiveCms%202021&ProductVersion=0.0.0.0", WaitFor(opener + ".started").Trim());
        }

        public void Dispose()
        {
            // The host is shut down first, while XDG_CONFIG_HOME still points at this test's
            // folder.
            _host.Shutdown();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfig);
            Environment.SetEnvironmentVariable("PATH", _oldPath);
        }
    }
}
