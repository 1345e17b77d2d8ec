// Stand-in for the Revit host program, written for this project.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace RevitHost
{
    /// <summary>
    /// RevitHost [--version 2026] [--journal &lt;file&gt;] &lt;add-in .addin or .dll&gt;... : loads the add-ins, then raises Idling
    /// about ten times a second and runs the commands read from standard input (see Host.Execute; end of input quits).
    /// The journal file is the session's journal (RecordingJournalFilename) that add-ins read.
    /// A dialog that an add-in shows takes the next line as its answer (Yes, No, Ok, Cancel...).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string version = "2026", journal = null;
            int first = 0;
            for (; first + 1 < args.Length && args[first].StartsWith("--"); first += 2)
            {
                if (args[first] == "--version") { version = args[first + 1]; }
                if (args[first] == "--journal") { journal = args[first + 1]; }
            }
            var host = new Host(version, journal) { Log = Console.Out };
            Console.WriteLine("Revit " + version + " stand-in");
            for (int i = first; i < args.Length; i++)
            {
                host.Load(args[i]);
            }
            host.Initialize();

            var commands = new BlockingCollection<string>();
            host.ReadAnswer = () => commands.Take();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) { commands.Add(line); }
                commands.Add("quit");
            }) { IsBackground = true }.Start();

            while (true)
            {
                host.Idle();
                if (commands.TryTake(out var command, 100))
                {
                    try
                    {
                        if (!host.Execute(command)) { return 0; }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("error: " + e.Message);
                    }
                }
            }
        }
    }
}
