using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using TELBEZO.Accounts.Shared.Models;
using TELBEZO.Analytics;
using TELBEZO.Analytics.Operations;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Controllers;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Util.DebugTools;
using TELBEZO.Util.DebugTools.BaseClasses;
using TELBEZO.Util.LoggingTools;
using TELBEZO.Util.LoggingTools.LoggingBaseClasses;

namespace TELBEZO.Hive.Cms.Views
{
    public partial class UserSelectorDialog : IWindow
    {
        /// <summary>
        /// Set only while UpdateCheckBox pushes IsChecked onto the selected rows, so handlers can
        /// ignore the changes it causes itself.
        /// </summary>
        private bool _suspendItemSelectionEvent;

        private readonly UserSelectorViewModel _viewModel;

        public UserSelectorDialog(UserSelectorViewModel viewModel, IWindow ownerWindow)
        {
            DataContext = _viewModel = viewModel;
            InitializeComponent();
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
        }

        /// <summary>
        /// Sets a selected user item count in a textbox
        /// </summary>

        private void UpdateSelectedUserItemCount()
        {
            // Counts rows selected in the grid, not rows whose box is checked; an empty list gives
            // "0 selected item(s)".
            var count = _viewModel.UserItems.Count(ui => ui.IsSelected);

            SelectedUserItemsCountTextBlock.Text = $"{count} selected item(s)";
        }

        /// <summary>
        /// Changes a selected user item IsChecked value
        /// </summary>
        private void UpdateCheckBox(bool isChecked)
        {
            // Each IsChecked write can raise the row checkbox's Checked or Unchecked handler,
            // which calls back in here; the flag marks that re-entry.
            _suspendItemSelectionEvent = true;

            foreach (var user in _viewModel.UserItems)
            {
                // Only grid-selected rows follow the clicked box, so one click sets every selected
                // row to the same value.
                if (user.IsSelected)
                {
                    user.IsChecked = isChecked;
                }
            }

            _suspendItemSelectionEvent = false;
        }

        /// <summary>
        /// OK: the view model takes the checked users, and the dialog closes itself as accepted (closing through
        /// IWindow does nothing).
        /// </summary>
        private void AcceptHandler(object sender, RoutedEventArgs e)
        {
            _viewModel.OkCommand.Execute(null);
            DialogResult = true;
        }

        private void SelectItemCheckbox_OnChecked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBox(true);
        }

        private void SelectItemCheckbox_OnUnchecked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBox(false);
        }
        /// <summary>
        /// Returns null, so callers of Self get no window from this dialog.
        /// </summary>
        public Window Self => null;
        #region IWindow

        /// <summary>
        /// Left empty on purpose: closing through IWindow does nothing.
        /// </summary>
        void IWindow.Close()
        {
            // can only be closed from within itself
        }

        #endregion
    }
}
