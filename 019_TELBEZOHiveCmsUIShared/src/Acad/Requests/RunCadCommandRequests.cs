using System;
using System.Collections.Generic;
using System.Linq;
using TELBEZO.Hive.Cms.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Requests
{
    /// <summary>
    /// Commands to run, in order, on the AutoCAD command line. The add-in's command-macro route reads them as a
    /// command macro (CommandMacroInsertData: the commands, each ended by ';', Enter in a macro).
    /// </summary>
    public class RunAutoCADCommandRequest : LoadAcadCommandMacroRequest
    {
        public RunAutoCADCommandRequest()
        {
        }

        public RunAutoCADCommandRequest(params string[] commands)
        {
            Commands = (commands ?? Array.Empty<string>()).Where(c => !string.IsNullOrEmpty(c)).ToList();
            CommandMacroInsertData = new CommandMacroInsertData { Name = string.Join(",", Commands), CommandString = string.Concat(Commands.Select(c => c + ";")) };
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
