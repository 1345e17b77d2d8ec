/*
 * The attachments part of the content details: it adds attachments from file paths, opens or
 * downloads one through commands, and raises AttachmentCountChanged.
 */
using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IContentDetailAttachmentsViewModel : IContentDetailComponentViewModel
    {
        Task AddAttachmentsAsync(IReadOnlyCollection<string> filePaths);
        Task OpenAttachmentAsync(ContentAttachment attachment);
        AsyncCommand OpenAttachmentCommand { get; }
        AsyncCommand DownloadAttachmentCommand { get; }

        event EventHandler AttachmentCountChanged;
    }
}
