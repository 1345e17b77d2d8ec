using System.Windows;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for ErrorDialog.xaml
    /// </summary>
    public partial class ErrorDialog : Window
    {
        /// <summary>
        /// The view model argument is not stored or assigned here, so the dialog keeps no reference
        /// to it.
        /// </summary>
        public ErrorDialog(ViewModels.ErrorViewModel viewModel)
        {
            InitializeComponent();
        }
        
        private void CopyToClipboardButton_OnClick(object sender, RoutedEventArgs e)
        {
        }

        private void CopyToClipboardButton_OnMouseLeave(object sender, MouseEventArgs e)
        {
        }
    }
}
