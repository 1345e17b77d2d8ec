using TELBEZO.Hive.Cms.UI.Shared.Revit;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// What the project-element selector hands the picked element to (RevitProjectElementSelectorViewModel's _window):
    /// the command that loads it, read once the selector closes.
    /// </summary>
    public interface IRevitLoadSheetWindow
    {
        RevitLoadSheetCommand RevitLoadSheetCommandData { get; set; }
    }
}
