using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Models
{
    /// <summary>
    /// A drawing file that is a block, with the block's properties to upload with it.
    /// </summary>
    public class BlockData : AcadFileData
    {
        /// <summary>
        /// Numeric properties of the block, by name; null when it has none.
        /// </summary>
        public Dictionary<string, double> NumericBlockProps { get; set; }

        /// <summary>
        /// Text properties of the block, by name; null when it has none.
        /// </summary>
        public Dictionary<string, string> StringBlockProps { get; set; }
    }
}
