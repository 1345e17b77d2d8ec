/*
 * Collects a feedback form's choices (report kind, description, whether to add the log and the
 * screenshot) and a list of attachment files, then builds one request from them and submits it
 * through the client. Attachments live in a private observable collection that the UI reads
 * through its default collection view, so adds and removes appear in bound lists. Files arrive
 * singly, in batches or as every file under a folder tree, and all pass through AddFile, which
 * skips paths already listed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using TELBEZO.Hive.Cms.Shared.Models;

using TELBEZO.Hive.Cms.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class FeedbackViewModel : ViewModelBase 
    {
        private bool _isFeatureRequest = true;
        private bool _isNiceToHave;
        private bool _isBugReport;
        private bool _includeLogFile = true;
        private readonly ObservableRangeCollection<FileItem> _attachments;

        /// <summary>
        /// No attachments yet; the send command sends the feedback to the CMS server.
        /// </summary>
        public FeedbackViewModel()
        {
            _attachments = new ObservableRangeCollection<FileItem>();
            // The view wraps _attachments itself, so changes to the private collection reach
            // bindings without the view being replaced.
            Attachments = CollectionViewSource.GetDefaultView(_attachments);
            // CanSendFeedback returns true, so the command is always enabled.
            SendFeedbackCommand = new RelayCommand(async () => await SendFeedbackAsync(), CanSendFeedback);
        }

        public ICollectionView Attachments { get; }

        public bool IsFeatureRequest
        {
            get => _isFeatureRequest;
            set
            {
                _isFeatureRequest = value;
                OnPropertyChanged();
            }
        }

        public bool IsBugReport
        {
            get => _isBugReport;
            set
            {
                _isBugReport = value;
                OnPropertyChanged();
            }
        }

        public bool IsNiceToHave
        {
            get => _isNiceToHave;
            set
            {
                _isNiceToHave = value;
                OnPropertyChanged();
            }
        }

        public string Description { get; set; }

        public bool IncludeLogFile
        {
            get => _includeLogFile;
            set
            {
                _includeLogFile = value;
                OnPropertyChanged();
            }
        }

        public bool IncludeScreenshot { get; set; } = true;

        public BitmapImage Screenshot { get; set; }

        public ICommand SendFeedbackCommand { get; }

        private bool CanSendFeedback()
        {
            return true;
        }

        /// <summary>
        /// Sends the description as a bug report or as feedback (feature request, nice to have) with the chosen
        /// attachments, the log file and the screenshot if asked (the program's feedback request), then closes
        /// the dialog accepted.
        /// </summary>
        private async Task SendFeedbackAsync()
        {
            // Only IsBugReport chooses the type: any other state, including IsFeatureRequest or
            // IsNiceToHave being set, gives FeedbackType.Feedback. When IncludeScreenshot is false
            // the builder gets null instead of the image.
            var request = FeedbackBuilder.Build(Description, IsBugReport ? FeedbackType.Bug : FeedbackType.Feedback, Logger as TELBEZO.Hive.Cms.Logger,
                IncludeLogFile, IncludeScreenshot ? Screenshot : null, _attachments.Select(a => a.FilePath));
            await Client.Feedbacks.SubmitFeedbackAsync(request);
            // Close runs only after the submit task completes, so if the submit throws, the dialog
            // stays open.
            Close(false);
        }

        internal void AddFolder(string folderPath)
        {
            //files
            foreach (var file in Directory.GetFiles(folderPath, "*.*", SearchOption.AllDirectories))
            {
                AddFile(file);
            }
        }

        internal void AddFile(string filePath)
        {
            // The match ignores case under the current culture, so "C:\Log.txt" and "c:\log.txt"
            // count as one entry, and the second is dropped without notice.
            if (_attachments.Any(a => a.FullName.Equals(filePath, StringComparison.CurrentCultureIgnoreCase)))
            {
                return;
            }

            // Each item gets RemoveFile as its Remove callback, so the item can take itself out of
            // the list.
            _attachments.Add(new FileItem
            {
                Path = filePath,
                Name = Path.GetFileName(filePath),
                Remove = RemoveFile
            });
        }

        internal void AddFiles(IReadOnlyCollection<string> filePaths)
        {
            foreach (var filePath in filePaths)
            {
                AddFile(filePath);
            }
        }

        internal void RemoveFile(FileItem attachment)
        {
            _attachments.Remove(attachment);
        }
    }
}
