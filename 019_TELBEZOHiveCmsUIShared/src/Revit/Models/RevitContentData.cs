/*
 * Describes a Revit content item: the file data kept by ContentData plus a display unit, a Revit
 * version and a Revit category id.
 */
using System;
using System.Runtime.CompilerServices;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Models
{
    public class RevitContentData : ContentData
    {
        public DisplayUnit DisplayUnit { get; set; }
        public int RevitVersion { get; set; }
        public int RevitCategoryId { get; set; }

        public RevitContentData()
        {
            // Both constructors set ContentType to Revit, so an instance is tagged Revit whichever
            // one is used.
            this.ContentType = ContentType.Revit;
        }

        /// <summary>
        /// The file fields go to the base constructor before the Revit fields are set.
        /// </summary>
        public RevitContentData(string name, string filePath, long fileSizeInBytes, DateTime fileCreatedAt, DateTime fileModifiedAt, byte[] fileBytes, byte[] previewImageBytes, DisplayUnit displayUnit, int revitVersion, int revitCategoryId)
            : base( name, filePath, fileSizeInBytes, fileCreatedAt, fileModifiedAt, fileBytes, previewImageBytes )
        {
            this.ContentType = ContentType.Revit;
            this.DisplayUnit = displayUnit;
            this.RevitVersion = revitVersion;
            this.RevitCategoryId = revitCategoryId;
        }
    }
}
