using System;
using System.Collections.Generic;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.UI;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Util.LoggingTools;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// All user-facing dialogs go through this interface so that view models do not depend on WPF
    /// windows directly.
    /// </summary>
    /// <summary>
    /// A panel of the main window whose opacity follows the state.
    /// </summary>
    public class DialogSurface : NotifyPropertyChanged
    {
        private double _opacity = 1;

        public double Opacity
        {
            get => _opacity;
            set => Set(ref _opacity, value);
        }
    }

    public interface IDialogPresenter
    {
        #region -Events-
        /// <summary>
        /// Raised after a dialog is shown.
        /// </summary>
        event EventHandler DialogShown;
        #endregion

        #region -Properties-
        IApplicationState App { get; set; }

        /// <summary>
        /// The quick-tips panel and the status box that the main window shows; their opacity is set
        /// by the application state.
        /// </summary>
        DialogSurface QuickTips { get; }

        DialogSurface StatusBox { get; }
        #endregion

        #region -API Methods-
        /// <summary>
        /// The return value reports the dialog outcome; the owner window sets the parent of the
        /// modal dialog.
        /// </summary>
        bool ShowDialog(IViewModelBase viewModel, IWindow ownerWindow);

        bool ShowYesNoDialog(string message, string title);

        /// <summary>
        /// A message owned by the given window.
        /// </summary>
        bool ShowDialog(System.Windows.Window ownerWindow, string message, string title);

        void ShowExceptionDialog(Exception ex, string action = null, string title = "HIVE CMS");

        /// <summary>
        /// The return value carries the folder or file the user chose.
        /// </summary>
        string SelectFolder(string lastFolderPath, string description);

        string SelectFile(string selectedFolderPath, string title = "Select File", string filter = null);

        IEnumerable<string> SelectFiles(string selectedFolderPath, bool allowMultiSelect = true, string title = null, string filter = null, System.Windows.Window ownerWindow = null);

        void ShowMessageDialog(string message, string title = "HIVE CMS");

        /// <summary>
        /// anErrorEventIsRequired defaults to true, which may restrict the dialog to logs with an
        /// error event.
        /// </summary>
        void ShowEventLogDialog(EventLoggingDSFunctions eventLoggingDSFunctions, string title=null, bool anErrorEventIsRequired = true);

        /// <summary>
        /// Returns the window so that the caller can close the splash screen when it is done.
        /// </summary>
        IWindow ShowSplashScreen();

        void ShowProgressDialog(ProgressViewModel progressViewModel, IWindow ownerWindow = null);

        string SaveFile(string initialFolderPath, string title = "HIVE CMS", string filter = null);
        #endregion
    }
}
