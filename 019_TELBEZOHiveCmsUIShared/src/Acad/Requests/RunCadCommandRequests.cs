using System;
using System.Collections.Generic;
using System.Linq;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Requests
{
    /// <summary>
    /// Commands to run, in order, on the AutoCAD command line.
    /// </summary>
    public class RunAutoCADCommandRequest
    {
        public RunAutoCADCommandRequest()
        {
        }

        public RunAutoCADCommandRequest(params string[] commands)
        {
            Commands = (commands ?? Array.Empty<string>()).Where(c => !string.IsNullOrEmpty(c)).ToList();
        }

        public List<string> Commands { get; set; } = new List<string>();

        /// <summary>
        /// The commands as one command-line string (each ended by a space, as if typed and confirmed).
        /// </summary>
        public string CommandString => string.Concat(Commands.Select(c => c + " "));
    }

    /// <summary>
    /// Commands to run, in order, on the BricsCAD command line.
    /// </summary>
    public class RunBricsCADCommandRequest : RunAutoCADCommandRequest
    {
        public RunBricsCADCommandRequest()
        {
        }

        public RunBricsCADCommandRequest(params string[] commands) : base(commands)
        {
        }
    }
}
