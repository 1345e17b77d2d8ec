using TELBEZO.Client.Shared;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Interfaces;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Revit.Configuration;
using TELBEZO.Revit.Configuration.Library;
using TELBEZO.Revit.Configuration.Parameter;
using TELBEZO.Revit.Configuration.ParameterMapping;
using TELBEZO.Util.LoggingTools;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Drives the welcome screen: creates a temporary linked library and only allows moving to
    /// content processing once the linked libraries database file exists.
    /// </summary>
    public class WelcomeViewModel : ViewModelBase, IWelcomeViewModel
    {
        private readonly IContentProcessorSettingsViewModel _contentProcessorSettingsViewModel;
        private bool _isLibraryCreated;
        private WelcomeScreen _activeScreen;
        private readonly string _welcomeTitle;
        private bool _redirectToAddContent;
        private readonly ICommand _changeViewCommand;
        private readonly ICommand _addContentCommand;
        private readonly ICommand _createLibraryCommand;
        private readonly ICommand _showOrganizationSettingsCommand;
        private readonly ICommand _showContentProcessorSettingsCommand;

        public WelcomeScreen ActiveScreen { get => _activeScreen; set => _activeScreen = value; }
        public bool IsLibraryCreated { get => _isLibraryCreated; set => _isLibraryCreated = value; }
        public string WelcomeTitle => _welcomeTitle;
        public bool RedirectToAddContent { get => _redirectToAddContent; private set => _redirectToAddContent = value; }
        public ICommand ChangeViewCommand => _changeViewCommand;
        public ICommand AddContentCommand => _addContentCommand;
        public ICommand CreateLibraryCommand => _createLibraryCommand;
        public ICommand ShowOrganizationSettingsCommand => _showOrganizationSettingsCommand;
        public ICommand ShowContentProcessorSettingsCommand => _showContentProcessorSettingsCommand;

        private void ShowContentProcessorSettings() => OpenViewModelInPanelContainer(_contentProcessorSettingsViewModel, ContentType.ContentProcessorSettings);

        private void ShowOrganizationSettings()
        {
            // A fresh view model with a null argument is created on every call, so organization
            // settings never share state with the injected content processor settings view model.
            IViewModelBase viewModel = new ContentProccessorSettingsViewModel(null);
            OpenViewModelInPanelContainer(viewModel, ContentType.OrganizationSettings);
        }

        private void CreateLibrary()
        {
            try
            {
                // The cache is deleted before the new linked library is created; any failure later
                // in the try block leaves the cache already emptied.
                Core.Configuration.DeleteCache();
                LibraryInfo libraryInfo = LibraryManager.CreateTemporaryLinkedLibrary();
                // The mapping file is read from the cache folder after it was just cleared, so it
                // must be recreated by the library creation step or File.ReadAllText throws and
                // the error is shown to the user.
                string path = Path.Combine(Core.Configuration.CacheFolderPath, "RevitParameterMapping.json");
                string jsonString = File.ReadAllText(path);
                var containers = ParameterContainerCollection.Deserialize(jsonString);
                var allImportedParameters = new List<Parameter>();
                foreach (var container in containers)
                {
                    foreach (var family in container.Value.Families)
                    {
                        foreach (var parameter in family.Parameters)
                        {
                            // Only parameters flagged as imported, across every container and
                            // family, feed the mapping collection; an empty list is still passed
                            // on.
                            if (parameter.IsImported)
                            {
                                allImportedParameters.Add(parameter);
                            }
                        }
                    }
                }

                ParameterMappingCollection.CreateInstance(allImportedParameters);
                // Subscribed before switching so changes raised during the switch reach this view
                // model.
                libraryInfo.PropertyChanged += LibraryInfo_PropertyChanged;
                CustomTasks.SwitchToLinkedLibrary(libraryInfo);
            }
            catch (Exception exception)
            {
                System.Windows.MessageBox.Show(exception.Message);
                Debug.WriteLineIf(Core.TracingSourceLevels[typeof(CrudLibrariesViewModel).FullName].TraceError, exception.Message);
                AnalyticsHelper.LogError(exception);
            }
        }

        private bool CanAddContent()
        {
            // Checks the file system on every call, so the result reflects the current disk state
            // rather than a cached flag.
            IsLibraryCreated = File.Exists(Core.Configuration.LinkedLibrariesDatabaseFilePath);

            return IsLibraryCreated;
        }

        private void AddContent()
        {
            if (CanAddContent())
            {
                AppViewModel.Instance.SelectedViewModel = AppViewModel.Instance.ContentProcessorViewModel;
            }
        }

        protected override void Close(bool canceled)
        {
        }

        private void ChangeView(WelcomeScreen screen)
        {
        }
    }
}
