// The add-content view's view model: the files to upload as the bulk metadata
// grid lists them (one row a file, checked or not, with its library), the bulk library setter, removing rows, and
// the upload through the program's content uploader. (AddContentViewModel.cs, the AutoCAD block insert of another
// generation, stays out of the build.)
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public partial class AddContentViewModel : ViewModelBase, IAddContentViewModel
    {
        private readonly IContentUploader _contentUploader;
        private readonly IContentProcessorSettingsViewModel _contentProcessorSettingsViewModel;
        private readonly ICommand _addFilesCommand;
        private readonly ICommand _addFolderCommand;
        private readonly ICommand _removeFilesCommand;
        private readonly ICommand _removeFromListCommand;
        private readonly ICommand _setLibraryCommand;
        private readonly ICommand _processFilesCommand;
        private readonly ICommand _showContentProcessorSettingsCommand;
        private IdName _selectedOrganization;
        private string _revisionNote;
        private bool _canAddContent;
        private MyLibrary _bulkDataSelectedLibrary;
        private IReadOnlyCollection<string> _uploadMessages = new string[0];

        public AddContentViewModel(IContentUploader contentUploader, IDesignApplicationManager designApplicationManager,
            ITagSelectorViewModel tagSelectorViewModel, ILibrarySelectorViewModel librarySelectorViewModel,
            IContentProcessorSettingsViewModel contentProcessorSettingsViewModel)
        {
            _contentUploader = contentUploader;
            DesignApplicationManager = designApplicationManager;
            TagSelectorViewModel = tagSelectorViewModel;
            LibrarySelectorViewModel = librarySelectorViewModel;
            _contentProcessorSettingsViewModel = contentProcessorSettingsViewModel;
            _addFilesCommand = new RelayCommand(AddFilesFromDialog);
            _addFolderCommand = new RelayCommand(AddFolderFromDialog);
            _removeFilesCommand = new RelayCommand(() => ExecuteRemoveCommand(AddContentGridRecords.Where(r => r.IsChecked).ToList()));
            _removeFromListCommand = new RelayCommand<IList>(ExecuteRemoveCommand);
            _setLibraryCommand = new RelayCommand(SetLibrary);
            _processFilesCommand = new AsyncCommand(_ => ProcessFilesAsync());
            _showContentProcessorSettingsCommand = new RelayCommand(() => OpenViewModelInPanelContainer(_contentProcessorSettingsViewModel));
        }

        public IDesignApplicationManager DesignApplicationManager { get; }

        public ObservableRangeCollection<FileItem> FileItems { get; } = new ObservableRangeCollection<FileItem>();

        /// <summary>
        /// The grid's rows, one for each of FileItems.
        /// </summary>
        public ObservableRangeCollection<AddContentGridRecord> AddContentGridRecords { get; } = new ObservableRangeCollection<AddContentGridRecord>();

        public ObservableRangeCollection<IdName> Companies { get; } = new ObservableRangeCollection<IdName>();

        public ITagSelectorViewModel TagSelectorViewModel { get; }

        public ILibrarySelectorViewModel LibrarySelectorViewModel { get; }

        public IEnumerable<FileItem> SelectedFileItems => AddContentGridRecords.Where(r => r.IsChecked).Select(r => r.Item);

        public IdName SelectedOrganization { get => _selectedOrganization; set => SetProperty(ref _selectedOrganization, value); }

        public string RevisionNote { get => _revisionNote; set => SetProperty(ref _revisionNote, value); }

        public bool CanAddContent { get => _canAddContent; set => SetProperty(ref _canAddContent, value); }

        public IEnumerable<ContentItem> ItemsToUpdate { get; set; }

        public ContentItem ItemToCopy { get; set; }

        /// <summary>
        /// The libraries content can be added to: the user's, where the user is an editor or an administrator.
        /// </summary>
        public IEnumerable<MyLibrary> AddToLibrariesList => Cache.Libraries.Where(l => l.Role == LibraryRole.Editor || l.Role == LibraryRole.Administrator);

        /// <summary>
        /// The library that the bulk setter gives the checked rows.
        /// </summary>
        public MyLibrary BulkDataSelectedLibrary { get => _bulkDataSelectedLibrary; set => SetProperty(ref _bulkDataSelectedLibrary, value); }

        /// <summary>
        /// The uploader's messages of the last upload, one a file.
        /// </summary>
        public IReadOnlyCollection<string> UploadMessages { get => _uploadMessages; private set => SetProperty(ref _uploadMessages, value); }

        public ICommand AddFilesCommand => _addFilesCommand;
        public ICommand AddFolderCommand => _addFolderCommand;
        public ICommand RemoveFilesCommand => _removeFilesCommand;
        public ICommand RemoveFromListCommand => _removeFromListCommand;
        public ICommand SetLibraryCommand => _setLibraryCommand;
        public ICommand ProcessFilesCommand => _processFilesCommand;
        public ICommand ShowContentProcessorSettingsCommand => _showContentProcessorSettingsCommand;

        public event EventHandler<bool> ExecuteShowAddContentTab;

        /// <summary>
        /// The organizations of the user's libraries, the first chosen, and whether a design application runs.
        /// </summary>
        public override Task InitializeViewModelAsync()
        {
            Companies.Clear();
            Companies.AddRange(Cache.Libraries.Select(l => l.Organization).Where(o => o != null).GroupBy(o => o.Id).Select(g => g.First()));
            SelectedOrganization = SelectedOrganization ?? Companies.FirstOrDefault();
            DesignApplicationChanged();
            return base.InitializeViewModelAsync();
        }

        public void DesignApplicationChanged()
        {
            CanAddContent = DesignApplicationManager.AnyDesignApplicationAvailable;
        }

        /// <summary>
        /// Lists the files (a file already listed is not listed twice): AutoCAD blocks, else Revit families.
        /// </summary>
        public void AddFiles(IEnumerable<string> filePaths, bool isAcadBlock)
        {
            foreach (var filePath in filePaths.Where(p => File.Exists(p) && FileItems.All(i => i.Path != p)))
            {
                var item = new FileItem(Path.GetFileNameWithoutExtension(filePath), isAcadBlock ? ContentType.Block : ContentType.Family,
                    filePath, Path.GetExtension(filePath), new FileInfo(filePath).Length / 1024);
                FileItems.Add(item);
                AddContentGridRecords.Add(new AddContentGridRecord(item) { SelectedLibrary = BulkDataSelectedLibrary });
            }
        }

        private void AddFilesFromDialog()
        {
            var files = DialogPresenter.SelectFiles(null, true, "Add Content", "Revit families (*.rfa)|*.rfa|AutoCAD drawings (*.dwg)|*.dwg");
            if (files != null)
                AddFiles(files, files.Any(f => string.Equals(Path.GetExtension(f), ".dwg", StringComparison.OrdinalIgnoreCase)));
        }

        private void AddFolderFromDialog()
        {
            var folder = DialogPresenter.SelectFolder(null, "Add the Revit families of a folder");
            if (!string.IsNullOrEmpty(folder))
                AddFiles(Directory.GetFiles(folder, "*.rfa", SearchOption.AllDirectories), false);
        }

        /// <summary>
        /// Takes the given rows (grid records) out of the list.
        /// </summary>
        public void ExecuteRemoveCommand(IList records)
        {
            foreach (var record in records?.OfType<AddContentGridRecord>().ToList() ?? new List<AddContentGridRecord>())
            {
                AddContentGridRecords.Remove(record);
                FileItems.Remove(record.Item);
            }
        }

        private void SetLibrary()
        {
            foreach (var record in AddContentGridRecords.Where(r => r.IsChecked))
                record.SelectedLibrary = BulkDataSelectedLibrary;
        }

        /// <summary>
        /// Uploads the checked rows into the chosen organization, one upload for each library the rows go into
        /// (rows with none go into the libraries checked in the library picker), with the checked tags and the
        /// revision note; a Revit family the Revit add-in has not read yet is read first. The uploader's messages
        /// are kept in UploadMessages.
        /// </summary>
        private async Task ProcessFilesAsync()
        {
            var records = AddContentGridRecords.Where(r => r.IsChecked).ToList();
            if (records.Count == 0 || SelectedOrganization == null)
                return;

            IsBusy = true;
            try
            {
                var designApplication = DesignApplicationManager.GetCurrentDesignApplication();
                foreach (var record in records.Where(r => r.Item.Content == null && r.Item.Type == ContentType.Family))
                {
                    if (designApplication is RevitDesignApplication revit)
                        record.Item.Content = await revit.ProcessRevitFamily(record.Item.FilePath, false, null);
                }

                var messages = new List<string>();
                var tags = TagSelectorViewModel.CheckedDataItems.ToList();
                foreach (var group in records.GroupBy(r => r.SelectedLibrary))
                {
                    var libraries = group.Key != null ? new List<MyLibrary> { group.Key } : LibrarySelectorViewModel.CheckedDataItems.ToList();
                    messages.AddRange(await _contentUploader.UploadAsync(SelectedOrganization, libraries, tags, group.Select(r => r.Item).ToList(),
                        RevisionNote, Logger.LogWriter, null, designApplication, ItemsToUpdate != null && ItemsToUpdate.Any()));
                }
                UploadMessages = messages;
            }
            catch (Exception exception)
            {
                ExceptionHandler.Handle(exception, "uploading content");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
