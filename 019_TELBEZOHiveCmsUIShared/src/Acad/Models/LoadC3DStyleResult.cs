/*
 * Pairs a Response with the document state inherited from ActiveAcadDocumentData, so one object
 * carries both an outcome and the document it refers to. Neither constructor sets Result, so it
 * stays null until a caller assigns it.
 */
using System.Runtime.CompilerServices;

using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Responses;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Models
{
    /// <summary>
    /// LoadC3DStyleResult
    /// </summary>
    public class LoadC3DStyleResult : ActiveAcadDocumentData
    {
        #region public properties
        /// <summary>
        /// Result
        /// </summary>
        public Response Result { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// LoadC3DStyleResult
        /// </summary>
        public LoadC3DStyleResult()
        {
        }
        /// <summary>
        /// LoadC3DStyleResult
        /// </summary>
        public LoadC3DStyleResult(DocumentType type, string filePath, bool isSaved, int? version, string centralModelFilePath)
            : base(type, filePath, isSaved, version)
        {
            // The base constructor takes no central model path, so it is set here after the base
            // has filled type, path, saved flag and version.
            CentralModelFilePath = centralModelFilePath;
        }
        #endregion
    }
}
