/*
 * Holds one drawing element as ContentData, plus the project element it was taken from, the
 * element that holds it, and the unit it is shown in.
 */
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using System;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Models
{
    public class AcadDrawingElementData : ContentData
    {
        public int SourceProjectElementId { get; set; }
        public int ContainerProjectElementId { get; set; }
        public DisplayUnit DisplayUnit { get; set; }

        /// <summary>
        /// Leaves both ids at 0 and DisplayUnit at its default, and lets ContentData's
        /// parameterless constructor handle the file fields, so a caller or serializer must fill
        /// them in.
        /// </summary>
        public AcadDrawingElementData() { }
        /// <summary>
        /// The file fields go to ContentData. The display unit and the source and container ids
        /// are then stored as given.
        /// </summary>
        public AcadDrawingElementData(
           string name,
           string filePath,
           long fileSizeInBytes,
           DateTime fileCreatedAt,
           DateTime fileModifiedAt,
           byte[] fileBytes,
           byte[] previewImageBytes,
           DisplayUnit displayUnit,
           int sourceProjectElementId,
           int containerProjectElementId) : base(
               name,
               filePath,
               fileSizeInBytes,
               fileCreatedAt,
               fileModifiedAt,
               fileBytes,
               previewImageBytes)
        {
            DisplayUnit = displayUnit;
            SourceProjectElementId = sourceProjectElementId;
            ContainerProjectElementId = containerProjectElementId;
        }
    }
}
