namespace TELBEZO.Hive.Cms.UI.Shared.Revit
{
    /// <summary>
    ///     Asks to load one sheet (by element id) of a Revit document (by file path) into the active model.
    /// </summary>
    public class RevitLoadSheetCommand
    {
        public int ElementId { get; set; }

        public string DocumentFilePath { get; set; }
    }
}
