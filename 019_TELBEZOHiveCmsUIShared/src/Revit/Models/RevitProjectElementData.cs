using System;
using System.Collections.Generic;
using System.Linq;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Models
{
    /// <summary>
    ///     Represents an instance of an element placed in a Revit project or family document.
    /// </summary>
    public class RevitProjectElementData : RevitContentData
    {
        /// <summary>
        ///     Revit element id within the source Revit project of the Revit element.
        /// </summary>
        public int SourceProjectElementId { get; set; }

        /// <summary>
        ///     Revit element id within the Revit project to which the Revit element belongs to.
        /// </summary>
        public int ContainerProjectElementId { get; set; }

        /// <summary>
        ///     List of parameters of on the Revit project element.
        /// </summary>
        public List<RevitParameterData> RevitParameters { get; }

        /// <summary>
        ///     General message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The Revit project the element is in.
        /// </summary>
        public string RevitFilePath { get; set; }

        /// <summary>
        ///     Default Constructor for RevitProjectElementData
        /// </summary>
        public RevitProjectElementData()
        {
            // The default constructor leaves both element ids at 0, and the list still has to
            // exist so callers can add parameters after deserialization or object initialization.
            RevitParameters = new List<RevitParameterData>();
        }

        /// <summary>
        ///     Constructor for RevitProjectElementData
        /// </summary>
        /// <param name="name">Name of the Revit element.</param>
        /// <param name="filePath">Local file path to the Revit element, if not empty.</param>
        /// <param name="fileSizeInBytes">File size of the Revit element in bytes, if not zero.</param>
        /// <param name="fileBytes">File bytes, if not empty or null.</param>
        /// <param name="previewImageBytes">Preview image of the Revit element represented in bytes.</param>
        /// <param name="revitCategoryId">Revit category id of the Revit element.</param>
        /// <param name="sourceProjectElementId">Revit element id within the Revit project from which the Revit element was exported from.</param>
        /// <param name="containerProjectElementId">Revit element id within the Revit project to which the Revit element belongs. The container project therefore could be the same Revit project instance as the source</param>
        /// <param name="displayUnit">Display unit to use when presenting this family to the user. Used to display parameter values stored in a custom display unit that is different from the original.</param>
        /// <param name="revitVersion">Revit version the data was extracted from.</param>
        /// <param name="fileCreatedAt">File creation date of the local file.</param>
        /// <param name="fileModifiedAt">File modification date of the local file.</param>
        public RevitProjectElementData(string name, string filePath, long fileSizeInBytes, DateTime fileCreatedAt,
                                       DateTime fileModifiedAt, byte[] fileBytes, byte[] previewImageBytes,
                                       int revitCategoryId, DisplayUnit displayUnit, int revitVersion,
                                       int sourceProjectElementId, int containerProjectElementId)
            : base(name, filePath, fileSizeInBytes, fileCreatedAt, fileModifiedAt, fileBytes, previewImageBytes,
                   displayUnit, revitVersion, revitCategoryId)
        {
            // The parameter list is get-only, so it can only be created in a constructor. Callers
            // fill it with Add and cannot replace it, and every constructor must create it,
            // otherwise RevitParameters stays null.
            RevitParameters            = new List<RevitParameterData>();
            // No check ties the source id to the container id. Equal values are allowed, for an
            // element whose container project is also its source project.
            SourceProjectElementId     = sourceProjectElementId;
            ContainerProjectElementId = containerProjectElementId;
        }

        /// <summary>
        ///     Constructor for RevitProjectElementData
        /// </summary>
        /// <param name="name">Name of the Revit element.</param>
        /// <param name="filePath">Local file path to the Revit element, if not empty.</param>
        /// <param name="fileSizeInBytes">File size of the Revit element in bytes, if not zero.</param>
        /// <param name="fileBytes">File bytes, if not empty or null.</param>
        /// <param name="previewImageBytes">Preview image of the Revit element represented in bytes.</param>
        /// <param name="revitCategoryId">Revit category id of the Revit element.</param>
        /// <param name="sourceProjectElementId">Revit element id within the Revit project from which the Revit element was exported from.</param>
        /// <param name="containerProjectElementId">Revit element id within the Revit project to which the Revit element belongs. The container project therefore could be the same Revit project instance as the source</param>
        /// <param name="displayUnit">Display unit to use when presenting this family to the user. Used to display parameter values stored in a custom display unit that is different from the original.</param>
        /// <param name="revitVersion">Revit version the data was extracted from.</param>
        public RevitProjectElementData(string name, string filePath, long fileSizeInBytes, DateTime fileCreatedAt,
                                       DateTime fileModifiedAt, byte[] fileBytes, byte[] previewImageBytes,
                                       int revitCategoryId, DisplayUnit displayUnit, int revitVersion,
                                       long sourceProjectElementId, long containerProjectElementId)
            : base(name, filePath, fileSizeInBytes, fileCreatedAt, fileModifiedAt, fileBytes, previewImageBytes,
                   displayUnit, revitVersion, revitCategoryId)
        {
            // This list must be created here as well, since this overload does not chain to the
            // other constructors.
            RevitParameters            = new List<RevitParameterData>();
            // Convert.ToInt32 throws OverflowException when an id is outside the Int32 range, so
            // ids above 2,147,483,647 make this constructor fail rather than wrap. The int
            // overload further up stores the ids as given.
            SourceProjectElementId     = Convert.ToInt32(sourceProjectElementId);
            // The same range rule applies to the container id. A value such as 3,000,000,000
            // throws here after the source id has already been converted.
            ContainerProjectElementId = Convert.ToInt32(containerProjectElementId);
        }
    }
}
