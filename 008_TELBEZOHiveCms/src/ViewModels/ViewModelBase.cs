using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using DependencyAttribute = Unity.DependencyAttribute;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Base of the view models: the change-notification helpers under the names the view models
    /// call them by (SetProperty, OnPropertyChanged, RaisePropertyChanged, Set, SetField), and the
    /// services of <see cref="IViewModelBase"/>, which the container fills in when it builds a view
    /// model (its [Dependency] properties) and which a view model may also be given by its maker.
    /// </summary>
    public abstract partial class ViewModelBase : NotifyPropertyChanged, IViewModelBase
    {
        private string _title;
        private bool _isBusy;
        private bool _canceled;
        private bool? _dialogResult;

        protected ViewModelBase()
        {
            CloseCommand = new RelayCommand(() => Close(true));
        }

        [Dependency]
        public ILogger Logger { get; set; }

        [Dependency]
        public IDialogPresenter DialogPresenter { get; set; }

        [Dependency]
        public IExceptionHandler ExceptionHandler { get; set; }

        [Dependency]
        public IHiveCmsClient Client { get; set; }

        [Dependency]
        public ICacheManager Cache { get; set; }

        [Dependency]
        public IApplicationState App { get; set; }

        /// <summary>
        /// The window that shows this view model, set by the view that takes it.
        /// </summary>
        public IWindow Window { get; set; }

        public bool Canceled
        {
            get => _canceled;
            set => Set(ref _canceled, value);
        }

        public bool IsViewModelInitialized { get; private set; }

        public bool IsBusy
        {
            get => _isBusy;
            set => Set(ref _isBusy, value);
        }

        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        /// <summary>
        /// How the dialog of this view model ended: true accepted, false cancelled, null still open.
        /// </summary>
        public bool? DialogResult
        {
            get => _dialogResult;
            set => Set(ref _dialogResult, value);
        }

        public ICommand CloseCommand { get; }

        /// <summary>
        /// Loads what the view model shows; called once, before its window is shown.
        /// </summary>
        public virtual Task InitializeViewModelAsync()
        {
            IsViewModelInitialized = true;
            return Task.CompletedTask;
        }

        public virtual Task RefreshViewModelAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Ends the dialog, cancelled or accepted, and closes its window, if one shows it (the view models
        /// override it as Close(bool canceled)).
        /// </summary>
        protected virtual void Close(bool canceled = false)
        {
            Canceled = canceled;
            DialogResult = !canceled;
            Window?.Close();
        }

        /// <summary>
        /// Asks the user a yes/no question (the two button texts are the dialog presenter's own); true on yes.
        /// </summary>
        protected bool ShowConfirmationMessageDialog(string message, string title, string yesText, string noText)
        {
            return DialogPresenter.ShowYesNoDialog(message, title);
        }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            return NotifyPropertyChanged(ref field, value, propertyName);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
        }
    }
}
