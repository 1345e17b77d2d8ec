using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Shared;
using TELBEZO.Hive.Cms.Shared.Commands;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared;
using TELBEZO.Hive.Cms.UI.Shared.Acad;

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
        /// document, so nothing runs without one.
        /// </summary>
        private void SelectContentFile() {
            if (null == _app.DocumentManager.MdiActiveDocument) {
                MessageBox.Show("Select a drawing to import files.");

                return;
            }
            if (null == _selectedContentFile) {
                MessageBox.Show("Select a file to import.");

                return;
            }

            // Both content types send the same OverwriteExistingLayoutFileData payload; only the
            // CommandPayload tag tells the receiver which import to run.
            var commandDataStream = new CommandDataStream(CommandPayload.Unassigned);
            var overwriteExistingFileCommandData = new OverwriteExistingLayoutFileData {
                ContentFile = _selectedContentFile
            };

            // Only the exact strings "Layouts" and "Blocks" are mapped; any other value throws
            // instead of sending an untagged stream.
            switch (_type) {
                case "Layouts":
                    commandDataStream.CommandPayload = CommandPayload.OverwriteExistingLayoutFile;

                    break;
                case "Blocks":
                    commandDataStream.CommandPayload = CommandPayload.OverwriteExistingBlockFile;

                    break;
                default:
                    throw new ApplicationException("No IAcadCommand associated with ContentType.");
            }

            // The file data is appended before the application info, and the receiver reads them
            // in this order.
            commandDataStream.Append(overwriteExistingFileCommandData);
            commandDataStream.Append(_app.CreateCommandApplicationInfo(_app.DocumentManager.MdiActiveDocument));

            _app.RunCommand(commandDataStream);
        }
    }
}
