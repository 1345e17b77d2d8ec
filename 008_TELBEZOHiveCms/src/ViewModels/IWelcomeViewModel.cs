/*
 * Contract for a welcome screen: a title, a redirect flag, and commands to add content or create a
 * library.
 */
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IWelcomeViewModel:  IViewModelBase
    {
        string WelcomeTitle { get; }

        bool RedirectToAddContent { get; }
        
        ICommand AddContentCommand { get; }

        ICommand CreateLibraryCommand { get; }
    }
}
