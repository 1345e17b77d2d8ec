/*
 * A sort choice that pairs a SortContentBy value with the text shown for it and an optional
 * direction.
 */
namespace TELBEZO.Hive.Cms.Models
{
    #region Using Directives

    using TELBEZO.Hive.Cms.Shared.Models;

    #endregion

    public class SortContentByItem
    {
        #region Properties

        public string DisplayName { get; set; }
        public SortContentBy Value { get; set; }

        #endregion

        public SortContentByItem()
        {
        }

        /// <summary>
        /// Direction is not set here and keeps its default value.
        /// </summary>
        public SortContentByItem(SortContentBy sortContentBy)
        {
            Value = sortContentBy;
            // Builds the text from the value: NameDesc gives "Name (Z-A)". Any value other than
            // these three gives "Unknown".
            DisplayName = sortContentBy == SortContentBy.NameAsc ? "Name (A-Z)" :
                sortContentBy == SortContentBy.NameDesc ? "Name (Z-A)" :
                sortContentBy == SortContentBy.FamilyCategory ? "Family Category" :
                "Unknown";
        }

        /// <summary>
        /// A sort option of the filter pane: the field, its direction and the text shown for it.
        /// </summary>
        public SortContentByItem(SortContentBy sortContentBy, SortDirection direction, string displayName)
        {
            // The caller supplies the text in this overload, so a value outside the three mapped
            // ones can still be shown with a proper name.
            Value = sortContentBy;
            Direction = direction;
            DisplayName = displayName;
        }

        public SortDirection Direction { get; set; }
    }
}
