/*
 * Confirmation window for deleting content. It binds the supplied view model as its DataContext,
 * warns when the option checkbox is ticked, and exposes itself and its close action through
 * IWindow.
 */
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MessageBox = System.Windows.MessageBox;

namespace TELBEZO.Hive.Cms.Views
{
    public partial class DeleteContentDialog : Window, IWindow
    {
        public DeleteContentDialog(IViewModelBase viewModel, IWindow ownerWindow)
        {
            InitializeComponent();

            DataContext = viewModel;
        }

        public Window Self => this;

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so the warning appears only when the click leaves the
            // box checked; unchecked or indeterminate shows nothing.
            if ( ( (CheckBox) sender).IsChecked == true)
            {
                MessageBox.Show("This will delete the bundle from the cloud and from your computer. This might take a few minutes depending the size of the bundle");
            }
        }

        void IWindow.Close()
        {
            Close();
        }
    }
}
