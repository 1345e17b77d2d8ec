// Stand-in for Dynamo for Revit, written for this project: not its code. Dynamo is an engine of its own; the
// stand-in keeps the graph it is asked to open and counts the runs, and evaluates nothing.
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.UI;

namespace Dynamo.Models
{
    public class DynamoModel
    {
        public string CurrentFilePath { get; private set; }

        public int RunCount { get; private set; }

        public void OpenFileFromPath(string filePath, bool forceManualExecutionMode = false)
        {
            if (!File.Exists(filePath)) { throw new FileNotFoundException("The graph does not exist.", filePath); }
            CurrentFilePath = filePath;
        }

        public void ForceRun()
        {
            RunCount++;
        }
    }
}

namespace Dynamo.Applications
{
    public class DynamoRevitCommandData
    {
        public UIApplication Application { get; set; }

        public IDictionary<string, string> JournalData { get; set; }
    }

    public class RevitDynamoModel : Models.DynamoModel
    {
    }

    public class DynamoRevit
    {
        public const string ShowUiKey = "ShowUiKey";
        public const string AutomationModeKey = "AutomationModeKey";
        public const string DynamoViewCommandFilePath = "DynamoViewCommandFilePath";
        public const string ForceManualRunKey = "ForceManualRunKey";
        public const string DynamoCommandDataBaseValueKey = "DynamoCommandDataBaseValueKey";
        public const string UsingLibraryKey = "UsingLibraryKey";
        public const string DynamoCommandDataBaseKey = "DynamoCommandDataBaseKey";

        public static RevitDynamoModel RevitDynamoModel { get; private set; }

        /// <summary>
        /// Starts Dynamo in the Revit session (once), with the journal's settings: the graph it names is opened, and
        /// run unless a manual run is forced.
        /// </summary>
        public Result ExecuteCommand(DynamoRevitCommandData commandData)
        {
            if (RevitDynamoModel == null) { RevitDynamoModel = new RevitDynamoModel(); }
            var journal = commandData.JournalData ?? new Dictionary<string, string>();
            if (journal.TryGetValue(DynamoViewCommandFilePath, out string graph) && !string.IsNullOrEmpty(graph))
            {
                bool manual = journal.TryGetValue(ForceManualRunKey, out string value) && bool.TryParse(value, out bool forced) && forced;
                RevitDynamoModel.OpenFileFromPath(graph, manual);
                if (!manual) { RevitDynamoModel.ForceRun(); }
            }
            return Result.Succeeded;
        }
    }
}
