using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TELBEZO.Revit.DashboardData
{
    /// <summary>
    /// The dashboard data of the Revit tools: the dashboard variables (the settings of the organization) and the
    /// Revit categories.
    /// </summary>
    public class DashboardDS
    {
        public enum eVariable
        {
            RevitPreviewGenerator
        }

        /// <summary>
        /// What stands for a backslash in names that are stored as paths of search categories.
        /// </summary>
        public const string BackslashReplacementString = "\u2216";

        /// <summary>
        /// The text that marks a preview file's name (name + marker + extension).
        /// </summary>
        public const string PreviewMarker = "_TELBEZOPreview";

        public const int _IntegerStorageUnitType = 1;

        public const int _DoubleStorageUnitType = 2;

        public const int _StringStorageUnitType = 3;

        public Dictionary<eVariable, string> Variables { get; } = new Dictionary<eVariable, string>();

        public CategoriesTable Categories { get; } = new CategoriesTable();

        /// <summary>
        /// The value of the dashboard variable, or null when it is not set.
        /// </summary>
        public string GetDashboardVar_String(eVariable variable) => Variables.TryGetValue(variable, out var value) ? value : null;

        /// <summary>
        /// The size of the file on disk, in the unit given with it.
        /// </summary>
        public Tuple<long, string> GetHubFileSize(string filePath) => Tuple.Create(new FileInfo(filePath).Length, "bytes");

        public class CategoriesTable : List<CategoryRow>
        {
            /// <summary>
            /// The category with the id, or null.
            /// </summary>
            public CategoryRow GetCategory(int categoryId) => this.FirstOrDefault(c => c.CategoryId == categoryId);
        }

        public class CategoryRow
        {
            public int CategoryId { get; set; }

            public string CategoryName { get; set; }
        }
    }
}
