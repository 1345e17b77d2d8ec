/*
 * Compares the installed version with versions reported by the app client, then downloads and
 * launches a newer MSI installer. The installer path is fixed at construction, in an installers
 * subfolder of the current user's temp folder or of the system temp path. VersionCheck turns the
 * minimum-supported and latest-version queries into an UpdateType. UpdateAsync clears any old
 * installer, asks the client for a download address and saves the file there, and the
 * download-completed handler then starts it.
 */
namespace TELBEZO.Hive.Cms {
    using TELBEZO.Hive.Cms.Clients;
    using TELBEZO.Hive.Cms.ViewModels;
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Net;

    public class AppUpdater : IAppUpdater {

        #region Fields

        private readonly IApplicationState _app;
        private readonly IAppClient _appClient;
        private readonly string _installerFilePath;
        private readonly string _installerFolderPath;
        private ProgressViewModel _progressViewModel;

        #endregion Fields

        #region Constructors

        public AppUpdater(IApplicationState app, IAppClient appClient) {
            _app = app;
            _appClient = appClient;
            // Falls back to the system temp directory when there is no current user or that user
            // has no temp folder, so the path is never built from null.
            _installerFilePath = Path.Combine(
                _app.CurrentUser?.TempFolder ?? Path.GetTempPath(),
                "installers",
                Constants.INSTALL_FILE_NAME + ".msi"
            );
            _installerFolderPath = Path.GetDirectoryName(_installerFilePath);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// With an installed version of 2.0 and a cloud minimum of 2.1, the test 2.1 &lt;= 2.0 is
        /// false, so the version is unsupported. This query uses ToolRootPath, while the
        /// latest-version queries use CloudToolRootPath.
        /// </summary>
        public async Task<bool> IsSupportedVersionAsync() {
            Version cloudVersion = await _appClient.GetMinimumSupportedVersion(
                _app.CurrentUser,
                _app.ToolRootPath,
                ToolVersions.IMPORTERVERSIONFILENAME
            );
            return ( cloudVersion <= Constants.VERSION );
        }

        public async Task<bool> IsUpdateAvailableAsync() {
            Version cloudVersion = await _appClient.GetLatestVersion(
                _app.CurrentUser,
                _app.CloudToolRootPath,
                ToolVersions.IMPORTERVERSIONFILENAME
            );

            return ( cloudVersion > Constants.VERSION );
        }

        public Version InstalledVersionNumber => Constants.VERSION;

        public Version UpdateVersionNumber { get; private set; }

        public bool CheckNetworkUpdates() {
            try {
                // Blocks on the async query from a thread-pool thread. Any failure is logged and
                // returned as false, and UpdateVersionNumber keeps its previous value.
                UpdateVersionNumber = Task.Run(() => _appClient.GetLatestVersion(
                    _app.CurrentUser,
                    _app.CloudToolRootPath,
                    ToolVersions.IMPORTERVERSIONFILENAME
                )).GetAwaiter().GetResult();
                return true;
            }
            catch ( Exception ex ) {
                Logger.Debug(new { CheckNetworkUpdates = ex.Message });
                return false;
            }
        }

        public UpdateType VersionCheck() {
            // The minimum check runs first, so an unsupported version returns Mandatory without
            // asking for the latest version. Exceptions from either query are not caught here and
            // reach the caller.
            if ( !Task.Run(IsSupportedVersionAsync).GetAwaiter().GetResult() ) {
                return UpdateType.Mandatory;
            }

            return Task.Run(IsUpdateAvailableAsync).GetAwaiter().GetResult() ? UpdateType.Optional : UpdateType.None;
        }

        public void PrepareForUpdate(bool mandatory) {
            CreateInstallerFolder();
            // When mandatory is set, an old installer that survives deletion raises an IOException
            // instead of being silently kept.
            DeleteInstallerIfExists(mandatory);
        }

        public Task InstallLatestVersion() => UpdateAsync();

        public async Task UpdateAsync() {
            CreateInstallerFolder();
            DeleteInstallerIfExists(false);

            string installer = await _appClient.GetInstallerFile(
                _app.CurrentUser,
                _app.CloudToolRootPath,
                Constants.INSTALL_FILE_NAME + ".msi"
            );
            // A null or empty address means there is nothing to download, so the method returns
            // before any WebClient is created.
            if ( string.IsNullOrEmpty(installer) ) {
                return;
            }

            var client = new WebClient();
            // Handlers are attached before the download starts, because the completed handler is
            // what launches the installer.
            client.DownloadProgressChanged += WebClient_DownloadProgressChanged;
            client.DownloadFileCompleted += WebClient_DownloadFileCompleted;

            // Throws UriFormatException if the client returns a non-empty string that is not a
            // valid absolute URI.
            var source = new Uri(installer);

            Logger.Debug(new { _installerFilePath, installer });
            await client.DownloadFileTaskAsync(
                source,
                _installerFilePath
            );

            //Hide Progress
            _progressViewModel?.Dispose();
        }

        private void CreateInstallerFolder() {
            if ( !Directory.Exists(_installerFolderPath) ) {
                Directory.CreateDirectory(_installerFolderPath);
            }
        }

        /// <summary>
        /// The existence check after deleting runs only when validation is requested. Otherwise a
        /// delete that leaves the file in place passes silently, unless File.Delete throws.
        /// </summary>
        private void DeleteInstallerIfExists(bool validateIfDeleted) {
            if ( File.Exists(_installerFilePath) ) {
                File.Delete(_installerFilePath);
                if ( validateIfDeleted && File.Exists(_installerFilePath) ) {
                    throw new IOException("Failed to delete installer.");
                }
            }
        }

        private void Install() {
            var process = new Process();
            process.StartInfo.FileName = _installerFilePath;
            // The format string has no placeholders, so String.Format returns "/validate"
            // unchanged.
            process.StartInfo.Arguments = String.Format(
                CultureInfo.InvariantCulture,
                "/validate"
            );
            process.Start();

            // The installer file is removed only if the process has already exited when this check
            // runs. Otherwise it stays on disk until the next call to DeleteInstallerIfExists.
            if ( process.HasExited ) {
                process.Close();
                DeleteInstallerIfExists(true);
            }
        }

        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e) {
            if ( e.Error != null || e.Cancelled ) {
                return; // a failed download has no installer to run; UpdateAsync throws its error
            }
            // Show Progress
            if ( _progressViewModel != null ) {
                _progressViewModel.Message = "Installing...";
            }
            Install();
        }

        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
            if ( _progressViewModel == null ) {
                return;
            }
            // Divides the bytes still to come by 128000.0; with 1,280,000 bytes left this gives
            // 10.0.
            _progressViewModel.SecondsRemaining = ( e.TotalBytesToReceive - e.BytesReceived ) / 128000.0;
            // Both bounds are whole kilobytes using truncating division. For example, 2,048,500
            // total bytes gives a maximum of 2000, and the int holds files up to about 2 TB.
            _progressViewModel.ProgressMaximum = (int)( e.TotalBytesToReceive / 1024 );
            _progressViewModel.Progress = (int)( e.BytesReceived / 1024 );
        }

        #endregion Methods
    }
}
