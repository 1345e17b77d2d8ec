/*
 * Loads an organization's content processor settings through the organization client and lets the
 * view edit them. A command saves the settings back through the same client. RefreshViewModelAsync
 * fetches the settings, or falls back to a fresh object, then re-applies the Revit parameter list
 * through its property setter. That sends the same string to both the settings object and the
 * preview generator settings. The save command sends the current Settings, reports the outcome in
 * a message box and reloads on success.
 */
namespace TELBEZO.Hive.Cms.ViewModels
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Analytics.Shared.Models;
    using Client.Shared;
    using CommandHelpers;
    using Clients;
    using TELBEZO.Authentication;
    using Revit.FamilyPreviewGeneratorUI;
    using Revit.FamilyPreviewGeneratorData;
    using Shared.Exceptions;
    using Shared.Models;
    using Shared.Models.Enums;
    using Util.LoggingTools;
    using System.Threading.Tasks;
    using Revit.Configuration;
    using Shared.StringUtilities;

    public class ContentProcessorSettingsViewModel : ViewModelBase, IContentProcessorSettingsViewModel
    {
        #region Member Variables
        private string _revitParametersToInclude;
        private ContentProcessorSettings _settings;
        private readonly IOrganizationClient _organizationClient;
        private FamilyPreviewGeneratorSettingsViewModel _previewGeneratorSettingsViewModel;
        private readonly ICommand _saveSettingsCommand;
        #endregion

        public ContentProcessorSettingsViewModel(IOrganizationClient organizationClient)
        {
            this._organizationClient = organizationClient;
            this._saveSettingsCommand = new RelayCommand(SaveSettings);
        }

        #region Properties

        public ContentProcessorSettings Settings
        {
            get { return this._settings; }
            // Replacing Settings does not update RevitParametersToInclude; RefreshViewModelAsync
            // does that separately right after assigning.
            set { SetField(ref this._settings, value, "Settings"); }
        }

        /// <summary>
        /// The setter fans one string out to its own field, the current Settings and the preview
        /// generator's FamilyPreviewSettings, skipping whichever holder is null.
        /// </summary>
        public string RevitParametersToInclude
        {
            get { return this._revitParametersToInclude; }
            set
            {
                SetField(ref this._revitParametersToInclude, value, "RevitParametersToInclude");
                if (this._settings != null)
                {
                    this._settings.RevitParametersToInclude = value;
                }

                if(this._previewGeneratorSettingsViewModel != null )
                {
                    this._previewGeneratorSettingsViewModel.FamilyPreviewSettings.RevitParametersToInclude = value;
                }
            }
        }
        public FamilyPreviewGeneratorSettingsViewModel PreviewGeneratorSettingsViewModel
        {
            get
            {
                return this._previewGeneratorSettingsViewModel;
            }
            // Assigning a new preview view model does not copy the current parameter list into it;
            // only later sets of RevitParametersToInclude reach it.
            set
            {
                this._previewGeneratorSettingsViewModel = value;
            }
        }

        public ICommand SaveSettingsCommand { get { return this._saveSettingsCommand; } }
        #endregion

        public override async Task RefreshViewModelAsync()
        {
            await base.RefreshViewModelAsync();

            if ((this.App.ActiveUser?.Organization?.Id).HasValue)
            {
                var contentProcessorSettings = await this._organizationClient.GetContentProcessorSettingsAsync((this.App.ActiveUser?.Organization?.Id).Value);

                // When the server returns null, a new settings object tagged with the active
                // organization's id is used, so a later save still belongs to that organization.
                this.Settings = (contentProcessorSettings == null) ? new ContentProcessorSettings() { OrganizationId = (Guid)(this.App.ActiveUser?.Organization?.Id) } : contentProcessorSettings;
            }
            else
            {
                // Without an organization the settings are blank and carry no organization id.
                this.Settings = new ContentProcessorSettings();
            }
            // Goes through the setter so the loaded string also lands in the preview generator
            // settings.
            this.RevitParametersToInclude = Settings.RevitParametersToInclude;
        }

        async private void SaveSettings() {
            try {
                // This exception is caught below, logged and shown as a failed save.
                if ((this.App.ActiveUser?.Organization?.Id) == null) {
                    throw new Exception("Organization not specified!");
                }

                await this._organizationClient.SaveContentProcessorSettingsAsync((Guid)(this.App.ActiveUser?.Organization?.Id), this.Settings);
                MessageBox.Show("Content Processor settings applied!");

                await this.RefreshViewModelAsync();
            }
            catch (Exception saveSettingsException) {
                // The type is matched exactly, so a subclass of UnauthorizedAccessException falls
                // to the generic branch and is logged.
                if (saveSettingsException.GetType() == typeof(UnauthorizedAccessException)) {
                    MessageBox.Show("The current token doesn't have sufficient rights to save Content Processor settings.");
                }
                else {
                    Log.Error("Saving Content Processor Settings Failed: " + saveSettingsException.Message + "\t" + saveSettingsException.StackTrace);
                    MessageBox.Show("Content Processor settings failed to save!");
                }
            }
        }
    }
}
