/*
 * Code-behind for a feedback window that gathers attachment paths into its view model from two
 * sources: files or folders dropped onto a drag-and-drop area, and files picked in a multi-select
 * open dialog. Directory paths go to the view model's folder method and other paths to its file
 * method. The window is tied to the given owner and exposed through the window abstraction.
 */
using TELBEZO.Client.Shared.Services.Files;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using TELBEZO.Hive.Cms.Extensions;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for FeedbackDialog.xaml
    /// </summary>
    public partial class FeedbackDialog : Abstractions.IWindow
    {
        private readonly ViewModels.FeedbackViewModel _viewModel;

        public FeedbackDialog(ViewModels.FeedbackViewModel viewModel, Abstractions.IWindow ownerWindow)
        {
            InitializeComponent();

            _viewModel = viewModel;
            DataContext = viewModel;
            this.InitOwnerWindow(ownerWindow);
        }

        /// <summary>
        /// Handles the drop in the preview phase; when the drop carries no file paths, an empty
        /// array is used so nothing is added.
        /// </summary>
        private void DragAndDropItemControl_OnPreviewDrop(object sender, DragEventArgs e)
        {
            // A dropped folder gives all its files.
            foreach (var path in e.GetFilePaths() ?? new string[0])
            {
                // Any path that is not an existing directory, including one that no longer exists,
                // goes to AddFile.
                if (Directory.Exists(path))
                    _viewModel.AddFolder(path);
                else
                    _viewModel.AddFile(path);
            }
            // Marking the preview event handled keeps the control under the pointer from also
            // processing the drop.
            e.Handled = true;
        }

        private void DragAndDropItemControl_OnPreviewDragEnter(object sender, DragEventArgs e)
        {
            // Only file drops show the copy cursor; any other dragged data is refused.
            e.Effects = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        private void AttachmentButton_OnClick(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Multiselect = true, Title = "Attach Files" };
            // ShowDialog returns a nullable bool, so only an explicit true adds the files;
            // cancelling leaves the list unchanged.
            if (dialog.ShowDialog(this) == true)
                _viewModel.AddFiles(dialog.FileNames);
        }

        public Window Self => this;

        void Abstractions.IWindow.Close()
        {
            Close();
        }
    }
}
