using System.Collections.ObjectModel;
using TELBEZO.Hive.Cms.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// The files dropped on the package deploy view: the supported ones as file items, the others by
    /// path, plus the view to show and whether the drop changed anything. Only what the drag-and-drop
    /// extensions use.
    /// </summary>
    public class PackageDeployViewModel : NotifyPropertyChanged
    {
        private ActiveView _currentView = ActiveView.NoContent;
        private bool _isDirty;

        public ObservableCollection<FileItem> SupportedFiles { get; } = new ObservableCollection<FileItem>();

        public ObservableCollection<string> UnsupportedFiles { get; } = new ObservableCollection<string>();

        public ActiveView CurrentView
        {
            get => _currentView;
            set => Set(ref _currentView, value);
        }

        public bool IsDirty
        {
            get => _isDirty;
            set => Set(ref _isDirty, value);
        }

        public void AddSupportedFile(FileItem fileItem) => SupportedFiles.Add(fileItem);

        public void AddUnsupportedFile(string filePath) => UnsupportedFiles.Add(filePath);

        public void ClearSupportedFiles() => SupportedFiles.Clear();

        public void ClearUnsupportedFiles() => UnsupportedFiles.Clear();
    }
}
