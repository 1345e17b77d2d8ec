namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A user's role in a library.</summary>
    public enum LibraryRole
    {
        None,
        Viewer,
        Commenter,
        Editor,
        Administrator,

        /// <summary>The same as Administrator, by its shorter name.</summary>
        Admin = Administrator
    }
}
