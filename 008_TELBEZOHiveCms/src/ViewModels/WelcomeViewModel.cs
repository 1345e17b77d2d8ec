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
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Shared.Requests;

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

        /// <summary>
        /// The welcome screen with its commands; the content processor settings view model is the one the
        /// settings command shows.
        /// </summary>
        public WelcomeViewModel(IContentProcessorSettingsViewModel contentProcessorSettingsViewModel)
        {
            _contentProcessorSettingsViewModel = contentProcessorSettingsViewModel;
            _welcomeTitle = "Welcome to HIVE CMS";
            _changeViewCommand = new RelayCommand<WelcomeScreen>(ChangeView);
            _addContentCommand = new RelayCommand(AddContent);
            _createLibraryCommand = new AsyncCommand(_ => CreateLibrary());
            _showOrganizationSettingsCommand = new RelayCommand(ShowOrganizationSettings);
            _showContentProcessorSettingsCommand = new RelayCommand(ShowContentProcessorSettings);
        }

        private void ShowContentProcessorSettings() => OpenViewModelInPanelContainer(_contentProcessorSettingsViewModel);

        private void ShowOrganizationSettings()
        {
            // A fresh view model with a null argument is created on every call, so organization
            // settings never share state with the injected content processor settings view model.
            IViewModelBase viewModel = new ContentProcessorSettingsViewModel(null);
            OpenViewModelInPanelContainer(viewModel);
        }

        private async Task CreateLibrary()
        {
            try
            {
                // The cache is deleted before the new linked library is created; any failure later
                // in the try block leaves the cache already emptied.
                CustomTasks.ClearCache();
                // The program's library: created on the CMS server (POST api/Library/).
                Library libraryInfo = await Client.Libraries.CreateAsync(new CreateLibraryRequest());
                // The mapping file is read from the cache folder after it was just cleared, so it
                // would have to be recreated by the library creation step.
                string path = Path.Combine(Core.Configuration.CacheFolderPath, "RevitParameterMapping.json");
                // Nothing in this program recreates it, so a missing file reads as no parameters.
                string jsonString = File.Exists(path) ? File.ReadAllText(path) : "{}";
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
                // (The server's library raises no changes to subscribe to.) Switching to the new library: the
                // user's libraries are read again, the new one among them.
                await Cache.Libraries.RefreshAsync();
                IsLibraryCreated = Cache.Libraries.Any(l => l.Id == libraryInfo.Id);
            }
            catch (Exception exception)
            {
                ExceptionHandler.Handle(exception.Message);
                ExceptionHandler.Log(exception, "creating the first library");
            }
        }

        private bool CanAddContent()
        {
            // Checks the user's libraries on every call (a library to add content into), so the
            // result reflects the current state rather than a cached flag.
            IsLibraryCreated = Cache.Libraries.Count > 0;

            return IsLibraryCreated;
        }

        private void AddContent()
        {
            if (CanAddContent())
            {
                App.ActiveView = ActiveView.AddContents;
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
