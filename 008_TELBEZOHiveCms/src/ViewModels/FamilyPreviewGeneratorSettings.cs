namespace TELBEZO.Revit.FamilyPreviewGeneratorUI
{
    /// <summary>
    /// The preview generator's settings: the Revit parameters it includes, held as one string.
    /// </summary>
    public class FamilyPreviewGeneratorSettings
    {
        public string RevitParametersToInclude { get; set; }
    }
}
