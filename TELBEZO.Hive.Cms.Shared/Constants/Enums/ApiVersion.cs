namespace TELBEZO.Hive.Cms.Shared.Constants.Enums
{
    /// <summary>The versions of the CMS server API (routes api/v1 ... api/v3).</summary>
    public enum ApiVersion
    {
        V1 = 1,
        V2 = 2,
        V3 = 3
    }
}
