/*
 * Wraps a SavedSearch in SelectableDataItem, which gives selection only and no checked state.
 */
namespace TELBEZO.Hive.Cms.Models
{
    #region Using Directives

    using TELBEZO.Hive.Cms.Shared.Models;

    #endregion

    public class SavedSearchItem : SelectableDataItem<SavedSearch>
    {
        #region Constructors

        public SavedSearchItem()
        {
        }

        public SavedSearchItem(SavedSearch data) : base(data)
        {
        }

        #endregion
    }
}
