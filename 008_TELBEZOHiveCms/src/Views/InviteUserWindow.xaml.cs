/*
 * Shows the user-invite form, bound to an InviteUsersViewModel, and closes itself through the
 * IWindow abstraction.
 */
using System.Windows;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for InviteUserWindow.xaml
    /// </summary>
    public partial class InviteUserWindow : Window, IWindow
    {
        private readonly InviteUsersViewModel _viewModel;

        public InviteUserWindow(InviteUsersViewModel viewModel, IWindow ownerWindow)
        {
            // DataContext is set before InitializeComponent, so the bindings declared in XAML find
            // the view model as soon as the elements load.
            DataContext = _viewModel = viewModel;
            InitializeComponent();
        }

        public Window Self => this;

        void IWindow.Close()
        {
            Close();
        }
    }
}
