using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.UI.SaveSearch
{
    /// <summary>
    /// What the save-search dialog remembers from one showing to the next (the view models read and set it; the
    /// dialog's window is Views.SaveSearchDialog): the search last saved, which the next dialog preselects, and the
    /// name of the group the search is saved for, if any (the save options are then closed).
    /// </summary>
    public static class SaveSearchDialog
    {
        public static SavedSearch PreviouslySelectedSavedSearch { get; set; }

        public static string GroupName { get; set; }
    }
}
