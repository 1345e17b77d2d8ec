using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Revit.FileReader;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Models
{
    /// <summary>
    /// An open-document result that also carries the ids of its open views.
    /// </summary>
    public class RevitLoadProjectElementResult : ActiveRevitDocumentData
    {

        public RevitLoadProjectElementResult() : base( )
        {
           // Both constructors start with an empty list, so OpenViewIds is not null unless a
           // caller assigns null.
           this.OpenViewIds = new List<int>();
        }
        public RevitLoadProjectElementResult( DocumentType type, string filePath, bool isSaved, int? version, WorkSharingMode? workSharingMode, string centralModelFilePath = null) : base(type, filePath, isSaved, version, workSharingMode, centralModelFilePath )
        {
            this.OpenViewIds = new List<int>();

            this.IsSaved = isSaved;
            this.FilePath = filePath;
            this.Version = version;
            this.WorkSharingMode = workSharingMode;
            this.CentralModelFilePath = centralModelFilePath;
            this.Type = type;

        }

        public List<int> OpenViewIds { get; set; }

        public RevitProjectElementData LoadedElement { get; set; }

        public string DynamoGraphName { get; set; }

        public string DynamoGraphPath { get; set; }

        /// <summary>
        /// The types of the loaded element the user can pick from (empty when there is no choice).
        /// </summary>
        public List<RevitElementData> ElementTypes { get; set; } = new List<RevitElementData>();

        /// <summary>
        /// The state of the document after the load: this result itself.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ActiveRevitDocumentData ActiveRevitDocumentData => this;
    }
}
