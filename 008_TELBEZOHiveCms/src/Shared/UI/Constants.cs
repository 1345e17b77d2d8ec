namespace TELBEZO.Hive.Cms.Shared.UI
{
    /// <summary>
    /// Names the views of the UI sort by: the home tiles are shown by their Order (HomeViewModel).
    /// </summary>
    public static class Constants
    {
        public const string DisplayOrderForSortingHelper = nameof(Models.HomeTile.Order);
    }
}
