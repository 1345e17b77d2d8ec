using System;
using System.Collections.Generic;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Revit.FileReader;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Models
{
    /// <summary>
    /// Describes the open design document. Version and WorkSharingMode are nullable, and the
    /// parameterless constructor leaves them null along with the strings.
    /// </summary>
    public class ActiveRevitDocumentData
    {
        public DocumentType Type { get; set; }
        public string FilePath { get; set; }
        public bool IsSaved { get; set; }
        public int? Version { get; set; }
        public WorkSharingMode? WorkSharingMode { get; set; }
        public string CentralModelFilePath { get; set; }

        /// <summary>
        /// The Dynamo script that was run in the document, when one was.
        /// </summary>
        public string DynamoScriptName { get; set; }

        public string DynamoScriptPath { get; set; }

        /// <summary>
        /// The families loaded in the document.
        /// </summary>
        public List<RevitFamilyData> Families { get; set; }

        /// <summary>
        /// The element last loaded or picked in the document (null when none).
        /// </summary>
        public RevitElementData ElementData { get; set; }

        public ActiveRevitDocumentData() { }

        /// <summary>
        /// The central model path defaults to null and is only needed for work-shared documents.
        /// </summary>
        public ActiveRevitDocumentData(DocumentType type, string filePath, bool isSaved, int? version, WorkSharingMode? workSharingMode, string centralModelFilePath = null)
        {
            this.IsSaved = isSaved;
            this.FilePath = filePath;
            this.Version = version;
            this.WorkSharingMode = workSharingMode;
            this.CentralModelFilePath = centralModelFilePath;
            this.Type = type;
        }
    }
}
