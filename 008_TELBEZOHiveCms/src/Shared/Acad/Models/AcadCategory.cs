using TELBEZO.Hive.Cms.Shared.Acad.Enums;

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
    }
}
