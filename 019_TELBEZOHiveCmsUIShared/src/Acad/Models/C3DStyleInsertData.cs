using System.Runtime.CompilerServices;
using System.Collections.Generic;

using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Enums;
using TELBEZO.Hive.Cms.UI.Shared.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Models
{
    /// <summary>
    /// C3DStyleInsertData
    /// </summary>
    public class C3DStyleInsertData : ContentData
    {
        #region public properties
        /// <summary>
        /// StyleType
        /// </summary>
        public StyleType StyleType { get; set; }

        /// <summary>
        /// The name the style gets in the drawing.
        /// </summary>
        public string StyleName { get; set; }
        /// <summary>
        /// Category (the style's AutoCAD category; it hides the content category of ContentData)
        /// </summary>
        public new AcadCategoryEnum Category { get; set; }
        /// <summary>
        /// DisplayUnit
        /// </summary>
        public DisplayUnit DisplayUnit { get; set; }
        /// <summary>
        /// StyleProperties
        /// </summary>
        public List<ContentPropertyData> StyleProperties { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// C3DStyleInsertData
        /// </summary>
        public C3DStyleInsertData()
        {
        }
        #endregion
    }
}
