/*
 * Constant texts in two groups of five, a title and a filter-box prompt each for libraries, Revit
 * categories, AutoCAD categories, saved searches and tags; as const values they are compiled into
 * every caller.
 */
namespace TELBEZO.Hive.Cms.Shared.Localization
{
    /// <summary>
    /// The headers and filter-box placeholders of the home tiles' sub-views (HomeViewModel.PopulateSubView).
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// The titles are in the same order as the prompts below, one pair per kind.
        /// </summary>
        public const string Screen_Title_Libraries = "Libraries";
        public const string Screen_Title_RevitCategories = "Revit Categories";
        public const string Screen_Title_AcadCategories = "AutoCAD Categories";
        public const string Screen_Title_SavedSearch = "Saved Searches";
        public const string Screen_Title_Tags = "Tags";

        /// <summary>
        /// Each prompt is "Filter" followed by the kind in lower case, except for the product names
        /// Revit and AutoCAD.
        /// </summary>
        public const string Criteria_Placeholder_FilterBy_Libraries = "Filter libraries";
        public const string Criteria_Placeholder_FilterBy_RevitCategories = "Filter Revit categories";
        public const string Criteria_Placeholder_FilterBy_AcadCategories = "Filter AutoCAD categories";
        public const string Criteria_Placeholder_FilterBy_SavedSearches = "Filter saved searches";
        public const string Criteria_Placeholder_FilterBy_Tags = "Filter tags";
    }
}
