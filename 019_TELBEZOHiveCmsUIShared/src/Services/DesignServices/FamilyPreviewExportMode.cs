namespace TELBEZO.Hive.Cms.UI.Shared.Services.DesignServices
{
    /// <summary>
    /// How family previews are exported from a Revit version (2016's API lacks the image options of 2017 and later).
    /// </summary>
    public enum FamilyPreviewExportMode
    {
        None = 0,
        Revit2016 = 1,
        Revit2017AndUp = 2
    }
}
