namespace TELBEZO.Revit.FamilyPreviewGeneratorUI
{
    /// <summary>
    /// The Revit family preview generator's settings as the content-processor settings screen edits them
    /// (ContentProcessorSettingsViewModel.PreviewGeneratorSettingsViewModel): the settings it passes on to the generator.
    /// </summary>
    public class FamilyPreviewGeneratorSettingsViewModel
    {
        public FamilyPreviewGeneratorSettings FamilyPreviewSettings { get; set; } = new FamilyPreviewGeneratorSettings();
    }
}
