using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using TELBEZO.Analytics;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Properties;
using TELBEZO.Hive.Cms.Resources;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Hive.Cms.UI;
using Microsoft.Win32;
using TELBEZO.Hive.Cms.Helpers;
using Unity;
using MessageBox = System.Windows.MessageBox;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// helps marshall the modals to the UI thread
    /// </summary>
    /// <seealso cref="TELBEZO.Hive.Cms.IDialogPresenter" />
    public class DialogPresenter : IDialogPresenter
    {
        /// <summary>
        /// This implementation of the <see cref="IDialogPresenter.DialogShown"/> takes the dialog passed
        /// and marshall's it to the UI Dispatcher using the Application View Model's UI Dispatcher.
        /// </summary>
        public event EventHandler DialogShown;

        /// <summary>
        /// This implementation of the <see cref="IDialogPresenter.App"/> takes the dialog passed
        /// and marshall's it to the UI Dispatcher using the Application View Model's UI Dispatcher.
        /// </summary>
        public IApplicationState App { get; set; }

        public DialogSurface QuickTips { get; } = new DialogSurface();

        public DialogSurface StatusBox { get; } = new DialogSurface();

        public bool ShowDialog(Window ownerWindow, string message, string title)
        {
            var result = ownerWindow != null
                ? MessageBox.Show(ownerWindow, message, title, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK)
                : MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
            DialogShown?.Invoke(this, EventArgs.Empty);
            return result == MessageBoxResult.OK;
        }

        /// <summary>
        /// Shows the splash window; the caller closes it when start-up is done.
        /// </summary>
        public IWindow ShowSplashScreen()
        {
            var splash = new SplashScreenWindow(App);
            splash.Self.Show();
            return splash;
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="ownerWindow">The owner window.</param>
        /// <returns>Wether the result was true or not.</returns>
        public bool ShowDialog(IViewModelBase viewModel, IWindow ownerWindow)
        {
            if (!Views.TryGetValue(viewModel.GetType(), out var makeView))
                throw new NotSupportedException($"No dialog shows a {viewModel.GetType().Name}.");

            var view = makeView(viewModel, ownerWindow);
            viewModel.Window = view;
            DialogShown?.Invoke(this, EventArgs.Empty);
            // A dialog that gives no Self (UserSettingsDialog) is itself the window.
            return (view.Self ?? (Window)view).ShowDialog() == true;
        }

        /// <summary>
        /// The dialog of each view model type that ShowDialog shows.
        /// </summary>
        private static readonly Dictionary<Type, Func<IViewModelBase, IWindow, IWindow>> Views = new Dictionary<Type, Func<IViewModelBase, IWindow, IWindow>>
        {
            { typeof(AboutViewModel), (viewModel, owner) => new Views.AboutDialog(viewModel, owner) },
            { typeof(UserSettingsViewModel), (viewModel, owner) => new Views.UserSettingsDialog((UserSettingsViewModel)viewModel, owner) },
            { typeof(ContentProcessorSettingsViewModel), (viewModel, owner) => new Views.ContentProcessorSettingsDialog((IContentProcessorSettingsViewModel)viewModel, owner) },
            { typeof(DeleteContentViewModel), (viewModel, owner) => new Views.DeleteContentDialog(viewModel, owner) },
            { typeof(EnterContentNameViewModel), (viewModel, owner) => new Views.EnterContentNameDialog(viewModel, owner) },
            { typeof(AddLinkViewModel), (viewModel, owner) => new Views.AddLinkDialog(viewModel, owner) },
            { typeof(AcadContentProcessorViewModel), (viewModel, owner) => new Views.AcadContentProcessorDialog((IAcadContentProcessorViewModel)viewModel, owner) },
            { typeof(UpsertContentReviewViewModel), (viewModel, owner) => new Views.ContentReviewDialog(viewModel, owner) },
            { typeof(ContentReviewsViewModel), (viewModel, owner) => new Views.ContentReviewsDialog(viewModel, owner) },
            { typeof(RevitSheetViewsSelectorViewModel), (viewModel, owner) => new Views.RevitSheetViewsSelectorDialog((RevitSheetViewsSelectorViewModel)viewModel, owner) },
            { typeof(SelectRevitProjectElementsViewModel), (viewModel, owner) => new Views.SelectRevitProjectElementsDialog((ISelectRevitProjectElementsViewModel)viewModel, owner) },
            { typeof(RevitProjectElementSelectorViewModel), (viewModel, owner) => new Views.RevitProjectElementSelectorDialog(viewModel, owner) },
            { typeof(OpenRevitProjectViewModel), (viewModel, owner) => new Views.OpenRevitProjectDialog(viewModel, owner) },
            { typeof(ContentVersionSelectorViewModel), (viewModel, owner) => new Views.ContentVersionSelectorDialog(viewModel, owner) },
            { typeof(FeedbackViewModel), (viewModel, owner) => new Views.FeedbackDialog((FeedbackViewModel)viewModel, owner) },
            { typeof(GroupSelectorViewModel), (viewModel, owner) => new Views.GroupSelectorDialog((GroupSelectorViewModel)viewModel, owner) },
            { typeof(UserSelectorViewModel), (viewModel, owner) => new Views.UserSelectorDialog((UserSelectorViewModel)viewModel, owner) },
            { typeof(InviteUsersViewModel), (viewModel, owner) => new Views.InviteUserWindow((InviteUsersViewModel)viewModel, owner) },
            { typeof(SaveSearchViewModel), (viewModel, owner) => new Views.SaveSearchDialog((SaveSearchViewModel)viewModel, owner) },
            { typeof(ConfigureHomeViewModel), (viewModel, owner) => new Views.ConfigureHomeDialog((ConfigureHomeViewModel)viewModel, owner) },
            { typeof(AcadCommandMacroViewModel), (viewModel, owner) => new Views.AddAcadCommandMacroDialog((AcadCommandMacroViewModel)viewModel, owner) },
            { typeof(SelectLispElementViewModel), (viewModel, owner) => new Views.SelectLispElementDialog((SelectLispElementViewModel)viewModel, owner) },
            { typeof(AcadContentTypeSelectorViewModel), (viewModel, owner) => new Views.AcadContentTypeSelectorDialog(viewModel, owner) },
            { typeof(WelcomeViewModel), (viewModel, owner) => new Views.WelcomeWindow((IWelcomeViewModel)viewModel, owner) },
            { typeof(RevitFamilyTypesSelectorViewModel), (viewModel, owner) => new Views.RevitFamilyTypesSelectorDialog((RevitFamilyTypesSelectorViewModel)viewModel, owner) },
        };

        /// <summary>
        /// Shows the event log dialog.
        /// </summary>
        /// <param name="eventLoggingDSFunctions">The event logging ds functions.</param>
        /// <param name="title">The title.</param>
        public void ShowEventLogDialog(Util.LoggingTools.EventLoggingDSFunctions eventLoggingDSFunctions, string title = null, bool anErrorEventIsRequired = true)
        {
            this.ShowEventLogDialog(new EventLogViewModel(UnitySingleton.Instance.Resolve<ILogger>(), eventLoggingDSFunctions, title), anErrorEventIsRequired);
        }

        /// <summary>
        /// Shows the event log dialog.
        /// </summary>
        /// <param name="eventLogViewModel">The event log view model.</param>
        /// <param name="anErrorEventIsRequired">if set to <c>true</c> [an error event is required].</param>
        private void ShowEventLogDialog(EventLogViewModel eventLogViewModel, bool anErrorEventIsRequired = true)
        {
            // With anErrorEventIsRequired nothing is shown unless the log holds an error (or exception) event.
            if (anErrorEventIsRequired && eventLogViewModel.ErrorMessageCount == 0)
                return;

            var dialog = new Views.EventLogDialog(eventLogViewModel, System.Windows.Application.Current?.MainWindow);
            DialogShown?.Invoke(this, EventArgs.Empty);
            dialog.ShowDialog();
        }

        /// <summary>
        /// Shows the message dialog.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="title">The title.</param>
        public void ShowMessageDialog(string message, string title = "HIVE CMS")
        {
            // The OK default result means pressing Enter or closing the box just dismisses it.
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
        }

        /// <summary>
        /// Shows the yes no dialog.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="title">The title.</param>
        /// <returns>Whether or not the dialog returned Yes</returns>
        public bool ShowYesNoDialog(string message, string title)
        {
            // The default is No, so pressing Enter or dismissing the box counts as a refusal to a
            // warning prompt.
            var result = MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
            
            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Shows the exception dialog.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <param name="action">The action.</param>
        /// <param name="title">The title.</param>
        public void ShowExceptionDialog(Exception ex, string action = null, string title = "HIVE CMS")
        {
            // The error is logged before the modal box is shown, so the log entry exists even
            // while the box blocks.
            this.LogError(ex, action);
            // A missing inner exception shows as an empty line rather than the word null.
            this.ShowMessageDialog($"Action: {action}\n\nException: {ex.Message}\n\nInnerException: {ex.InnerException?.Message ?? ""}", title);
        }

        /// <summary>
        /// Shows the progress dialog.
        /// </summary>
        /// <param name="progressViewModel">The progress view model.</param>
        /// <param name="ownerWindow">The owner window.</param>
        public void ShowProgressDialog(ProgressViewModel progressViewModel, IWindow ownerWindow = null)
        {
            // Shown without blocking: the operation goes on and ends the progress (Dispose), which closes the dialog.
            if (progressViewModel.IsCompleted)
                return;

            var dialog = new Views.ProgressDialog(progressViewModel, ownerWindow);
            progressViewModel.Window = dialog;
            progressViewModel.Completed += (sender, e) => dialog.Dispatcher.BeginInvoke(new Action(dialog.Close));
            dialog.Show();
            DialogShown?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Selects the folder.
        /// </summary>
        /// <param name="lastFolderPath">The last folder path.</param>
        /// <param name="description">The description.</param>
        /// <returns>selected file path if successful</returns>
        public string SelectFolder(string lastFolderPath, string description)
        {
            // lastFolderPath is not applied, so the dialog opens at its own default folder.
            using (var dlg = new FolderBrowserDialog())
            {
                dlg.Description = description;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    return dlg.SelectedPath;
                }
            }

            // Null means the user cancelled.
            return null;
        }

        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <param name="initialFolderPath">The initial folder path.</param>
        /// <param name="title">The title.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>Selected file path if successful</returns>
        public string SaveFile(string initialFolderPath, string title = "HIVE CMS", string filter = null)
        {
            var dialog = new SaveFileDialog();
            if (title != null)
                dialog.Title = title;
            if (initialFolderPath != null)
                dialog.InitialDirectory = initialFolderPath;
            if (filter != null)
                dialog.Filter = filter;

            // ShowDialog returns a nullable bool, so the comparison with true treats both false
            // and null as a cancel.
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        /// <summary>
        /// Selects the file.
        /// </summary>
        /// <param name="selectedFolderPath">The selected folder path.</param>
        /// <param name="title">The title.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>the selected folder path</returns>
        public string SelectFile(string selectedFolderPath, string title = "Select File", string filter = null)
        {
            // On cancel SelectFiles returns a list holding one null, so this returns null rather
            // than throwing.
            return this.SelectFiles(selectedFolderPath, false, title, filter).FirstOrDefault();
        }

        /// <summary>
        /// Selects the files.
        /// </summary>
        /// <param name="selectedFolderPath">The selected folder path.</param>
        /// <param name="allowMultiSelect">if set to <c>true</c> [allow multi select].</param>
        /// <param name="title">The title.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="ownerWindow">The owner window.</param>
        /// <returns>A collection of files that were picked.</returns>
        public IEnumerable<string> SelectFiles(string selectedFolderPath, bool allowMultiSelect = true, string title = null, string filter = null, Window ownerWindow = null)
        {
            string[] files = null;
            var dialog = new OpenFileDialog();
            {
                if (title != null)
                    dialog.Title = title;
                if (selectedFolderPath != null)
                    dialog.InitialDirectory = selectedFolderPath;
                if (filter != null)
                    dialog.Filter = filter;
                dialog.Multiselect = allowMultiSelect;

            };

            // ownerWindow is not passed on, so the dialog is owned by the active window.
            if (dialog.ShowDialog() == true)
            {
                files = dialog.FileNames;
                return files.ToList(); ;
            }
            else
            {
                // A cancel gives a single null entry, never an empty list, so callers that loop
                // over the result must skip nulls.
                return new List<string>() { null };
            }

        }
    }
}
