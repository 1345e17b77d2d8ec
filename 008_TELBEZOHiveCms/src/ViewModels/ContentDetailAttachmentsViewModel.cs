using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TELBEZO.Analytics;
using TELBEZO.Analytics.Shared;
using TELBEZO.Client.Shared.Collections;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared;
using TELBEZO.Hive.Cms.UI.Shared.CommonDialogs;
using TELBEZO.Hive.Cms.UI.Shared.ContentDetail;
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
            CanManageAttachments = CmsApi.Current.CurrentPrincipal.UserRole == LibraryRole.Administrator;
            IPagedList<ContentAttachment> contentAttachments = await CmsApi.Current.GetContentAttachments(Content.CompositeLibraryId, Content.ContentId);

            // ReplaceRange swaps the whole list in one step, so attachments of the previously
            // viewed content never mix with the new ones.
            _attachments.ReplaceRange(contentAttachments);

            // Raised after the list is replaced so listeners read the new count.
            AttachmentCountChanged?.Invoke(this, EventArgs.Empty);
        }

        private async void AddLink()
        {
            // Show dialog to add link
            AddLinkDialog addLinkDialog = new AddLinkDialog()
            {
                Owner = Application.Current.MainWindow
            };

            // ShowDialog returns null or false on cancel; only an explicit true proceeds.
            if (addLinkDialog.ShowDialog() != true)
                return;

            // The link is created on the server but not added to the displayed list here, so it
            // appears after the next UpdateViewModelAsync.
            ContentAttachment contentAttachment = await AddFileAttachmentAsync(addLinkDialog.LinkPath, true);

            // The second argument is 1 on success and 0 when creation returned null; the content
            // id is left empty on failure.
            CmsEventLog.Current.LogEvent(26, contentAttachment != null ? 1 : 0, new object[]
            {
                1L,
                0,
                0,
                contentAttachment != null ? SharedUtil.ConvertGuidToSqlString(contentAttachment.ContentId) : "",
                "",
                "",
                "",
                ""
            });
        }

        /// <summary>
        /// Shows the Add Attachment dialog and adds any selected Attachments to the Content.
        /// </summary>
        private async void AddAttachments()
        {
            //Prompt the user for the files to attach.
            ClientOpenFileDialog openFileDialog = new ClientOpenFileDialog
            {
                Multiselect = true,
                Title = "Add Attachments",
                Filter = "All Files|*.*"
            };

            // Cancelling the file dialog adds nothing and records no analytics.
            if (openFileDialog.ShowDialog(Application.Current.MainWindow) != true)
                return;

            await AddAttachmentsAsync(openFileDialog.FileNames);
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
            AnalyticsApi.Current.SaveEvent(CCAnalyticType.AttachmentsAdded, count, 0, 0, null, Content.CompositeLibraryId, null, null, null);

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
            byte[] attachmentFile = await CmsApi.Current.GetContentAttachmentFileAsync(Content.CompositeLibraryId, Content.ContentId, attachment.AttachmentId);

            // Nothing is opened or recorded when no file data comes back.
            if (attachmentFile == null)
                return;

            await NativeMethods.OpenFileInUserDefault(attachmentFile, attachment.Name, attachment.Extension);

            // Recorded only after the open call completes.
            AnalyticsApi.Current.SaveEvent(CCAnalyticType.AttachmentOpened, new CCAnalyticObject[]
            {
               new CCAnalyticObject
               {
                 ItemId = Content.ContentId,
                 ParentId = Content.CompositeLibraryId,
                 Type = AnalyticObjectType.Content
               }
            });
        }

        /// <summary>
        /// Creates a ContentAttachment for the specified path.
        /// </summary>
        /// <param name="filePath">Full file path for the attachment.</param>
        /// <param name="isLink">Is the attachment just a link to the file path.</param>
        /// <returns>Newly created Attachment.</returns>
        private async Task<ContentAttachment> AddFileAttachmentAsync(string filePath, bool isLink)
        {
            ContentAttachmentSettings contentAttachmentSettings = new ContentAttachmentSettings()
            {
                Name = System.IO.Path.GetFileName(filePath),
                ContentId = Content.ContentId,
                AttachmentType = isLink ? ContentAttachmentType.Link : ContentAttachmentType.Attachment
            };

            // May return null; callers treat null as a failed creation.
            ContentAttachment contentAttachment = await CmsApi.Current.CreateContentAttachment(Content.CompositeLibraryId, Content.ContentId, contentAttachmentSettings);

            return contentAttachment;
        }

        /// <summary>
        /// Opens a dialog to confirm removing the specified attachment.
        /// </summary>
        /// <param name="attachment">Attachment to be removed.</param>
        private async void RemoveAttachment(ContentAttachment attachment)
        {
            HiveDialog dialog = new ConfirmRemoveContentAttachmentDialog
            {
                Attachment = attachment
            };

            bool? result = dialog.ShowDialog();
            // Anything other than an explicit confirmation, including null, cancels the removal.
            if (!(result == true))
            {
                return;
            }

            // The server removal is awaited before the local list changes, so the item stays
            // visible if the call throws.
            await CmsApi.Current.RemoveContentAttachment(Content.CompositeLibraryId, Content.ContentId, attachment.AttachmentId);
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
