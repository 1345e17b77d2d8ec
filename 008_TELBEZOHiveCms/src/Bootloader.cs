/*
 * Runs application startup: it logs the version, shows a splash window, applies any available
 * update and then signs the user in. On success, it copies the signed-in identity into the shared
 * application state. RunAsync fixes the order of these steps, and the splash window stays open
 * through both the update check and sign-in. When sign-in does not succeed, the method returns
 * before the user state, the stored sign-in info or analytics are touched.
 */
using TELBEZO.Accounts.Shared.HiveUser;
using TELBEZO.Analytics.Shared;
using TELBEZO.Authentication;
using TELBEZO.Authentication.Data;
using TELBEZO.Client.Shared;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Model.Constants;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.UI;
using TELBEZO.Util.DebugTools;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace TELBEZO.Hive.Cms
{
    public class Bootloader
    {
        private readonly IApplicationState _app;
        private readonly IAppUpdater _appUpdater;
        private readonly IAuthenticationTools _authenticationTools;

        public Bootloader(IApplicationState app, IAppUpdater appUpdater, IAuthenticationTools authenticationTools)
        {
            _app = app;
            _appUpdater = appUpdater;
            _authenticationTools = authenticationTools;
        }

        /// <summary>
        /// The update check is awaited before sign-in starts, so any update is installed and any
        /// mandatory-update shutdown request is made before the login flow runs.
        /// </summary>
        internal async Task RunAsync()
        {
            LogVersionNumber();

            IWindow window = new SplashScreenWindow();
            window.Show();
            window.Update();

            await CheckForMandatoryUpdateAsync();
            await SignInAsync();

            window.Close();
        }

        private void LogVersionNumber()
        {
            // The network version is logged only when network updates are enabled and the updater
            // reports a version; otherwise only the installed version is logged.
            if (_appUpdater.CheckNetworkUpdates() && _appUpdater.UpdateVersionNumber != null)
            {
                Logger.WriteLine(LoggingLevel.Log1, $"CMS Version (Local): {_appUpdater.InstalledVersionNumber}");
                Logger.WriteLine(LoggingLevel.Log1, $"CMS Version (Network): {_appUpdater.UpdateVersionNumber}");
            }
            else
            {
                Logger.WriteLine(LoggingLevel.Log1, $"CMS Version: {_appUpdater.InstalledVersionNumber}");
            }
        }

        private async Task CheckForMandatoryUpdateAsync()
        {
            if (_appUpdater.CheckNetworkUpdates())
            {
                var update = _appUpdater.VersionCheck();

                if (update != UpdateType.NoUpdate)
                {
                    // The updater is told whether the update is mandatory. Only a mandatory update
                    // leads to Close after installing; an optional one lets startup continue to
                    // sign-in.
                    _appUpdater.PrepareForUpdate(update == UpdateType.Mandatory);

                    await _appUpdater.InstallLatestVersion();
                    if (update == UpdateType.Mandatory)
                    {
                        Close();
                    }
                }
            }
        }

        private void Close()
        {
            var currentApplication = System.Windows.Application.Current;
            // Asks the current WPF application to shut down.
            currentApplication.Shutdown();
        }

        private async Task SignInAsync()
        {
            const string clientId = AuthenticationConstants.ClientId;

            var result = await _authenticationTools.LoginAsync(clientId, AuthenticationConstants.AuthenticationServer);

            // The first login attempt runs without the window. NeedCredentials and
            // NeedEmailVerification fall back to the login window, prefilled with the email from
            // that attempt. Any other cause shows an error and ends sign-in.
            switch (result.Cause)
            {
                case AuthenticationResultCause.Successful:
                    break;
                case AuthenticationResultCause.NeedCredentials:
                case AuthenticationResultCause.NeedEmailVerification:
                    result = await _authenticationTools.ShowLoginWindowAsync(clientId, AuthenticationConstants.AuthenticationServer, result.EmailAddress);
                    break;
                default:
                    Notification.ShowError("Error starting CMS Monitor: " + result.Cause, "No free floating license is available. Please try again later.");
                    return;
            }

            // This also checks the login window's result. On failure, the web socket is closed if
            // the tools use one.
            if (result.Cause != AuthenticationResultCause.Successful)
            {
                if (_authenticationTools.UseCmWebSockets)
                {
                    _authenticationTools.CloseWebSocket();
                }
                return;
            }

            // Copies the profile fields and access token into the shared user state.
            _app.User.AccountGuid = result.IdentityProfile.AccountNumber;
            _app.User.Email = result.IdentityProfile.UsernameAssociatedWithProfile;
            _app.User.FirstName = result.IdentityProfile.FirstName;
            _app.User.LastName = result.IdentityProfile.LastName;
            _app.User.FullName = result.IdentityProfile.DisplayName;
            _app.User.AuthToken = result.AccessToken;

            // The account number, username and current UTC time are stored as the last sign-in,
            // and the same identity is handed to analytics.
            var userData = new UserData(result.IdentityProfile.AccountNumber, result.IdentityProfile.UsernameAssociatedWithProfile, DateTime.UtcNow);
            _app.LocalDataProvider.StoreLastSignInInfo(userData);

            AnalyticsService.Instance.SetUser(userData.Guid, userData.Email);

            _app.SetWorkFlowType(result.WorkFlowType);
        }
    }
}
