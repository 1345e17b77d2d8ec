namespace TELBEZO.Hive.Cms.UI.Shared.Revit
{
    /// <summary>
    ///     The kinds of project element that can be picked to load.
    /// </summary>
    public enum RevitElementType
    {
        Unknown = 0,
        Sheet = 1
    }
}
