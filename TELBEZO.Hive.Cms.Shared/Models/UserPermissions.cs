namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>What the current user may do.</summary>
    public class UserPermissions
    {
        /// <summary>The names of the permissions granted to the user (e.g. the home tile and feature permissions).</summary>
        public System.Collections.Generic.List<string> Granted { get; set; } = new System.Collections.Generic.List<string>();
    }
}
