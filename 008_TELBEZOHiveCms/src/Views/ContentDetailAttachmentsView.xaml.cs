/*
 * Code-behind for the attachment list of a content detail view, handing mouse and drag-and-drop
 * input to its view model. It keeps the data context as the attachments view model interface, and
 * each handler takes the attachment from the sender item or element and passes it on. A drag is
 * accepted as a copy only when it offers at least one of the configured attachment formats. A drop
 * opens the attachment on the target item, and a mouse press opens or downloads an attachment
 * depending on the button.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Models;
using Microsoft.WindowsAPICodePack.Dialogs;
using File = TELBEZO.Hive.Cms.Shared.Models.ContentAttachment;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for ContentDetailAttachmentsView.xaml
    /// </summary>
    public partial class ContentDetailAttachmentsView : UserControl
    {
        private IContentDetailAttachmentsViewModel _viewModel;

        /// <summary>
        /// The constructor
        /// </summary>
        public ContentDetailAttachmentsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Capture the datacontext and cast to the subscribed Iviewmodel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentAttachmentsView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The "as" cast leaves the field null when the data context is another type, and the
            // handlers below use the field without checking it.
            _viewModel = DataContext as IContentDetailAttachmentsViewModel;
        }
        
        /// <summary>
        /// Drag and drop attachment event
        /// </summary>
        private async void DragAndDropItemControl_OnPreviewDrop(object sender, DragEventArgs e)
        {
            // The attachment comes from the item that was dropped onto, not from the dropped data.
            var attachment = (File)((DragAndDropItemControl)sender).Item;
            await _viewModel.OpenAttachmentAsync(attachment);
        }

        private void DragAndDropItemControl_OnPreviewDragEnter(object sender, DragEventArgs e)
        {
            var formats = e.Data.GetFormats();
            var attachmentFormats = Constants.Clipboard.DataFormats.Attachments;

            // Copy is shown when any offered format is in the attachment formats list; for
            // example, a drag offering only plain text gets None and cannot be dropped.
            e.Effects = (formats.Any(format => attachmentFormats.Contains(format)))
                ? DragDropEffects.Copy
                : DragDropEffects.None;

            // Marking the event handled keeps the Effects chosen here.
            e.Handled = true;
        }

        private async void AttachmentEventSetter_OnHandler(object sender, MouseButtonEventArgs e)
        {
            var border = (StackPanel)sender;
            // A left press opens the attachment; any other button, such as right, downloads it.
            var command = e.LeftButton == MouseButtonState.Pressed
                ? _viewModel.OpenAttachmentCommand
                : _viewModel.DownloadAttachmentCommand;
            // Nothing runs when the chosen command is unset.
            if (command != null)
            {
                var attachment = (File)border.DataContext;
                await command.ExecuteAsync(attachment);
            }
        }
    }
}
