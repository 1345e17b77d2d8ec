using System.Windows;
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for EventLogDialog.xaml
    /// </summary>
    public partial class EventLogDialog : Window
    {
        /// <summary>
        /// Internal, so only code in this assembly can create the dialog.
        /// </summary>
        internal EventLogDialog(EventLogViewModel viewModel, Window ownerWindow)
        {
            InitializeComponent();
        }
    }
}
