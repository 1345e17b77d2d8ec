/*
 * Wraps one CommandMacroInsertData as a request object; the constructor stores the given reference
 * unchecked, and the parameterless one leaves it null.
 */
using TELBEZO.Hive.Cms.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Requests
{
    public class LoadAcadCommandMacroRequest
    {
        public CommandMacroInsertData CommandMacroInsertData { get; set; }

        public LoadAcadCommandMacroRequest()
        {

        }
        public LoadAcadCommandMacroRequest(CommandMacroInsertData commandMacroInsertData)
        {
            CommandMacroInsertData = commandMacroInsertData;
        }
    }
}
