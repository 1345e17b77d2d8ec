using System;
using System.Linq.Expressions;
using System.Reflection;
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
    /// call them by (SetProperty, OnPropertyChanged, RaisePropertyChanged, Set, SetField,
    /// RaiseAndSetIfChanged, CheckForAndInvokeOnPropertyChanged, SendPropertyChanged), the ways a
    /// dialog's view model ends, and the services of <see cref="IViewModelBase"/>, which the container
    /// fills in when it builds a view model (its [Dependency] properties) and which a view model may
    /// also be given by its maker.
    /// </summary>
    public abstract class ViewModelBase : NotifyPropertyChanged, IViewModelBase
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
        /// The reviews and ratings of contents (the content client of <see cref="Client"/>).
        /// </summary>
        protected IContentClient Reviews => Client.Contents;

        /// <summary>
        /// The contents of the CMS (the content client of <see cref="Client"/>).
        /// </summary>
        protected IContentClient Contents => Client.Contents;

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
        /// Ends the dialog with the result already set in DialogResult (accepted when true) and closes its window.
        /// </summary>
        public void Close()
        {
            Close(DialogResult != true);
        }

        /// <summary>
        /// Ends the dialog that shows this view model as accepted and closes it.
        /// </summary>
        protected void CloseCurrentDialog()
        {
            Close(false);
        }

        /// <summary>
        /// Ends the dialog as cancelled and closes its window, if one shows it.
        /// </summary>
        protected void DialogCloseCancel()
        {
            Close(true);
        }

        /// <summary>
        /// Closes the view model's window at once, whatever the dialog result (after an update, at sign-out).
        /// </summary>
        protected void ForceClose()
        {
            Window?.Close();
        }

        /// <summary>
        /// Lets the user work with the view again once a step is done.
        /// </summary>
        protected void AllowInteraction()
        {
            IsBusy = false;
        }

        /// <summary>
        /// Asks the user a yes/no question (the two button texts are the dialog presenter's own); true on yes.
        /// </summary>
        protected bool ShowConfirmationMessageDialog(string message, string title, string yesText, string noText)
        {
            return DialogPresenter.ShowYesNoDialog(message, title);
        }

        /// <summary>
        /// Lets the user pick one image file (PNG, JPEG, BMP, GIF); its full name, or null when the user cancels.
        /// </summary>
        protected virtual string ImportImage()
        {
            return DialogPresenter.SelectFile(null, "Select an image", "Image files (*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif");
        }

        /// <summary>
        /// Shows another view model's screen: this program has no panel container, so it is shown as its
        /// dialog (the dialog presenter's), owned by this view model's window. True when it is accepted.
        /// </summary>
        protected bool OpenViewModelInPanelContainer(IViewModelBase viewModel) => DialogPresenter.ShowDialog(viewModel, Window);

        /// <summary>
        /// Gives a dialog's view model made here this view model's services, as the container fills them.
        /// </summary>
        protected T WithServices<T>(T viewModel) where T : ViewModelBase
        {
            viewModel.App = App;
            viewModel.Client = Client;
            viewModel.Cache = Cache;
            viewModel.Logger = Logger;
            viewModel.DialogPresenter = DialogPresenter;
            viewModel.ExceptionHandler = ExceptionHandler;
            return viewModel;
        }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            return NotifyPropertyChanged(ref field, value, propertyName);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Sets the field and raises PropertyChanged when the value changed; true when it changed.
        /// </summary>
        protected bool RaiseAndSetIfChanged<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            return NotifyPropertyChanged(ref field, value, propertyName);
        }

        /// <summary>
        /// Sets the field and raises PropertyChanged when the value differs (the value comes first here).
        /// </summary>
        protected bool CheckForAndInvokeOnPropertyChanged<T>(T value, ref T field, [CallerMemberName] string propertyName = null)
        {
            return SetProperty(ref field, value, propertyName);
        }

        /// <summary>
        /// Tells the bindings that a property changed (the name the Revit selector view models use for OnPropertyChanged).
        /// </summary>
        protected void SendPropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Sets the property that the expression names to the value computed, and notifies its change.
        /// </summary>
        protected void UpdateProperty<T>(Expression<Func<T>> property, Func<T> value)
        {
            var info = (PropertyInfo)((MemberExpression)property.Body).Member;
            info.SetValue(this, value());
            RaisePropertyChanged(info.Name);
        }

        /// <summary>
        /// The permissions of the signed-in user.
        /// </summary>
        protected PermissionsChecker GetPermissionsChecker()
        {
            return new PermissionsChecker(App?.ActiveUser);
        }

        /// <summary>
        /// Ends the search box's completion: its suggestion list is closed when the view changes.
        /// </summary>
        protected void ClearEnterComplete()
        {
            if (App?.SearchBarViewModel != null)
                App.SearchBarViewModel.IsSuggestionVisible = false;
        }

        /// <summary>
        /// Writes a message of the view model (e.g. the text of a failure it has shown the user in its own words) to
        /// the program's log.
        /// </summary>
        protected void AddMessage(string message)
        {
            Log.Error(message);
        }

        /// <summary>
        /// True when the first version ("major.minor.build[.revision]", split on its dots) is newer than the second,
        /// comparing every part but the build (the third); a missing part counts as 0.
        /// </summary>
        protected bool CompareVersionsExceptBuildFromVersionNumbers(string[] newVersion, string[] currentVersion)
        {
            for (int i = 0; i < Math.Max(newVersion.Length, currentVersion.Length); i++)
            {
                if (i == 2)
                {
                    continue;
                }
                int newPart = i < newVersion.Length ? int.Parse(newVersion[i]) : 0;
                int currentPart = i < currentVersion.Length ? int.Parse(currentVersion[i]) : 0;
                if (newPart != currentPart)
                {
                    return newPart > currentPart;
                }
            }
            return false;
        }
    }
}
