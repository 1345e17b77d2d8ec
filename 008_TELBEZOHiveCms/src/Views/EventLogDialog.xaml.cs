using System.Windows;
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for EventLogDialog.xaml
    /// </summary>
    public partial class EventLogDialog : Window, Abstractions.IWindow
    {
        /// <summary>
        /// Internal, so only code in this assembly can create the dialog.
        /// </summary>
        internal EventLogDialog(EventLogViewModel viewModel, Window ownerWindow)
        {
            InitializeComponent();
            // The view (EventLogView) binds to the view model, whose close button closes this window.
            DataContext = viewModel;
            Owner = ownerWindow;
            viewModel.Window = this;
        }

        public Window Self => this;

        void Abstractions.IWindow.Close()
        {
            Close();
        }
    }
}
