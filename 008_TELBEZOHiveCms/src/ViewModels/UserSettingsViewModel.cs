/*
 * Binds a settings panel to the application's stored user settings and three cache and save
 * commands. The constructor copies each stored value into a field. The bound properties read and
 * write only those fields, so nothing is stored until the save command writes them all back, saves
 * and closes the view. Opening the view measures the cache size, which enables the clear-cache
 * command.
 */
using TELBEZO.Client.Shared;
using TELBEZO.Hive.Cms.Properties;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Util.LoggingTools;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class UserSettingsViewModel : ViewModelBase
    {
        private string _cacheInfo;
        /// <summary>
        /// Stays false until UpdateCacheInfo runs, so the clear-cache command is disabled until the
        /// cache has been measured.
        /// </summary>
        private bool _canClearCache;
        private bool _displayRevitFamilyTypeSelectorDialog;
        private bool _displayViewSelectorWhenLoadingSheets;
        /// <summary>
        /// Filled once in the constructor with every LogFrequency value, as the choices for the
        /// LogFrequency selection.
        /// </summary>
        private readonly List<LogFrequency> _logFrequencies;
        private LogFrequency _logFrequency;
        private readonly ICommand _clearCacheCommand;
        private int _itemsToDisplayPerPage;
        private bool _enlargePreviewImageOnMouseHover;
        private int _previewImageSizeInPercentageOnMouseHover;
        private bool _notifyUpdateIsAvailableOnLogin;
        private readonly ICommand _openCacheFolderCommand;
        private readonly ICommand _saveSettingsCommand;

        public bool DisplayRevitFamilyTypeSelectorDialog { get => _displayRevitFamilyTypeSelectorDialog; set => _displayRevitFamilyTypeSelectorDialog = value; }
        public bool DisplayViewSelectorWhenLoadingSheets { get => _displayViewSelectorWhenLoadingSheets; set => _displayViewSelectorWhenLoadingSheets = value; }
        public string CacheInfo { get => _cacheInfo; set => _cacheInfo = value; }
        public bool CanClearCache { get => _canClearCache; set => _canClearCache = value; }
        public List<LogFrequency> LogFrequencies => _logFrequencies;
        public LogFrequency LogFrequency { get => _logFrequency; set => _logFrequency = value; }
        public ICommand ClearCacheCommand => _clearCacheCommand;
        public int ItemsToDisplayPerPage { get => _itemsToDisplayPerPage; set => _itemsToDisplayPerPage = value; }
        public bool EnlargePreviewImageOnMouseHover { get => _enlargePreviewImageOnMouseHover; set => _enlargePreviewImageOnMouseHover = value; }
        public int PreviewImageSizeInPercentageOnMouseHover { get => _previewImageSizeInPercentageOnMouseHover; set => _previewImageSizeInPercentageOnMouseHover = value; }
        public bool NotifyUpdateIsAvailableOnLogin { get => _notifyUpdateIsAvailableOnLogin; set => _notifyUpdateIsAvailableOnLogin = value; }
        public ICommand OpenCacheFolderCommand => _openCacheFolderCommand;
        public ICommand SaveSettingsCommand => _saveSettingsCommand;

        /// <summary>
        /// Starts from the stored settings and lists the log frequencies to choose from.
        /// </summary>
        public UserSettingsViewModel()
        {
            // The list must exist before PopulateLogFrequencies runs, because that method adds
            // through the LogFrequencies property.
            _logFrequencies = new List<LogFrequency>();
            PopulateLogFrequencies();
            _displayRevitFamilyTypeSelectorDialog = Settings.Default.DisplayRevitFamilyTypeSelectorDialog;
            _displayViewSelectorWhenLoadingSheets = Settings.Default.DisplayViewSelectorWhenLoadingSheets;
            _logFrequency = Settings.Default.LogFrequency;
            _itemsToDisplayPerPage = Settings.Default.ItemsToDisplayPerPage;
            _enlargePreviewImageOnMouseHover = Settings.Default.EnlargePreviewImageOnMouseHover;
            _previewImageSizeInPercentageOnMouseHover = Settings.Default.PreviewImageSizeInPercentageOnMouseHover;
            _notifyUpdateIsAvailableOnLogin = Settings.Default.NotifyUpdateIsAvailableOnLogin;
            // The clear-cache command asks CanExecuteClearCache whether it may run; the other two
            // commands can always run.
            _clearCacheCommand = new RelayCommand(ClearCache, CanExecuteClearCache);
            _openCacheFolderCommand = new RelayCommand(OpenCacheFolder);
            _saveSettingsCommand = new RelayCommand(SaveSettings);
        }

        /// <summary>
        /// Opening the view measures the cache.
        /// </summary>
        public override Task InitializeViewModelAsync()
        {
            // The cache is measured before the base initialization task is returned.
            UpdateCacheInfo();
            return base.InitializeViewModelAsync();
        }

        private void PopulateLogFrequencies()
        {
            // Enum.GetValues returns the values sorted by their underlying numbers, so the list
            // follows that order.
            foreach (LogFrequency logFrequency in Enum.GetValues(typeof(LogFrequency)))
            {
                LogFrequencies.Add(logFrequency);
            }
        }

        /// <summary>
        /// Starts the clear on a background task and returns at once without waiting for it; the
        /// shown cache size is not measured again afterwards.
        /// </summary>
        private void ClearCache() => Task.Factory.StartNew(() => CustomTasks.ClearCache());

        private string GetCacheFolderPath() => Core.Configuration.CacheFolderPath;

        /// <summary>
        /// With UseShellExecute set, the folder path is handed to the shell, which opens the folder
        /// instead of trying to run the path as a program.
        /// </summary>
        private void OpenCacheFolder() => Process.Start(new ProcessStartInfo()
        {
            FileName = GetCacheFolderPath(),
            UseShellExecute = true
        });

        /// <summary>
        /// Async void, so the parameterless relay command can call it directly.
        /// </summary>
        private async void SaveSettings()
        {
            // Any save from this panel marks the first run as done.
            Settings.Default.IsFirstRun = false;
            Settings.Default.DisplayRevitFamilyTypeSelectorDialog = DisplayRevitFamilyTypeSelectorDialog;
            Settings.Default.DisplayViewSelectorWhenLoadingSheets = DisplayViewSelectorWhenLoadingSheets;
            Settings.Default.LogFrequency = LogFrequency;
            Settings.Default.ItemsToDisplayPerPage = ItemsToDisplayPerPage;
            Settings.Default.EnlargePreviewImageOnMouseHover = EnlargePreviewImageOnMouseHover;
            Settings.Default.PreviewImageSizeInPercentageOnMouseHover = PreviewImageSizeInPercentageOnMouseHover;
            Settings.Default.NotifyUpdateIsAvailableOnLogin = NotifyUpdateIsAvailableOnLogin;
            // Saving runs off the calling thread, and the view closes only after the save has
            // finished; false passes the view as not canceled.
            await Task.Run(() => Settings.Default.Save());
            Close(false);
        }

        private void UpdateCacheInfo()
        {
            // The directory size is computed on the calling thread before the text is set.
            UpdateProperty(() => CacheInfo, () => $"Size of all cache dirs: {CustomTasks.GetCacheDirectorySize()}");
            UpdateProperty(() => CanClearCache, () => true);
            // Makes WPF query CanExecute again, so the clear-cache button picks up the new
            // CanClearCache value without waiting for other input.
            CommandManager.InvalidateRequerySuggested();
        }

        private bool CanExecuteClearCache()
        {
            return _canClearCache;
        }
    }
}
