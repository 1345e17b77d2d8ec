/*
 * Extends AcadElementData with a long handle and a StyleType. The element id, name, category and
 * image bytes go through the base constructor, and this class keeps the other two.
 */
using System.Runtime.CompilerServices;

using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Enums;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Models
{
    /// <summary>
    /// C3DStyleElementData
    /// </summary>
    public class C3DStyleElementData : AcadElementData
    {
        #region public properties
        /// <summary>
        /// Handle
        /// </summary>
        public long Handle { get; set; }
        /// <summary>
        /// StyleType of style element
        /// </summary>
        public StyleType StyleType { get; set; }
        #endregion
        /// <summary>
        /// Constructor of C3DStyleElementData
        /// </summary>
        public C3DStyleElementData(int elementId, string name, string category, byte[] imageBytes, long handle, StyleType styleType)
            : base(elementId, name, category, imageBytes)
        {
            // The base constructor has already run by this point; handle and styleType are stored
            // as given, with no checks.
            Handle = handle;
            StyleType = styleType;
        }
    }
}
