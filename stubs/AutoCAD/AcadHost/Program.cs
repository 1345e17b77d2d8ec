// Stand-in for the AutoCAD host program, written for this project.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace AcadHost
{
    /// <summary>
    /// AcadHost &lt;add-in dll&gt;... : loads the add-ins, then raises Idle about ten times a second and runs the lines
    /// read from standard input (see Host.Execute; the end of input quits). A prompt takes the next line as its answer.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var host = new Host { Log = Console.Out };
            Console.WriteLine("AutoCAD stand-in");
            foreach (var path in args)
            {
                host.Load(path);
            }

            var lines = new BlockingCollection<string>();
            host.ReadAnswer = () => lines.Take();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) { lines.Add(line); }
                lines.Add("quit");
            }) { IsBackground = true }.Start();

            while (true)
            {
                try
                {
                    host.Idle();
                    if (lines.TryTake(out var line, 100) && !host.Execute(line)) { return 0; }
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
        }
    }
}
