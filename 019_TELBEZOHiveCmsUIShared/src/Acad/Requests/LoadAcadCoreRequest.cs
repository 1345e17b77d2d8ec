/*
 * Base request that holds a file path and a command string; the parameterless constructor sets
 * both to empty strings.
 */
namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Requests
{
    public class LoadAcadCoreRequest
    {
        public string FilePath { get; set; }       
        public string CommandString { get; set; }

        public LoadAcadCoreRequest()
        {
            FilePath = string.Empty;
            CommandString = string.Empty;
        }

        public LoadAcadCoreRequest(string filePath, string commandString = null)
        {
            // These defaults are overwritten just below, so a null argument or an omitted
            // commandString leaves the property null.
            FilePath = string.Empty;
            CommandString = string.Empty;
            FilePath = filePath;
            CommandString = commandString;
        }
    }
}
