/*
 * Dialog for selecting project elements that binds the given view model as DataContext and exposes
 * itself and Close through IWindow.
 */
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using System.Windows;

namespace TELBEZO.Hive.Cms.Views
{
    public partial class RevitProjectElementSelectorDialog : Window, IWindow
    {
        public RevitProjectElementSelectorDialog(IViewModelBase viewModel, IWindow ownerWindow)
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
