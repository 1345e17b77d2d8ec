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
        /// <summary>
        /// SubAssemblyProps (the subassembly's properties to upload with it)
        /// </summary>
        public IList<SubassemblyParams> SubAssemblyProps { get; set; }
        /// <summary>
        /// BandBasedPropsDictionary (band-based properties to upload with it, by name)
        /// </summary>
        public Dictionary<string, string> BandBasedPropsDictionary { get; set; }
        /// <summary>
        /// FaceBasedPropsDictionary (face-based properties to upload with it, by name)
        /// </summary>
        public Dictionary<string, string> FaceBasedPropsDictionary { get; set; }
        /// <summary>
        /// PointBasedPropsDictionary (point-based properties to upload with it, by name)
        /// </summary>
        public Dictionary<string, string> PointBasedPropsDictionary { get; set; }
        /// <summary>
        /// CardPointPropsDictionary (card-point properties to upload with it, by name)
        /// </summary>
        public Dictionary<string, string> CardPointPropsDictionary { get; set; }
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
