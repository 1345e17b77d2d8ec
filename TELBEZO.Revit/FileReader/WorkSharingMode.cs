namespace TELBEZO.Revit.FileReader
{
    /// <summary>
    /// Whether and how a Revit model is workshared.
    /// </summary>
    public enum WorkSharingMode
    {
    }
}
