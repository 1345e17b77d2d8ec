/*
 * Describes one drawing file as ContentData of type Acad. It adds the file's version number,
 * category id, display unit, free-form instructions, extra properties and the AcadData read from
 * it. Both constructors start Properties as an empty list, so callers can add to it at once.
 */
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using System;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Models
{
    public class AcadFileData : ContentData
    {
        /// <summary>
        /// Stored exactly as given with no type check, so its shape is up to whoever reads it.
        /// </summary>
        public object Instructions { get; set; }
        public List<ContentProperty> Properties { get; set; } // For additional properties
        public int AcadVersion { get; set; }
        public int AcadCategoryId { get; set; }
        public DisplayUnit DisplayUnit { get; set; }

        /// <summary>
        /// What the add-in read of the file: its category and the insert data of the one kind of
        /// content it holds. Never null from either constructor.
        /// </summary>
        public AcadData AcadData { get; set; }

        public AcadFileData()
        {
            Properties = new List<ContentProperty>();
            AcadData = new AcadData();
            ContentType = ContentType.Acad;
        }

        public AcadFileData(
            string name,
            string filePath,
            long fileSizeInBytes,
            DateTime fileCreatedAt,
            DateTime fileModifiedAt,
            byte[] fileBytes,
            byte[] previewImageBytes,
            int acadVersion,
            int acadCategoryId,
            DisplayUnit displayUnit,
            object instructions) : base(
            name,
            filePath,
            fileSizeInBytes,
            fileCreatedAt,
            fileModifiedAt,
            fileBytes,
            previewImageBytes)
        {
            // These are the same defaults as the parameterless constructor, set after the base
            // constructor has stored the file fields. ContentType therefore ends as Acad whatever
            // the base left in it.
            Properties = new List<ContentProperty>();
            AcadData = new AcadData();
            ContentType = ContentType.Acad;
            Instructions = instructions;
            DisplayUnit = displayUnit;
            AcadVersion = acadVersion;
            AcadCategoryId = acadCategoryId;
        }
    }
}
