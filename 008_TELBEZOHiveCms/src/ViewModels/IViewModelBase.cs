using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Provides properties and methods needed to manage all ViewModels.
    /// </summary>
    public interface IViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// The window that hosts this view model, set once it is shown.
        /// </summary>
        IWindow Window { get; set; }

        /// <summary>
        /// Logger to write logs.
        /// </summary>
        ILogger Logger { get; }

        /// <summary>
        /// Dialog presenter to show dialogs to users.
        /// </summary>
        IDialogPresenter DialogPresenter { get; }

        /// <summary>
        /// Handles exceptions.
        /// </summary>
        IExceptionHandler ExceptionHandler { get; }

        /// <summary>
        /// Client to perform AppService functions.
        /// </summary>
        IHiveCmsClient Client { get; }

        /// <summary>
        /// Cache storage.
        /// </summary>
        ICacheManager Cache { get; }

        /// <summary>
        /// State shared by the whole application.
        /// </summary>
        IApplicationState App { get; }

        /// <summary>
        /// Should perform additional cleanup before or after window closed.
        /// </summary>
        bool Canceled { get; set; }

        /// <summary>
        /// Lets callers skip initialising a view model a second time.
        /// </summary>
        bool IsViewModelInitialized { get; }

        /// <summary>
        /// Bound by views to show progress and block input during async work.
        /// </summary>
        bool IsBusy { get; set; }

        string Title { get; set; }

        /// <summary>
        /// Perform additional cleanup before or after window closed.
        /// </summary>
        ICommand CloseCommand { get; }

        /// <summary>
        /// Initialize ViewModel content asynchronously.
        /// </summary>
        Task InitializeViewModelAsync();

        /// <summary>
        /// Refresh ViewModel content asynchronously.
        /// </summary>
        Task RefreshViewModelAsync();
    }
}
