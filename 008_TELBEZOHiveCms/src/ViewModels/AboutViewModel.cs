/*
 * Backs the About screen: it checks whether a newer installer version is available and exposes
 * commands that open the user guide, its videos, the release notes and the licence agreement. The
 * constructor creates each command once, and each command wraps one private method. The document
 * commands pass a path or address from HiveConstants to Process.Start. The update check runs when
 * the view model is initialized, where it only speaks up if an update exists, and again on demand
 * through UpdateCommand, which also reports when the app is current. Both checks write to the
 * bindable IsUpdateAvailable flag.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Properties;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class AboutViewModel : ViewModelBase
    {
        #region Private Fields

        private readonly IAppUpdater _appUpdater;
        private bool _isUpdateAvailable = false;
        private readonly ICommand _updateCommand;
        private readonly ICommand _openVideosCommand;
        private readonly ICommand _openUserGuideCommand;
        private readonly ICommand _openReleaseNotesCommand;
        private readonly ICommand _openEulaCommand;

        #endregion

        #region Public Properties
        
        /// <summary>
        /// Raises PropertyChanged only when the value really changes, so repeated checks that find
        /// the same update do not re-notify the view.
        /// </summary>
        public bool IsUpdateAvailable
        {
            get => _isUpdateAvailable;
            set
            {
                if (_isUpdateAvailable != value)
                {
                    _isUpdateAvailable = value;
                    this.OnPropertyChanged(nameof(IsUpdateAvailable));
                }
            }
        }

        /// <summary>
        /// Update command exposed to the view
        /// </summary>
        public ICommand UpdateCommand => _updateCommand;

        /// <summary>
        /// Open user guide videos
        /// </summary>
        public ICommand OpenVideosCommand => _openVideosCommand;

        /// <summary>
        /// Open user guide documentation
        /// </summary>
        public ICommand OpenUserGuideCommand => _openUserGuideCommand;

        /// <summary>
        /// Open release notes documentation for current app version
        /// </summary>
        public ICommand OpenReleaseNotesCommand => _openReleaseNotesCommand;

        /// <summary>
        /// Open End User License Agreement (EULA) documentation
        /// </summary>
        public ICommand OpenEulaCommand => _openEulaCommand;

        #endregion

        public AboutViewModel(IAppUpdater appUpdater)
        {
            _appUpdater = appUpdater;
            _updateCommand = new RelayCommand(Update);
            _openVideosCommand = new RelayCommand(OpenVideos);
            _openUserGuideCommand = new RelayCommand(OpenUserGuide);
            _openReleaseNotesCommand = new RelayCommand(OpenReleaseNotes);
            _openEulaCommand = new RelayCommand(OpenEula);
        }

        #region Private Methods

        /// <summary>
        /// Open end-user license agreement (EULA) document
        /// </summary>
        private void OpenEula()
        {
            // The licence is opened only after the user confirms the dialog; answering No starts
            // nothing.
            if (this.ShowConfirmationMessageDialog(Texts.HiveUsers_End_User_License_Text, Texts.EULA_Confirm_Message, Texts.Yes, Texts.No))
            {
                Process.Start(HiveConstants.EULA);
            }
        }

        /// <summary>
        /// Open release notes document
        /// </summary>
        private void OpenReleaseNotes()
        {
            Process.Start(HiveConstants.ReleaseNotesFullPath);
        }

        /// <summary>
        /// Open user guide
        /// </summary>
        private void OpenUserGuide()
        {
            Process.Start(HiveConstants.HiveUserGuideFullPath);
        }

        /// <summary>
        /// Open user guide helper videos
        /// </summary>
        private void OpenVideos()
        {
            Process.Start(HiveConstants.HiveUserGuideVideosConfigPath);
        }

        public override async Task InitializeViewModelAsync()
        {
            // CheckNetworkUpdates runs on a worker thread so the UI thread is not blocked while
            // the network is queried. When it returns false, the version is treated as null and no
            // message is shown.
            var installerInformation = await Task.Run(() => _appUpdater.CheckNetworkUpdates()) ? _appUpdater.UpdateVersionNumber : null;
            if (installerInformation != null
                && this.CompareVersionsExceptBuildFromVersionNumbers(installerInformation.ToString().Split('.'), _appUpdater.InstalledVersionNumber.ToString().Split('.')))
            {
                IsUpdateAvailable = true;
                // The available version number is formatted into the message text through its
                // ToString.
                DialogPresenter.ShowMessageDialog(string.Format(Texts.Hive_Update_Available, installerInformation), Texts.Version_Control_Message);
            }

        }

        /// <summary>
        /// Logic to update Hive to latest version
        /// </summary>
        private async void Update()
        {
            // Check if Hive has an available update
            var installerInformation = await Task.Run(() => _appUpdater.CheckNetworkUpdates()) ? _appUpdater.UpdateVersionNumber : null;
            // This is the same check as InitializeViewModelAsync, but it is started by the user,
            // so both outcomes are reported in a dialog.
            if (installerInformation != null
                && this.CompareVersionsExceptBuildFromVersionNumbers(installerInformation.ToString().Split('.'), _appUpdater.InstalledVersionNumber.ToString().Split('.')))
            {
                IsUpdateAvailable = true;
                DialogPresenter.ShowMessageDialog(string.Format(Texts.Hive_Update_Available, installerInformation), Texts.Version_Control_Message);
            }
            else
            {
                // A network check that returns false also ends here, because it yields a null
                // version, so it is reported as up to date.
                DialogPresenter.ShowMessageDialog(Texts.Hive_Up_To_Date, Texts.Version_Control_Message);
            }
        }

        #endregion
    }
}
