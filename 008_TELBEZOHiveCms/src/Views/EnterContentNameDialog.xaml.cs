/*
 * Dialog for entering a content name; it only binds the given view model and exposes itself and
 * Close through IWindow.
 */
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using System.Windows;

namespace TELBEZO.Hive.Cms.Views
{
    public partial class EnterContentNameDialog : Window, IWindow
    {
        public EnterContentNameDialog(IViewModelBase viewModel, IWindow ownerWindow)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        public Window Self => this;

        void IWindow.Close()
        {
            Close();
        }
    }
}
