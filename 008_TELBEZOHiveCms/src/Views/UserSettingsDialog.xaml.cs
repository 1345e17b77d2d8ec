using System.Windows;
using System.Windows.Controls;

using TELBEZO.Accounts.Shared.Models;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for UserSettingsView.xaml
    /// </summary>
    public partial class UserSettingsDialog : IWindow
    {
        /// <summary>
        /// The view model is the dialog's data context; the owner is not stored.
        /// </summary>
        public UserSettingsDialog(UserSettingsViewModel viewModel, IWindow ownerWindow)
        {
            
            InitializeComponent();
            DataContext = viewModel;
        }

        /// <summary>
        /// Returns null, so callers of Self get no window.
        /// </summary>
        public Window Self => null;
        #region IWindow

        void IWindow.Close()
        {
            // can only be closed from witin itself
        }

        #endregion
    }
}
