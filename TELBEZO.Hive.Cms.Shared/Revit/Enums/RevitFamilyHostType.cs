namespace TELBEZO.Hive.Cms.Shared.Revit.Enums
{
    /// <summary>
    /// What a Revit family is hosted by.
    /// </summary>
    public enum RevitFamilyHostType
    {
    }
}
