using TELBEZO.Hive.Cms.UI.Shared.Responses;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Responses
{
    /// <summary>
    /// The answer to a command run in AutoCAD/BricsCAD: the outcome and the command line that was run.
    /// </summary>
    public class AcadCommandResponse : Response
    {
        public AcadCommandResponse()
        {
        }

        public AcadCommandResponse(ResponseType type, string message, string commandString) : base(type, message)
        {
            CommandString = commandString;
        }

        public string CommandString { get; set; }
    }
}
