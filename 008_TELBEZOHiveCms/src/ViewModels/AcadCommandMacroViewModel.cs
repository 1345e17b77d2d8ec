/*
 * Drives the dialog that turns an AutoCAD block insertion into a named command macro with a
 * preview image. SetAcadCommandMacroInsertValues must be called before the dialog is used: it
 * stores the insert data, builds the -INSERT command string from the data's file path and name,
 * clears the text fields and puts the default preview image in place. The user can then pick
 * another image through UpdatePreviewImageCommand and save through SaveAcadCommandMacroCommand.
 * Saving validates the name, writes the entered values and the image to the object held in
 * CommandMacroInsertData, sets CommandMacroSettingsSaved and closes the dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using TELBEZO.Revit.DashboardData.Models;
using TELBEZO.Hive.Cms.Properties;
using TELBEZO.Hive.Cms.Shared.Commands;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Logging.Shared.Models;
using TELBEZO.Revit.FileReader;
using TELBEZO.Util.Shared.Commands;
using TELBEZO.Util.Shared.Dialogs;
using TELBEZO.Util.Shared.Helpers;
using TELBEZO.Util.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Utils;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class AcadCommandMacroViewModel : ViewModelBase, IAcadCommandMacroViewModel
    {
        // Private fields

        private readonly ICommand _updatePreviewImageCommand;
        private readonly ICommand _saveAcadCommandMacroCommand;

        /// <summary>
        /// Set by SetAcadCommandMacroInsertValues and filled in on save; its property setter raises
        /// no change notification.
        /// </summary>
        private TELBEZO.Hive.Cms.Shared.Acad.Models.CommandMacroInsertData _commandMacroInsertData;
        private byte[] _commandMacroPreviewImage;
        private string _commandMacroName;
        private string _commandMacroDescription;
        private string _commandMacroCommandString;
        /// <summary>
        /// Reset to false by each SetAcadCommandMacroInsertValues call and set to true only when a
        /// save gets through validation, so it tells whether the last dialog session ended with a
        /// save.
        /// </summary>
        private bool _commandMacroSettingsSaved;
        private bool _shouldCommandMacroNameDisabled;

        // Commands
        public ICommand UpdatePreviewImageCommand { get => _updatePreviewImageCommand; }
        public ICommand SaveAcadCommandMacroCommand { get => _saveAcadCommandMacroCommand; }

        // Public properties

        public TELBEZO.Hive.Cms.Shared.Acad.Models.CommandMacroInsertData CommandMacroInsertData
        {
            get => _commandMacroInsertData;
            set => _commandMacroInsertData = value;
        }

        public byte[] CommandMacroPreviewImage
        {
            get => _commandMacroPreviewImage;
            set
            {
                // Arrays are compared by reference, so assigning a new array with identical bytes
                // still raises PropertyChanged.
                if (_commandMacroPreviewImage != value)
                {
                    _commandMacroPreviewImage = value;
                    OnPropertyChanged(nameof(CommandMacroPreviewImage));
                }
            }
        }

        public string CommandMacroName
        {
            get => _commandMacroName;
            set
            {
                if (_commandMacroName != value)
                {
                    _commandMacroName = value;
                    OnPropertyChanged(nameof(CommandMacroName));
                }
            }
        }

        public string CommandMacroDescription
        {
            get => _commandMacroDescription;
            set
            {
                if (_commandMacroDescription != value)
                {
                    _commandMacroDescription = value;
                    OnPropertyChanged(nameof(CommandMacroDescription));
                }
            }
        }

        public string CommandMacroCommandString
        {
            get => _commandMacroCommandString;
            set
            {
                if (_commandMacroCommandString != value)
                {
                    _commandMacroCommandString = value;
                    OnPropertyChanged(nameof(CommandMacroCommandString));
                }
            }
        }

        public bool CommandMacroSettingsSaved
        {
            get => _commandMacroSettingsSaved;
            set
            {
                if (_commandMacroSettingsSaved != value)
                {
                    _commandMacroSettingsSaved = value;
                    OnPropertyChanged(nameof(CommandMacroSettingsSaved));
                }
            }
        }

        public bool ShouldCommandMacroNameDisabled
        {
            get => _shouldCommandMacroNameDisabled;
            set
            {
                if (_shouldCommandMacroNameDisabled != value)
                {
                    _shouldCommandMacroNameDisabled = value;
                    OnPropertyChanged(nameof(ShouldCommandMacroNameDisabled));
                }
            }
        }

        /// <summary>
        /// The macro screen of a drawing block (SetAcadCommandMacroInsertValues): save the macro, pick its preview
        /// image.
        /// </summary>
        public AcadCommandMacroViewModel()
        {
            // Save takes CanSaveAcadCommandMacro as its can-execute check, so it depends on a name
            // being entered.
            _saveAcadCommandMacroCommand = new RelayCommand(SaveAcadCommandMacroExecute, CanSaveAcadCommandMacro);
            _updatePreviewImageCommand = new RelayCommand(UpdatePreviewImageExecute);
        }

        // Methods

        private void SetCommandMacroSettingsDefaults()
        {
        }

        public void SetAcadCommandMacroInsertValues(TELBEZO.Hive.Cms.Shared.Acad.Models.CommandMacroInsertData commandMacroInsertData)
        {
            this.CommandMacroInsertData = commandMacroInsertData;
            // The insert data and the view both start with the same default image, which the save
            // step later recognises by its content.
            this.CommandMacroInsertData.SetCommandMacroPreviewImage(Images.HiveAcad_CommandMacroDefaultImage);
            this.CommandMacroPreviewImage = Images.HiveAcad_CommandMacroDefaultImage;
            // For FilePath C:\Blocks\door.dwg and Name Door, this builds -INSERT _B
            // "C:\Blocks\door.dwg=Door", with path and name inside one pair of quotes.
            this.CommandMacroCommandString = $"-INSERT _B \"{commandMacroInsertData.FilePath}={commandMacroInsertData.Name}\"";
            this.CommandMacroSettingsSaved = false;
            // Name and description are cleared on every call, so reusing the view model does not
            // carry over a previous macro's text.
            this.CommandMacroName = "";
            this.CommandMacroDescription = "";
            this.ShouldCommandMacroNameDisabled = true;
        }

        private bool CanSaveAcadCommandMacro()
        {
            // Only emptiness is checked here; the allowed-character rule is applied when saving.
            if (string.IsNullOrEmpty(CommandMacroName)) { return false; }

            return true;
        }

        /// <summary>
        /// Save Acad command macro.
        /// </summary>
        private void SaveAcadCommandMacroExecute()
        {
            try
            {
                // Verify valid save
                var nameIsValid = true;
                // A name with characters outside
                // HiveConstants.AllowablePropertyValueCharactersRegex is reported. The method then
                // returns before the insert data is touched and before Close, so the dialog stays
                // open.
                if (string.IsNullOrEmpty(this.CommandMacroName)
                    || !(this.CommandMacroName.ValidateStringAgainstAllowableCharacters(HiveConstants.AllowablePropertyValueCharactersRegex)))
                {
                    this.ExceptionHandler.Handle(Texts.Unable_To_Save_Object);
                    return;
                }

                // The new command macro is kept in its insert data, with which the uploader stores it
                // (ContentUploader: AcadData.CommandMacroProps); its preview image is set below.
                var newCommandMacro = this.CommandMacroInsertData;
                // CommandMacroCommandString is copied as it stands at save time. That is the
                // string built in SetAcadCommandMacroInsertValues unless the bound view changed
                // it.
                newCommandMacro.Name = this.CommandMacroName;
                newCommandMacro.Description = this.CommandMacroDescription;
                newCommandMacro.CommandString = this.CommandMacroCommandString;

                // Resize image to match Hive images
                byte[] imageData;
                // The default image is matched by content with SequenceEqual, not by reference,
                // and is kept as it is. Only an image the user picked goes through
                // AppResizeHelper.RescaleImageToAppImageMaxSize. A null preview would make
                // SequenceEqual throw, which ends in the catch below.
                if (!CommandMacroPreviewImage.SequenceEqual(Images.HiveAcad_CommandMacroDefaultImage))
                {
                    imageData = AppResizeHelper.RescaleImageToAppImageMaxSize(CommandMacroPreviewImage);
                }
                else
                {
                    imageData = CommandMacroPreviewImage;
                }

                // Set the preview image
                newCommandMacro.SetCommandMacroPreviewImage(imageData);

                // Signal command macro has been saved, and end the dialog accepted
                this.CommandMacroSettingsSaved = true;
                // The saved flag is set before Close, so it already reads true when the dialog
                // ends.
                this.Close(false);
            }
            catch (Exception e)
            {
                // Any failure in validation, image rescaling or saving is logged and reported
                // instead of being thrown to the view.
                ExceptionHandler.Handle(e, Texts.Updates_Failed);
            }
        }

        /// <summary>
        /// Update preview image.
        /// </summary>
        private void UpdatePreviewImageExecute()
        {
            try
            {
                // An empty or null file name leaves the current preview unchanged.
                var selectedImageFileName = ImportImage();
                if (!string.IsNullOrEmpty(selectedImageFileName))
                {
                    var file = new FileInfo(selectedImageFileName);
                    // FileInfo turns the selected name into a full path before the file's bytes
                    // are read. A failed read is only logged, and the user sees no message.
                    this.CommandMacroPreviewImage = ImageUtils.ConvertToBytes(file.FullName);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.Log(e);
            }
        }

        /// <summary>
        /// Save command macro settings in memory and flag if settings are saved.
        /// </summary>
        private void SaveCommandMacroSettingsValues()
        {
            Settings.Default.CommandMacroName = CommandMacroName;
            Settings.Default.CommandMacroDescription = CommandMacroDescription;
            Settings.Default.CommandMacroCommandString = CommandMacroCommandString;
        }
    }
}
