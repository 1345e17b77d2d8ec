/*
 * Declares the add-content screen's view model: the files to add and the selected subset, the
 * target organization, tag and library pickers, a revision note, and commands to add files or a
 * folder, remove files, process them and open the content processor settings. Files dropped on the
 * home screen are handed here. ExecuteShowAddContentTab carries a bool to its listeners.
 */
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IAddContentViewModel: IViewModelBase
    {
        IDesignApplicationManager DesignApplicationManager { get; }
        ObservableRangeCollection<FileItem> FileItems { get; }
        ObservableRangeCollection<IdName> Companies { get; }
        ITagSelectorViewModel TagSelectorViewModel { get; }
        ILibrarySelectorViewModel LibrarySelectorViewModel { get; }
        IEnumerable<FileItem> SelectedFileItems { get; }
        IdName SelectedOrganization { get; set; }
        string RevisionNote { get; set; }
        ICommand AddFilesCommand { get; }
        ICommand AddFolderCommand { get; }
        ICommand RemoveFilesCommand { get; }
        ICommand ProcessFilesCommand { get; }
        ICommand ShowContentProcessorSettingsCommand { get; }
        bool CanAddContent { get; set; }
        /// <summary>
        /// isAcadBlock applies to every path in one call, so AutoCAD blocks and other files are
        /// added in separate calls.
        /// </summary>
        void AddFiles(IEnumerable<string> filePaths, bool isAcadBlock);
        IEnumerable<ContentItem> ItemsToUpdate { get; set; }
        ContentItem ItemToCopy { get; set; }

        event EventHandler<bool> ExecuteShowAddContentTab;

        void DesignApplicationChanged();
    }
}
