namespace TELBEZO.Revit.FileReader
{
    /// <summary>
    /// Whether and how a Revit model is workshared: the "Worksharing:" line of its BasicFileInfo.
    /// </summary>
    public enum WorkSharingMode
    {
        /// <summary>"Worksharing: Not enabled": the model is not workshared.</summary>
        NotEnabled,

        /// <summary>"Worksharing: Central": the file is the central model.</summary>
        Central,

        /// <summary>"Worksharing: Local": the file is a local copy of a central model.</summary>
        Local
    }
}
