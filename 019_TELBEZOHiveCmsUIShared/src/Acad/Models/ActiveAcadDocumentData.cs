/*
 * Holds the state of one document: its type, file path, handle text, saved and annotative flags,
 * an optional version number and a central model file path. Both constructors start Type at
 * DocumentType.Undefined. The parameterless one leaves Type there. The four-argument one sets
 * type, path, saved flag and version, and leaves Handle, IsAnnotative and CentralModelFilePath at
 * their defaults for callers or subclasses to fill.
 */
using System.Runtime.CompilerServices;
using System;

using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Models
{
    /// <summary>
    /// ActiveAcadDocumentData
    /// </summary>
    public class ActiveAcadDocumentData
    {
        #region public properties
        /// <summary>
        /// Type
        /// </summary>
        public DocumentType Type { get; set; }
        /// <summary>
        /// FilePath
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// Handle
        /// </summary>
        public string Handle { get; set; }
        /// <summary>
        /// IsSaved
        /// </summary>
        public bool IsSaved { get; set; }
        /// <summary>
        /// IsAnnotative
        /// </summary>
        public bool IsAnnotative { get; set; }
        /// <summary>
        /// Version
        /// </summary>
        public int? Version { get; set; }
        /// <summary>
        /// CentralModelFilePath
        /// </summary>
        public string CentralModelFilePath { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// ActiveAcadDocumentData
        /// </summary>
        public ActiveAcadDocumentData()
        {
            // Undefined marks an object that no caller has typed yet; every other property keeps
            // its C# default: null strings, false flags and a null Version.
            Type = DocumentType.Undefined;
        }
        /// <summary>
        /// ActiveAcadDocumentData
        /// </summary>
        public ActiveAcadDocumentData(DocumentType type, string filePath, bool isSaved, int? version)
        {
            Type = DocumentType.Undefined;
            IsSaved = isSaved;
            FilePath = filePath;
            Version = version;
            // The type argument replaces the Undefined set above, so the value passed in is the
            // one that remains; a null version leaves Version without a number.
            Type = type;
        }
        #endregion
    }
}
