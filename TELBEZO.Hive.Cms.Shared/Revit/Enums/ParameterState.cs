namespace TELBEZO.Hive.Cms.Shared.Revit.Enums
{
    /// <summary>
    /// Where a family parameter stands with respect to the shared parameter file's groups (folders):
    /// NoFolder and NotInFolder mark shared parameters outside any group, which are not uploaded.
    /// </summary>
    public enum ParameterState
    {
        Standard = 0,
        NoFolder,
        NotInFolder
    }
}
