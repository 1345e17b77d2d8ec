using System.Collections.Generic;
using TELBEZO.Hive.Cms.Shared.Acad.Enums;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// Category entry for AutoCAD content; the session start builds the supported list from these,
    /// setting only Name.
    /// </summary>
    public class AcadCategory
    {
        /// <summary>
        /// New categories start unselected and disabled, so a caller must opt each one in
        /// explicitly.
        /// </summary>
        public AcadCategory()
        {
            IsSelected = false;
            IsEnabled = false;
        }

        public AcadCategoryEnum AcadCategoryEnum { get; set; }

        public int Id { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsSelected { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The types of the category, by id and name; empty until set.
        /// </summary>
        public List<IntIdName> Types { get; set; } = new List<IntIdName>();
    }
}
