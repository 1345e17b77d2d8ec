using TELBEZO.Client.Shared.Services.Files;
using System.Windows;
using System.Windows.Controls;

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
            // The view model field is set after the XAML is built, so handlers must run only after
            // construction.
            InitializeComponent();

            _viewModel = viewModel;
        }

        private void DragAndDropItemControl_OnPreviewDrop(object sender, DragEventArgs e)
        {
        }

        private void DragAndDropItemControl_OnPreviewDragEnter(object sender, DragEventArgs e)
        {
        }

        private void AttachmentButton_OnClick(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Self exposes the concrete Window to callers that only hold the IWindow abstraction.
        /// </summary>
        public Window Self => this;

        /// <summary>
        /// Explicit implementation routes IWindow.Close to Window.Close.
        /// </summary>
        void Abstractions.IWindow.Close()
        {
            Close();
        }
    }
}
