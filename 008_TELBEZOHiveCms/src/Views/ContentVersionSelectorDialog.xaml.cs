using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using System.Windows;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for ContentVersionSelectorDialog.xaml
    /// </summary>
    public partial class ContentVersionSelectorDialog : Window, IWindow
    {
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="viewModel">The DataContext for this dialog</param>
        /// <param name="ownerWindow">The associated owner window</param>
        public ContentVersionSelectorDialog(IViewModelBase viewModel, IWindow ownerWindow)
        {
            InitializeComponent();

            DataContext = viewModel;
            // The owner's Self supplies the parent window, so ownerWindow must be non-null and
            // already shown.
            Owner = ownerWindow.Self;
            ShowActivated = true;
        }

        /// <inheritdoc />
        public Window Self => this;

        void IWindow.Close()
        {
            // Closing through IWindow always sets DialogResult true, which ends ShowDialog with a
            // true result.
            DialogResult = true;
        }
    }
}
