namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// The kind of document open in a design application.
    /// </summary>
    public enum DocumentType
    {
        Family,
        Project,
        Undefined,
        DWG
    }
}
