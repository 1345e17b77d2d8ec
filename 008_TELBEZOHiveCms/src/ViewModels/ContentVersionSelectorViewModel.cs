using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Shared;
using TELBEZO.Hive.Cms.Shared.Commands;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared;
using TELBEZO.Hive.Cms.UI.Shared.Acad;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.ViewModels {
    /// <summary>
    /// Lets the user pick one version of a content item and import it into the active drawing, as a
    /// layout or a block depending on the type string.
    /// </summary>
    public class ContentVersionSelectorViewModel : ViewModelBase {
        private ContentFile _selectedContentFile;
        private readonly Content _content;
        private readonly string _type;
        private readonly ICommand _selectContentFileCommand;
        private readonly AcadDesignApplication _app;
        private readonly IContentFileProvider _contentFileProvider;

        /// <summary>
        /// The versions of the content, one of which overwrites the layout or block ("Layouts" or "Blocks") of its
        /// name in the active drawing of the AutoCAD that app addresses (its add-in's web API); the chosen version's
        /// file is fetched with the content file provider.
        /// </summary>
        public ContentVersionSelectorViewModel(AcadDesignApplication app, IContentFileProvider contentFileProvider, Content content, string type) {
            _app = app;
            _contentFileProvider = contentFileProvider;
            _content = content;
            _type = type;
            _selectContentFileCommand = new RelayCommand(SelectContentFile);
        }

        public Content Content {
            get {
                return _content;
            }
        }

        public string Description {
            get {
                return _type;
            }
        }

        public ContentFile SelectedContentFile {
            get {
                return _selectedContentFile;
            }

            set {
                _selectedContentFile = value;

                SendPropertyChanged(nameof(SelectedContentFile));
            }
        }

        public ICommand SelectContentFileCommand {
            get {
                return _selectContentFileCommand;
            }
        }

        /// <summary>
        /// The drawing check comes first because the command info is built from the active
        /// document, so nothing runs without one. Here it is the AutoCAD the view model was given;
        /// its add-in itself refuses when AutoCAD has no active drawing, and that refusal is shown.
        /// </summary>
        private async void SelectContentFile() {
            if (null == _app) {
                MessageBox.Show("Select a drawing to import files.");

                return;
            }
            if (null == _selectedContentFile) {
                MessageBox.Show("Select a file to import.");

                return;
            }

            try {
                await OverwriteExistingFileAsync();
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is NotSupportedException) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Overwrites the block of the chosen version's name in AutoCAD's active drawing with that version: fetches
        /// the version's file and has the add-in reload the block definition from it (api/acad/documents/blocks/load
        /// with ReloadBlock); the drawing's state afterwards, null when the file could not be fetched. The add-in
        /// has no route that overwrites a layout.
        /// </summary>
        public async Task<ActiveAcadDocumentData> OverwriteExistingFileAsync() {
            // Only the exact strings "Layouts" and "Blocks" are mapped; any other value throws
            // instead of sending an untagged stream.
            switch (_type) {
                case "Layouts":
                    throw new NotSupportedException("The AutoCAD add-in cannot overwrite a layout.");
                case "Blocks":
                    break;
                default:
                    throw new ApplicationException("No IAcadCommand associated with ContentType.");
            }

            var filePath = await _contentFileProvider.GetContentFilePathAsync(_selectedContentFile);
            if (string.IsNullOrEmpty(filePath))
                return null;

            return await _app.LoadDrawing(filePath, reload: true);
        }
    }
}
