using System;

namespace TELBEZO.Hive.Cms.Shared.Revit.Models
{
    /// <summary>
    /// A Revit category: as the Revit add-in reads it from an element (Id, Name), and as the CMS server
    /// lists it (RevitCategoryId, the category name it maps to by default, and who made and changed it).
    /// </summary>
    public class RevitCategory
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The Revit category id as the CMS server keeps it (a BuiltInCategory number).
        /// </summary>
        public int RevitCategoryId { get; set; }

        public string DefaultMappingCategoryString { get; set; }

        public DateTime CreatedAt { get; set; }

        public string CreatedBy { get; set; }

        public DateTime ModifiedAt { get; set; }

        public string ModifiedBy { get; set; }

        public RevitCategory()
        {
        }

        public RevitCategory(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
