using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Program.Tests.Revit;
using Xunit;

namespace Program.Tests.Pal
{
    /// <summary>
    /// The crash monitor runs as its own program. Its folders are Windows paths under %ProgramData% (…\TELBEZO and
    /// …\TELBEZO\CrashWatch), which Mono takes literally: the test makes folders of those names, links the usual paths
    /// to them, and runs the monitor without MONO_IOMAP, with a process named Revit standing in for Revit.
    /// </summary>
    [Collection("Process environment")]
    public class CrashMonitorTests
    {
        [Fact]
        public void While_Revit_runs_each_crash_file_is_logged_to_the_session_log_and_a_poster_file()
        {
            string folder = Path.Combine(Path.GetTempPath(), "crash-" + Guid.NewGuid().ToString("N"));
            string programData = Path.Combine(folder, "pd");
            string telbezo = Path.Combine(programData, "TELBEZO");
            string crashWatch = Path.Combine(telbezo, "CrashWatch");
            Directory.CreateDirectory(programData);
            Run("mkdir", programData + "\\TELBEZO", programData + "\\TELBEZO\\CrashWatch");
            Run("ln", "-s", programData + "\\TELBEZO", telbezo);
            Run("ln", "-s", programData + "\\TELBEZO\\CrashWatch", crashWatch);
            // A session log over 64000 bytes keeps its last 500 lines.
            var old = Enumerable.Range(1, 800).Select(i => i + " | " + new string('x', 90)).ToArray();
            File.WriteAllLines(Path.Combine(telbezo, "session.log"), old);
            string revit = Path.Combine(folder, "Revit");
            File.Copy("/bin/sleep", revit);
            Run("chmod", "+x", revit);

            // Processes end while the monitor looks for Revit. The monitor lists them by pid and stops at Revit, so they
            // are started before it (a new process takes a higher pid) and one ends every 10 ms for the next seconds.
            var churn = Process.Start(new ProcessStartInfo("sh", "-c \"for t in $(seq 3 0.01 9); do sleep $t & done; echo started; wait\"") { UseShellExecute = false, RedirectStandardOutput = true });
            churn.StandardOutput.ReadLine();
            var fakeRevit = Process.Start(revit, "30");
            var monitor = Start(folder, programData, "journal.0001.txt", "CloudServerHost");
            string nud = Path.Combine(crashWatch, "Dog_Crash_Monitor_Classic_CS.nud");
            try
            {
                Thread.Sleep(3000);
                foreach (var n in new[] { 1, 2 })
                {
                    File.WriteAllText(Path.Combine(crashWatch, "crash_000" + n + ".json"), "{\"BatchGuid\":\"batch-" + n + "\",\"BatchFileGuidNumber\":\"" + n + "\",\"CrashDate\":\"2026-12-13 10:0" + n + "\"}");
                    for (int i = 0; i < 50 && !File.Exists(nud); i++) { Thread.Sleep(200); }
                    Thread.Sleep(1500);
                }
                churn.WaitForExit();
                Assert.False(monitor.HasExited);
            }
            finally
            {
                fakeRevit.Kill();
            }
            // With Revit gone, the monitor ends.
            Assert.True(monitor.WaitForExit(10000));

            var expected = old.Skip(301).Concat(new[] { "2026-12-13 10:01 | CRASH | Revit CloudServerHost | batch-1 | 1", "2026-12-13 10:02 | CRASH | Revit CloudServerHost | batch-2 | 2" });
            Assert.Equal(expected, File.ReadAllLines(Path.Combine(telbezo, "session.log")));
            // The older files of the folder are cleared before the poster file is written again.
            Assert.Equal("{\"BatchGuid\":\"00000000-0000-0000-0000-000000000000\",\"BatchNumber\":0,\"Crashed\":true}", File.ReadAllText(nud));
        }

        [Fact]
        public void The_monitor_does_not_stay_without_its_arguments_or_without_Revit()
        {
            string folder = Path.Combine(Path.GetTempPath(), "crash-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Assert.True(Start(folder, folder, "journal.0001.txt").WaitForExit(10000));
            Assert.True(Start(folder, folder, "journal.0001.txt", "CloudServerHost").WaitForExit(10000));
        }

        private static void Run(string program, params string[] args)
        {
            Process.Start(program, string.Join(" ", args.Select(a => "\"" + a + "\""))).WaitForExit();
        }

        private static Process Start(string folder, string programData, params string[] args)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AddInFolders.PartOutput("009_TELBEZOHIVEPALCrashMonitor"), "TELBEZO.HIVE.PAL.CrashMonitor.exe") + "\" " +
                string.Join(" ", args.Select(a => "\"" + (a.StartsWith("journal") ? Path.Combine(folder, a) : a) + "\"")))
            {
                UseShellExecute = false,
            };
            start.EnvironmentVariables.Remove("MONO_IOMAP");
            start.EnvironmentVariables["ProgramData"] = programData;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(folder, "config");
            return Process.Start(start);
        }
    }
}
