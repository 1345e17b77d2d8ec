namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Models
{
    /// <summary>
    ///     A viewport of a sheet (RevitElementData.RevitSheetViewport): the name of the view it is to show.
    /// </summary>
    public class RevitSheetViewport
    {
        public string ViewName { get; set; }
    }
}
