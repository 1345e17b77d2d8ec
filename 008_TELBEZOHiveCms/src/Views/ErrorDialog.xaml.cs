/*
 * Shows an error view model in a dialog and lets the user copy its message to the clipboard.
 */
using System.Windows;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for ErrorDialog.xaml
    /// </summary>
    public partial class ErrorDialog : Window
    {
        public ErrorDialog(ViewModels.ErrorViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
        
        private void CopyToClipboardButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Reads the message back from DataContext, so the cast needs it to still be an
            // ErrorViewModel; a null message is copied as an empty string.
            Clipboard.SetText(((ViewModels.ErrorViewModel)DataContext).ErrorMessage ?? string.Empty);
        }

        private void CopyToClipboardButton_OnMouseLeave(object sender, MouseEventArgs e)
        {
            CopyToClipboardToolTip.IsOpen = false;
        }
    }
}
