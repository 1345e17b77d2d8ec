using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.Models
{
    /// <summary>
    /// A row of the add-content view's bulk metadata grid: a file to upload, whether it is checked (the bulk
    /// setters and the upload take the checked rows) and the library it goes into.
    /// </summary>
    public class AddContentGridRecord : NotifyPropertyChanged
    {
        private bool _isChecked = true;
        private MyLibrary _selectedLibrary;

        public AddContentGridRecord(FileItem item)
        {
            Item = item;
        }

        public FileItem Item { get; }

        public bool IsChecked { get => _isChecked; set => Set(ref _isChecked, value); }

        /// <summary>
        /// The library the file is uploaded into; none leaves it to the libraries checked in the library picker.
        /// </summary>
        public MyLibrary SelectedLibrary { get => _selectedLibrary; set => Set(ref _selectedLibrary, value); }
    }
}
