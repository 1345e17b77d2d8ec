/*
 * Edits the content processor settings: Settings, the Revit parameters to include as one string,
 * and the family preview generator's settings view model, saved through SaveSettingsCommand.
 */
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Revit.FamilyPreviewGeneratorUI;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IContentProcessorSettingsViewModel : IViewModelBase
    {
        ContentProcessorSettings Settings { get; set; }
        string RevitParametersToInclude { get; set; }
        FamilyPreviewGeneratorSettingsViewModel PreviewGeneratorSettingsViewModel { get; set; }
        ICommand SaveSettingsCommand { get; }
    }
}
