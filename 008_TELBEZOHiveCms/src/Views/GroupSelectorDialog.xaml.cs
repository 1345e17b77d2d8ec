using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Accounts.Shared.Models;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Hive.Cms.Repositories;

#if ETABS
using TELBEZO.Hive.Cms.ETABSUI.Controls;
#elif SAP2000
using TELBEZO.Hive.Cms.SAP2000UI.Controls;
#elif PROTA
using TELBEZO.Hive.Cms.PRO_TAUI.Controls;
#elif REVIT
using TELBEZO.Hive.Cms.Controls;
#elif DRAWINGS
using TELBEZO.Hive.Cms.DrawingsUI;
using TELBEZO.Hive.Cms.DrawingsUI.Controls;
#endif

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for User Group Selector
    /// </summary>
    public partial class GroupSelectorDialog : IWindow
    {
        /// <summary>
        /// Exposes the main window for the dialog.
        /// </summary>
        public Window Self => this;

        /// <summary>
        /// Holds the <see cref="ViewModelBase"/> for the dialog.
        /// </summary>
        private readonly GroupSelectorViewModel _viewModel;

        /// <summary>
        /// Suspends the <c>SelectItemCheckbox_OnChecked</c> and <c>SelectItemCheckbox_OnUnchecked</c> events when the sleection is programmatically set.
        /// </summary>
        private bool _suspendItemSelectionEvent;

        /// <summary>
        /// Constructor for the Drawing Group Selector Dialog.
        /// </summary>
        public GroupSelectorDialog(GroupSelectorViewModel viewModel, IWindow ownerWindow)
        {
            this.InitializeComponent();

            this.DataContext = this._viewModel = viewModel;
            this.Owner = ownerWindow.Self;
        }

        /// <inheritdoc />
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            var focused = Keyboard.Focus(this.FilterTextBox);

            if (focused == null)
            {
                return;
            }

            focused.Focus();
            this.FilterTextBox.SelectAll();
        }

        /// <summary>
        /// Closes the Revit Dialog if the key pressed is escape.
        /// </summary>
        private async void SearchTextBox_OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Clear the search text box if escape is pressed and the text is not empty.
            if (e.Key == Key.Escape)
            {
                if (this.FilterTextBox.Text != string.Empty)
                {
                    this.FilterTextBox.Text = string.Empty;
                    // Focus and highlight the search text.
                    var focused = Keyboard.Focus(this.FilterTextBox);

                    if (focused != null)
                    {
                        focused.Focus();
                        this.FilterTextBox.SelectAll();
                    }
                }
                else
                {
                    // Close the browser window if the search box is already empty and escape is pressed.
                    this.Close();
                }
                e.Handled = true;
                return;
            }

            // Only searches when Enter key is presed.
            if (e.Key != Key.Enter)
            {
                return;
            }

            e.Handled = true;
            await this._viewModel.SearchAsync(newSearch: true);

            // Focus and highlight the search text.
            var focusedControl = Keyboard.Focus(this.FilterTextBox);
            if (focusedControl != null)
            {
                focusedControl.Focus();
                this.FilterTextBox.SelectAll();
            }
        }

        /// <summary>
        /// Select the item when the checkbox is checked.
        /// </summary>
        private void SelectItemCheckbox_OnChecked(object sender, RoutedEventArgs e)
        {
            if (this._suspendItemSelectionEvent || !(sender is CheckBox checkBox) || !(checkBox.DataContext is SelectableAndCheckableDataItem<Group> dataContext) || dataContext.IsSelected)
            {
                return;
            }

            dataContext.IsSelected = true;
            this.UpdateSelectedGroupItemCount();
        }

        /// <summary>
        /// Unselect the item when the checkbox is unchecked.
        /// </summary>
        private void SelectItemCheckbox_OnUnchecked(object sender, RoutedEventArgs e)
        {
            if (this._suspendItemSelectionEvent || !(sender is CheckBox checkBox) || !(checkBox.DataContext is SelectableAndCheckableDataItem<Group> dataContext) || !dataContext.IsSelected)
            {
                return;
            }

            dataContext.IsSelected = false;
            this.UpdateSelectedGroupItemCount();
        }

        /// <summary>
        /// Updates all checkboxes to match their corresponding item.
        /// </summary>
        private void UpdateCheckBox(bool isChecked)
        {
            this._suspendItemSelectionEvent = true;
            foreach (var groupItem in this._viewModel.GroupList)
            {
                groupItem.IsSelected = isChecked;
            }
            this._suspendItemSelectionEvent = false;

            this.UpdateSelectedGroupItemCount();
        }

        /// <summary>
        /// Updates the selected item count label.
        /// </summary>
        private void UpdateSelectedGroupItemCount()
        {
            var selectedCount = this._viewModel.GroupList.FindAll(x => x.IsSelected).Count;
            this.SelectedUserGroupItemsCountTextBlock.Text = $"Selected User Group Count: {selectedCount.ToString()}";
        }

        /// <inheritdoc />
        void IWindow.Close()
        {
            this.Close();
        }
    }
}
