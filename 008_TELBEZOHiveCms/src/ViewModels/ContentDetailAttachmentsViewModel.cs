using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TELBEZO.Analytics;
using TELBEZO.Analytics.Events;
using TELBEZO.Analytics.Shared;
using TELBEZO.Client.Shared.Collections;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.UI.Shared;
using TELBEZO.Util.LoggingTools;
using Application = System.Windows.Application;
using TELBEZO.Hive.Cms.Shared;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// ViewModel for the attachments that are associated with Content.
    /// </summary>
    public class ContentDetailAttachmentsViewModel : ViewModelBase, IContentDetailAttachmentsViewModel
    {
        #region Private Variables

        private readonly ObservableRangeCollection<ContentAttachment> _attachments;
        private ContentDetails _content;
        private bool _canManageAttachments;

        #endregion

        /// <summary>
        /// The attachments panel of a content; the services (Client, DialogPresenter, App) are the base's.
        /// </summary>
        public ContentDetailAttachmentsViewModel()
        {
            _attachments = new ObservableRangeCollection<ContentAttachment>();
            AttachmentView = System.Windows.Data.CollectionViewSource.GetDefaultView(_attachments);
            AddAttachmentsCommand = new RelayCommand(AddAttachments, CanAddAttachments);
            RemoveAttachmentCommand = new RelayCommand<ContentAttachment>(RemoveAttachment);
            AddLinkCommand = new RelayCommand(AddLink, CanAddLink);
            OpenAttachmentCommand = new AsyncCommand(attachment => OpenAttachmentAsync((ContentAttachment)attachment));
            DownloadAttachmentCommand = new AsyncCommand(attachment => DownloadAttachmentAsync((ContentAttachment)attachment));
        }

        #region Public Properties

        /// <summary>
        /// Gets the Content model that is being displayed.
        /// </summary>
        public ContentDetails Content
        {
            get
            {
                return _content;
            }
            set
            {
                // Reference comparison; setting the same instance raises no change notification.
                if (_content == value)
                    return;

                _content = value;

                OnPropertyChanged("Content");
            }
        }

        /// <summary>
        /// Gets if the user can manage attachments.
        /// </summary>
        public bool CanManageAttachments
        {
            get
            {
                return _canManageAttachments;
            }
            set
            {
                if (_canManageAttachments == value)
                    return;

                _canManageAttachments = value;
                OnPropertyChanged("CanManageAttachments");
            }
        }

        public ICollectionView AttachmentView { get; }

        #endregion

        #region Public Commands

        /// <summary>
        /// Adds Attachments to this Content.
        /// </summary>
        public ICommand AddAttachmentsCommand { get; }

        /// <summary>
        /// Removes an Attachment from this Content.
        /// </summary>
        public ICommand RemoveAttachmentCommand { get; }

        /// <summary>
        /// Adds an Attachment link to this Content.
        /// </summary>
        public ICommand AddLinkCommand { get; }

        /// <summary>
        /// Opens an Attachment in the user's default program.
        /// </summary>
        public AsyncCommand OpenAttachmentCommand { get; }

        /// <summary>
        /// Saves a copy of an Attachment where the user chooses.
        /// </summary>
        public AsyncCommand DownloadAttachmentCommand { get; }

        /// <summary>
        /// Notifies listeners of the attachment count changing.
        /// </summary>
        public event EventHandler AttachmentCountChanged;

        #endregion

        /// <summary>
        /// Updates the Attachment list with the provided Content's Attachments.
        /// </summary>
        /// <param name="content">New Content to view</param>
        /// <param name="organizationSettings">Current Organization Settings</param>
        /// <returns>Task that completes after the Attachments are loaded</returns>
        public async Task UpdateViewModelAsync(ContentDetails content, OrganizationSettings organizationSettings)
        {
            // A null content leaves the previous Content, permission and attachment list in place.
            if (content == null)
                return;

            Content = content;
            // Only administrators may add or remove attachments; the value is recomputed on every
            // content switch.
            CanManageAttachments = App?.ActiveUser?.IsCmsAdmin == true;
            IPagedList<ContentAttachment> contentAttachments = await Client.Contents.GetAttachmentsAsync(Content.ContentId, 1, int.MaxValue);

            // ReplaceRange swaps the whole list in one step, so attachments of the previously
            // viewed content never mix with the new ones.
            _attachments.Reset(contentAttachments);

            // Raised after the list is replaced so listeners read the new count.
            AttachmentCountChanged?.Invoke(this, EventArgs.Empty);
        }

        private async void AddLink()
        {
            // Show dialog to add link
            AddLinkViewModel addLinkDialog = new AddLinkViewModel();

            // ShowDialog returns false on cancel; only an accepted dialog proceeds.
            if (!DialogPresenter.ShowDialog(addLinkDialog, Application.Current.MainWindow as IWindow))
                return;

            // The link is created on the server but not added to the displayed list here, so it
            // appears after the next UpdateViewModelAsync.
            ContentAttachment contentAttachment = await AddFileAttachmentAsync(addLinkDialog.Url, true);

            // The action is LinkAdded on success and LinkNotAdded when creation returned null; the content
            // id is left empty on failure.
            AnalyticsService.Instance.TrackEvent(new AnalyticsEvent("Attachments", contentAttachment != null ? "LinkAdded" : "LinkNotAdded",
                contentAttachment != null ? contentAttachment.ContentId.ToString("D") : ""));
        }

        /// <summary>
        /// Shows the Add Attachment dialog and adds any selected Attachments to the Content.
        /// </summary>
        private async void AddAttachments()
        {
            //Prompt the user for the files to attach.
            // A cancel gives a single null entry.
            List<string> fileNames = DialogPresenter.SelectFiles(null, true, "Add Attachments", "All Files|*.*", Application.Current.MainWindow).Where(f => f != null).ToList();

            // Cancelling the file dialog adds nothing and records no analytics.
            if (fileNames.Count == 0)
                return;

            await AddAttachmentsAsync(fileNames);
        }

        /// <summary>
        /// Adds a list of files specified by the file paths to the content.
        /// </summary>
        /// <param name="filePaths">Collection of full file paths.</param>
        /// <returns>Task that completes after the files are added.</returns>
        public async Task AddAttachmentsAsync(IReadOnlyCollection<string> filePaths)
        {
            // A null collection returns before analytics or the count event; an empty one still
            // records zero added and raises the event.
            if (filePaths == null)
                return;

            IEnumerator<string> enumerator = filePaths.GetEnumerator();

            int count = 0;
            // Files are created one at a time, awaiting each, so the list keeps the order of the
            // selected paths.
            while (enumerator.MoveNext())
            {
                string filePath = enumerator.Current;
                ContentAttachment newAttachment = await AddFileAttachmentAsync(filePath, false);

                // A null result is skipped so one failed file does not stop the rest; it also does
                // not count toward the analytics total.
                if (newAttachment == null)
                    continue;

                _attachments.Add(newAttachment);
                ++count;
            }

            // Count is the number of files actually created, e.g. 2 when 3 files were chosen and
            // one returned null.
            AnalyticsService.Instance.TrackEvent(new AnalyticsEvent("Attachments", "AttachmentsAdded", count.ToString()));

            AttachmentCountChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the Attachment locally outside of CMS.
        /// </summary>
        /// <param name="attachment">Attachment to open.</param>
        public async Task OpenAttachmentAsync(ContentAttachment attachment)
        {
            // Content must already be set by UpdateViewModelAsync, since its ids address the
            // request.
            byte[] attachmentFile = await Client.Contents.DownloadAttachmentAsync(Content.ContentId, attachment.AttachmentId);

            // Nothing is opened or recorded when no file data comes back.
            if (attachmentFile == null)
                return;

            await NativeMethods.OpenFileInUserDefault(attachmentFile, attachment.Name, attachment.Extension);

            // Recorded only after the open call completes.
            AnalyticsService.Instance.TrackEvent(new AnalyticsEvent("Attachments", "AttachmentOpened", Content.ContentId.ToString("D")));
        }

        /// <summary>
        /// Asks where to save a copy of the Attachment and saves it there.
        /// </summary>
        /// <param name="attachment">Attachment to download.</param>
        private async Task DownloadAttachmentAsync(ContentAttachment attachment)
        {
            string filePath = DialogPresenter.SaveFile(null, "Download Attachment");
            if (filePath == null)
                return;

            await SaveAttachmentAsync(attachment, filePath);
        }

        /// <summary>
        /// Writes the Attachment's file, as the server holds it, to the file path.
        /// </summary>
        private async Task SaveAttachmentAsync(ContentAttachment attachment, string filePath)
        {
            byte[] attachmentFile = await Client.Contents.DownloadAttachmentAsync(Content.ContentId, attachment.AttachmentId);
            System.IO.File.WriteAllBytes(filePath, attachmentFile);
        }

        /// <summary>
        /// Creates a ContentAttachment for the specified path.
        /// </summary>
        /// <param name="filePath">Full file path for the attachment.</param>
        /// <param name="isLink">Is the attachment just a link to the file path.</param>
        /// <returns>Newly created Attachment.</returns>
        private async Task<ContentAttachment> AddFileAttachmentAsync(string filePath, bool isLink)
        {
            // A file is sent as the request's body; a link sends no file, only its path.
            using (System.IO.Stream stream = isLink ? (System.IO.Stream)new System.IO.MemoryStream() : System.IO.File.OpenRead(filePath))
            {
                AddContentAttachmentRequest contentAttachmentSettings = new AddContentAttachmentRequest()
                {
                    Name = System.IO.Path.GetFileName(filePath),
                    Link = isLink ? filePath : null,
                    Stream = stream,
                    AttachmentType = isLink ? ContentAttachmentType.Link : ContentAttachmentType.Attachment
                };

                // May return null; callers treat null as a failed creation.
                ContentAttachment contentAttachment = await Client.Contents.AddAttachmentAsync(Content.ContentId, contentAttachmentSettings);

                return contentAttachment;
            }
        }

        /// <summary>
        /// Opens a dialog to confirm removing the specified attachment.
        /// </summary>
        /// <param name="attachment">Attachment to be removed.</param>
        private async void RemoveAttachment(ContentAttachment attachment)
        {
            bool result = ShowConfirmationMessageDialog($"Remove the attachment {attachment.Name}?", "Remove Attachment", "Remove", "Cancel");
            // Anything other than an explicit confirmation cancels the removal.
            if (!result)
            {
                return;
            }

            await RemoveAttachmentAsync(attachment);
        }

        /// <summary>
        /// Removes the attachment from the Content on the server, then from the list.
        /// </summary>
        private async Task RemoveAttachmentAsync(ContentAttachment attachment)
        {
            // The server removal is awaited before the local list changes, so the item stays
            // visible if the call throws.
            await Client.Contents.RemoveAttachmentAsync(Content.ContentId, attachment.AttachmentId);
            // Remove matches this exact attachment instance from the list.
            _attachments.Remove(attachment);
            AttachmentCountChanged?.Invoke(this, EventArgs.Empty);
        }

        private bool CanAddAttachments()
        {
            return true;
        }

        private bool CanAddLink()
        {
            return true;
        }
    }
}
