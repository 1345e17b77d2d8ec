namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Models
{
    /// <summary>
    ///     Where a project element comes from (RevitElementData.FileData): the path of its file and, for a viewport,
    ///     the id of the view it shows.
    /// </summary>
    public class RevitElementFileData
    {
        public string Path { get; set; }

        public int ReferencedViewId { get; set; }
    }
}
