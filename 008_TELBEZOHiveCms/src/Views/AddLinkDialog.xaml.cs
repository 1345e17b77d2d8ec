/*
 * Modal dialog for adding a link, bound to any view model and owned by the caller's Window.
 */
using TELBEZO.Hive.Cms.Abstractions;
using System.Windows;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for AddLinkDialog.xaml
    /// </summary>
    public partial class AddLinkDialog : Window, IWindow
    {
        /// <summary>
        /// The constructor
        /// </summary>
        public AddLinkDialog(ViewModels.IViewModelBase viewModel, IWindow ownerWindow)
        {
            InitializeComponent();

            DataContext = viewModel;
            Owner = ownerWindow.Self;
            ShowActivated = true;
        }
        /// <inheritdoc />
        public Window Self => this;

        /// <summary>
        /// Setting DialogResult closes the dialog and makes ShowDialog return true.
        /// </summary>
        void IWindow.Close()
        {
            DialogResult = true;
        }
    }
}
