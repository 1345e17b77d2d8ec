using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Threading.Tasks;
using Program.Tests.Account;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;
using Xunit;
using Settings = TELBEZO.Hive.Cms.Properties.Settings;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The About screen's update check (AboutViewModel on the program's AppUpdater and
    /// AppClient, against the CMS server stood in by a TestServer) and help documents, and the local user settings
    /// (UserSettingsViewModel: clear the cache, open the cache folder, save the settings). The documents are opened
    /// by the shell (Process.Start); Mono here has no desktop opener, but it runs a document that is executable, so
    /// the documents beside the program are made small scripts that record that they were opened. The tests change
    /// the user's data folder (XDG_CONFIG_HOME), so they run on their own.
    /// </summary>
    [Collection(nameof(AboutViewModelTests))]
    [CollectionDefinition(nameof(AboutViewModelTests), DisableParallelization = true)]
    public class AboutViewModelTests : IDisposable
    {
        private readonly TestServer _server = new TestServer();
        private readonly string _root;
        private readonly string _temp = Path.Combine(Path.GetTempPath(), "CmsAbout_" + Guid.NewGuid().ToString("N"));
        private readonly HiveCmsHttpClient _http;
        private readonly AuthenticationTools _auth;
        private readonly string _config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public AboutViewModelTests()
        {
            _root = _server.BaseUri.Substring(0, _server.BaseUri.Length - "api".Length);
            _http = new HiveCmsHttpClient(_root + "cms");
            _auth = new AuthenticationTools(_root, TELBEZO.Authentication.Enumerations.AuthenticationEnvironment.Production);
            _auth.SignInAsync(TELBEZO.Authentication.Enumerations.AuthenticationMethod.TELBEZOAccounts).GetAwaiter().GetResult();
            Directory.CreateDirectory(_temp);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_temp, "config"));
        }

        public void Dispose()
        {
            foreach (var document in Documents)
            {
                File.Delete(document);
            }
            var folder = Path.GetDirectoryName(HiveConstants.EULA);
            if (Directory.Exists(folder) && !Directory.EnumerateFileSystemEntries(folder).Any())
            {
                Directory.Delete(folder);
            }
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _config);
            _http.Dispose();
            _server.Dispose();
            try { Directory.Delete(_temp, true); } catch (IOException) { }
        }

        private static void Chmod(string file)
        {
            using (var chmod = System.Diagnostics.Process.Start("chmod", "+x \"" + file + "\"")) { chmod.WaitForExit(); }
        }

        private static readonly string[] Documents =
            { HiveConstants.HiveUserGuideFullPath, HiveConstants.HiveUserGuideVideosConfigPath, HiveConstants.ReleaseNotesFullPath, HiveConstants.EULA };

        /// <summary>
        /// The documents beside the program, each a script that records its own path when it is run.
        /// </summary>
        private void WriteDocuments()
        {
            foreach (var document in Documents)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(document));
                File.WriteAllText(document, "#!/bin/sh\necho \"$0\" >> '" + Path.Combine(_temp, "opened.txt") + "'\n");
                Chmod(document);
            }
        }

        /// <summary>
        /// What the shell was asked to open, once it has been (the opener runs as a process of its own).
        /// </summary>
        private string[] Opened(int count)
        {
            var file = Path.Combine(_temp, "opened.txt");
            for (int i = 0; i < 100 && (!File.Exists(file) || File.ReadAllLines(file).Length < count); i++)
            {
                Thread.Sleep(50);
            }
            return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
        }

        /// <summary>
        /// The About screen as the program builds it: the updater on the signed-in user's folder and the CMS server.
        /// It has no dialog presenter: IDialogPresenter's members name WPF types (Window), so under Mono no object
        /// can implement it (its proxy cannot be made), and the lines that tell the user throw on the missing one.
        /// </summary>
        private AboutViewModel About() => new AboutViewModel(new AppUpdater(Fake<IApplicationState>.Create(call =>
            call.MethodName == "get_CurrentUser" ? (object)new ActiveUser(Guid.NewGuid(), "a@b.example", "A", false, false, null, null, null) { TempFolder = _temp }
            : call.MethodName == "get_CloudToolRootPath" || call.MethodName == "get_ToolRootPath" ? _root + "cms" : null), new AppClient(_http, _auth)));

        /// <summary>
        /// Runs a command whose handler is async void on a context that records what the handler ends with.
        /// </summary>
        private static async Task<Exception> RunAsync(System.Windows.Input.ICommand command)
        {
            var context = new PostRecorder();
            await context.Run(() => { command.Execute(null); return Task.CompletedTask; });
            return await context.FirstError(TimeSpan.FromSeconds(20));
        }

        // ---- Check for an update from the About screen ----

        [Fact]
        public async Task Update_command_asks_the_cms_server_for_the_latest_version_and_marks_the_newer_one()
        {
            var about = About();
            _server.Reply("\"22.1.0\"");

            var told = await RunAsync(about.UpdateCommand);

            Assert.Equal("/cms/product/app/version", _server.Last.PathAndQuery);
            Assert.True(about.IsUpdateAvailable);
            // Telling the user is the dialog presenter's, which Mono cannot have.
            Assert.IsType<NullReferenceException>(told);
        }

        [Fact]
        public async Task Update_check_same_or_build_only_newer_older_newer_minor_and_refused_versions()
        {
            // Opening the screen: silent when up to date, also when only the build is newer.
            foreach (var version in new[] { "21.0.0", "21.0.9", "20.9.0" })
            {
                var about = About();
                _server.Reply("\"" + version + "\"");
                await about.InitializeViewModelAsync();
                Assert.False(about.IsUpdateAvailable, version);
            }
            Assert.Equal(3, _server.Requests.Count(r => r.PathAndQuery == "/cms/product/app/version"));

            // A newer minor version: the update is shown, then the user is told (the presenter that Mono lacks).
            var newer = About();
            _server.Reply("\"21.1.0\"");
            await Assert.ThrowsAsync<NullReferenceException>(newer.InitializeViewModelAsync);
            Assert.True(newer.IsUpdateAvailable);

            // The Update command when up to date, and when the server refuses: not shown; the user is told it is up to date.
            var current = About();
            _server.Reply("\"21.0.3\"");
            Assert.IsType<NullReferenceException>(await RunAsync(current.UpdateCommand));
            _server.Reply("\"down\"", 500);
            Assert.IsType<NullReferenceException>(await RunAsync(current.UpdateCommand));
            Assert.False(current.IsUpdateAvailable);
        }

        // ---- Open the help documents ----

        [Fact]
        public void Help_commands_open_the_user_guide_videos_and_release_notes_beside_the_program()
        {
            WriteDocuments();
            var about = About();
            about.OpenUserGuideCommand.Execute(null);
            Opened(1);
            about.OpenVideosCommand.Execute(null);
            Opened(2);
            about.OpenReleaseNotesCommand.Execute(null);

            Assert.Equal(new[] { HiveConstants.HiveUserGuideFullPath, HiveConstants.HiveUserGuideVideosConfigPath, HiveConstants.ReleaseNotesFullPath },
                Opened(3));
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documents", "HIVE CMS User Guide.pdf"), HiveConstants.HiveUserGuideFullPath);
        }

        /// <summary>
        /// The EULA is opened only after the yes/no question, which is the dialog presenter's (not under Mono):
        /// the question comes first, and nothing is opened without an answer.
        /// </summary>
        [Fact]
        public void Eula_asks_before_it_opens()
        {
            WriteDocuments();
            Assert.Throws<NullReferenceException>(() => About().OpenEulaCommand.Execute(null));
            Assert.Empty(Opened(1));
        }

        // ---- Local user settings ----

        private static string CacheFolder() => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELBEZO", "HIVE CMS", "Cache");

        [Fact]
        public void Clear_cache_command_empties_the_cache_folder_and_open_cache_folder_shows_it()
        {
            var cache = CacheFolder();
            Assert.StartsWith(Path.Combine(_temp, "config"), cache);
            Directory.CreateDirectory(Path.Combine(cache, "Contents"));
            File.WriteAllBytes(Path.Combine(cache, "Contents", "Door (version 2).rfa"), new byte[1500]);
            File.WriteAllBytes(Path.Combine(cache, "RevitParameterMapping.json"), new byte[540]);
            Assert.Equal("1.99 KB", CustomTasks.GetCacheDirectorySize());
            var settings = new UserSettingsViewModel();

            // Opening a folder needs the desktop's opener, which Mono does not find here.
            Assert.Throws<System.ComponentModel.Win32Exception>(() => settings.OpenCacheFolderCommand.Execute(null));

            settings.ClearCacheCommand.Execute(null);
            for (int i = 0; i < 100 && Directory.EnumerateFileSystemEntries(cache).Any(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(Directory.Exists(cache));
            Assert.Empty(Directory.EnumerateFileSystemEntries(cache));
            Assert.Equal("0 bytes", CustomTasks.GetCacheDirectorySize());
        }

        [Fact]
        public void Cache_size_units_and_clearing_a_cache_that_is_not_there()
        {
            Assert.Equal("0 bytes", CustomTasks.GetCacheDirectorySize());
            CustomTasks.ClearCache();
            Assert.False(Directory.Exists(CacheFolder()));

            Directory.CreateDirectory(CacheFolder());
            File.WriteAllBytes(Path.Combine(CacheFolder(), "a"), new byte[1023]);
            Assert.Equal("1023 bytes", CustomTasks.GetCacheDirectorySize());
            File.WriteAllBytes(Path.Combine(CacheFolder(), "b"), new byte[3 * 1024 * 1024 - 1023]);
            Assert.Equal("3 MB", CustomTasks.GetCacheDirectorySize());
        }

        [Fact]
        public void Save_settings_command_writes_the_edited_settings_and_closes_the_dialog()
        {
            var stored = Settings.Default.PropertyValues.Cast<System.Configuration.SettingsPropertyValue>()
                .Where(v => !v.Property.IsReadOnly && v.Property.Attributes.ContainsKey(typeof(System.Configuration.UserScopedSettingAttribute)))
                .ToDictionary(v => v.Name, v => v.PropertyValue);
            try
            {
                var settings = new UserSettingsViewModel();
                Assert.Equal(new[] { LogFrequency.Daily, LogFrequency.Weekly, LogFrequency.Monthly }, settings.LogFrequencies.ToArray());
                Assert.Equal(Settings.Default.ItemsToDisplayPerPage, settings.ItemsToDisplayPerPage);
                settings.DisplayRevitFamilyTypeSelectorDialog = false;
                settings.DisplayViewSelectorWhenLoadingSheets = false;
                settings.LogFrequency = LogFrequency.Monthly;
                settings.ItemsToDisplayPerPage = 25;
                settings.EnlargePreviewImageOnMouseHover = true;
                settings.PreviewImageSizeInPercentageOnMouseHover = 150;
                settings.NotifyUpdateIsAvailableOnLogin = false;

                settings.SaveSettingsCommand.Execute(null);
                for (int i = 0; i < 100 && settings.DialogResult == null; i++)
                {
                    Thread.Sleep(50);
                }

                Assert.True(settings.DialogResult);
                Settings.Default.Reload();
                Assert.False(Settings.Default.IsFirstRun);
                Assert.False(Settings.Default.DisplayRevitFamilyTypeSelectorDialog);
                Assert.False(Settings.Default.DisplayViewSelectorWhenLoadingSheets);
                Assert.Equal(LogFrequency.Monthly, Settings.Default.LogFrequency);
                Assert.Equal(25, Settings.Default.ItemsToDisplayPerPage);
                Assert.True(Settings.Default.EnlargePreviewImageOnMouseHover);
                Assert.Equal(150, Settings.Default.PreviewImageSizeInPercentageOnMouseHover);
                Assert.False(Settings.Default.NotifyUpdateIsAvailableOnLogin);

                // A new dialog starts from what was saved.
                var again = new UserSettingsViewModel();
                Assert.Equal(LogFrequency.Monthly, again.LogFrequency);
                Assert.Equal(150, again.PreviewImageSizeInPercentageOnMouseHover);
            }
            finally
            {
                foreach (var value in stored)
                {
                    Settings.Default[value.Key] = value.Value;
                }
                Settings.Default.Save();
            }
        }
    }
}
