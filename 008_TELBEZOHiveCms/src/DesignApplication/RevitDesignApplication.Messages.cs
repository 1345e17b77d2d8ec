using System.Collections.Generic;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// The operations the content opener sends to Revit, over the routes of the Revit add-in's web
    /// API (014: DocumentsController "api/revit/documents", RevitFamiliesController
    /// "api/revit/families", RevitProjectsController "api/revit/projects"), with JSON bodies.
    /// </summary>
    public partial class RevitDesignApplication
    {
        /// <summary>POST, [FromBody] string filePath: opens the file in Revit.</summary>
        public const string DocumentOpenRoute = "api/revit/documents/open";

        /// <summary>POST, [FromBody] string filePath: runs the Dynamo script, answers ActiveRevitDocumentData.</summary>
        public const string DocumentLoadDynamoScriptRoute = "api/revit/documents/loaddynamoscript";

        /// <summary>POST, LoadRevitFamilyRequest: loads the family, answers ActiveRevitDocumentData.</summary>
        public const string FamilyLoadRoute = "api/revit/families/load";

        /// <summary>POST, LoadRevitProjectElementRequest: loads the element, answers RevitLoadProjectElementResult.</summary>
        public const string ProjectElementLoadRoute = "api/revit/projects/elements/load";

        /// <summary>
        /// The request types the Revit add-in serves, by type name, and their routes.
        /// </summary>
        private static readonly Dictionary<string, string> ServedRoutes = new Dictionary<string, string>
        {
            { nameof(LoadRevitFamilyRequest), FamilyLoadRoute },
            { nameof(LoadRevitProjectElementRequest), ProjectElementLoadRoute },
        };

        /// <summary>
        /// Revit is numbered by its year (Version, e.g. 2020; a two-digit version such as 20 is
        /// taken as 2020), and its short number is the year without its century (20).
        /// </summary>
        public override HiveApplication HiveApplication
        {
            get
            {
                var year = Version > 0 && Version < 100 ? 2000 + Version : Version;
                return new HiveApplication(Type, year, year >= 2000 ? year - 2000 : year);
            }
        }

        /// <inheritdoc />
        protected override bool TryGetServedRoute(string requestTypeName, out string route)
        {
            return ServedRoutes.TryGetValue(requestTypeName, out route);
        }

        /// <summary>
        /// Opens a file in Revit as if it were given on Revit's command line: the argument is sent
        /// as it is to the add-in's open route, which opens it as a document. Blocks until Revit has
        /// opened it; a failure throws.
        /// </summary>
        public void ProcessFileByCommandLine(string commandLineArgument)
        {
            RunSynchronously(async () =>
            {
                using (await Post(DocumentOpenRoute, commandLineArgument))
                {
                    return true;
                }
            });
        }

        /// <summary>
        /// Runs a Dynamo script in the active Revit document and returns the document's state
        /// afterwards; null when no document is active (the add-in then answers without a body).
        /// </summary>
        public Task<ActiveRevitDocumentData> LoadDynamoScript(string dynamoScriptPath)
        {
            return Post<ActiveRevitDocumentData>(DocumentLoadDynamoScriptRoute, dynamoScriptPath);
        }
    }
}
