/*
 * Declares the main window's view model: commands to focus search, go home, sign out, send
 * feedback and open organization settings, the add-content, search and home view models, and user
 * menu and pin flags.
 */
using TELBEZO.Hive.Cms.Models;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IMainViewModel : IViewModelBase
    {
        ICommand FocusOnSearchQueryCommand { get; }
        ICommand GoToHomeCommand { get; }
        ICommand SignOutCommand { get; }
        ICommand SendFeedbackCommand { get; }
        ICommand ShowOrganizationSettingsCommand { get; }
        IAddContentViewModel AddContentViewModel { get; }
        ISearchContentViewModel SearchContentViewModel { get; }
        IHomeViewModel HomeViewModel { get; }
        bool IsUserMenuVisible { get; set; }
        bool IsPinned { get; set; }
    }
}
