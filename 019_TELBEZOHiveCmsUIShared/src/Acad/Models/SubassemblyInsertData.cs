using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Models
{
    /// <summary>
    /// SubassemblyInsertData
    /// </summary>
    public class SubassemblyInsertData
    {
        #region public properties
        /// <summary>
        /// PKTFilePath
        /// </summary>
        public string PKTFilePath { get; set; }
        /// <summary>
        /// TempPKTFolderPath
        /// </summary>
        public string TempPKTFolderPath { get; set; }
        /// <summary>
        /// SubassemblyName
        /// </summary>
        public string SubassemblyName { get; set; }
        /// <summary>
        /// Version
        /// </summary>
        public int? Version { get; set; }
        /// <summary>
        /// ItemID
        /// </summary>
        public string ItemID { get; set; }
        /// <summary>
        /// Params
        /// </summary>
        public IList<SubassemblyParams> Params { get; set; }
        /// <summary>
        /// PreviewImage
        /// </summary>
        public byte[] PreviewImage { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// SubassemblyInsertData
        /// </summary>
        public SubassemblyInsertData()
        {
            // Both paths start as empty strings rather than null, so callers can test them with
            // string.Empty or length checks before assigning. Version, ItemID, Params and
            // PreviewImage still start null.
            PKTFilePath = string.Empty;
            TempPKTFolderPath = string.Empty;
            SubassemblyName = "";
        }
        #endregion
    }
}
