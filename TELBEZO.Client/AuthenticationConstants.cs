namespace TELBEZO.Authentication.Data
{
    /// <summary>
    /// Names of the account permissions: the admin permission, which lets a user open the management portal and
    /// manage the home tiles (HIVE CMS home screen).
    /// </summary>
    public static class Constants
    {
        public const string AdminPermission = "Admin";
    }
}
