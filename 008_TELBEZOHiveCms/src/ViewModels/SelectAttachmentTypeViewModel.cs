/*
 * Lets the user choose between uploading files and linking them, then hands off to the attachments
 * view model given at construction by running its AddAttachmentsCommand or AddLinkCommand. The two
 * flags are plain bound properties, and only Attach reads them.
 */
using TELBEZO.Hive.Cms.Commands;
using TELBEZO.Hive.Cms.Container;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Views;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class SelectAttachmentTypeViewModel : ViewModelBase
    {
        private readonly ContentDetailAttachmentsViewModel _attachments;

        /// <summary>The choice for the attachments screen whose add-files or add-link step it starts.</summary>
        public SelectAttachmentTypeViewModel(ContentDetailAttachmentsViewModel attachments)
        {
            _attachments = attachments;
            // Built without an enable check, so the command can always run, even with neither flag
            // set.
            _attachFilesCommand = new RelayCommand(Attach);
        }

        private bool _uploadFiles;
        public bool UploadFiles
        {
            get => _uploadFiles;
            set => SetProperty(ref _uploadFiles, value);
        }

        private bool _linkFiles;
        public bool LinkFiles
        {
            get => _linkFiles;
            set => SetProperty(ref _linkFiles, value);
        }

        private readonly ICommand _attachFilesCommand;
        public ICommand AttachFilesCommand => _attachFilesCommand;

        private void Attach()
        {
            // UploadFiles decides whenever it is set: both flags set, or only upload, starts the
            // file step. Only LinkFiles starts the link step, and with neither set nothing runs.
            if ((UploadFiles && LinkFiles) || (UploadFiles && !LinkFiles))
            {
                _attachments.AddAttachmentsCommand.Execute(null);
            }
            else if (!UploadFiles && LinkFiles)
            {
                _attachments.AddLinkCommand.Execute(null);
            }
        }
    }
}
