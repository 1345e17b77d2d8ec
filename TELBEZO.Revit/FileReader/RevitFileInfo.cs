namespace TELBEZO.Revit.FileReader
{
    /// <summary>
    /// What a Revit file says of its worksharing, read by RevitFileReadingFunctions.GetRevitFileInfo.
    /// </summary>
    public class RevitFileInfo
    {
        /// <summary>The central model of a workshared file; null when the file names none.</summary>
        public string CentralModelPath { get; set; }

        /// <summary>Whether the file is not workshared, a central model or a local copy.</summary>
        public WorkSharingMode WorkSharingModeEnum { get; set; }
    }
}
