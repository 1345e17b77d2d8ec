namespace TELBEZO.Hive.Cms.Shared.Client
{
    /// <summary>
    /// The address of the HIVE management portal and the names of the permissions that gate the home screen
    /// (HomeViewModel): the home tile role/feature permissions and one feature permission per home tile cache.
    /// A name is granted when the signed-in user's permissions list it (PermissionsChecker).
    /// </summary>
    public static class Constants
    {
        public const string AdminPortal = "https://hive.example/admin";

        public const string HomeTileRolePermission = "HomeTile.Role";
        public const string HomeSubTileRolePermission = "HomeSubTile.Role";
        public const string HomeTileFeaturePermission = "HomeTile.Feature";
        public const string HomeSubTileFeaturePermission = "HomeSubTile.Feature";

        public const string LibrariesFeaturePermission = "Libraries.Feature";
        public const string TagsFeaturePermission = "Tags.Feature";
        public const string RevitCategoriesFeaturePermission = "RevitCategories.Feature";
        public const string AcadCategoriesFeaturePermission = "AcadCategories.Feature";
        public const string SavedSearchFeaturePermission = "SavedSearch.Feature";
    }
}
