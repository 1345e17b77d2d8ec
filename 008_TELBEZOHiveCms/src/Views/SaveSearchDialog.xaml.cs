/*
 * Code-behind for the save-search dialog, bound to a SaveSearchViewModel. On load it sets the
 * title and the radio buttons depending on whether the search name may change, then resizes the
 * window. It also marks newly raised progress messages as formatted. Each change to the permission
 * list selection is turned into lists of added and removed account ids on the view model.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Extensions;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Hive.Cms.UIShared;

namespace TELBEZO.Hive.Cms.Views
{
	/// <summary>
	/// Interaction logic for SaveSearchDialog.xaml
	/// </summary>
	public partial class SaveSearchDialog : Window, IWindow
	{
		private readonly SaveSearchViewModel _viewModel;
		
		public SaveSearchDialog(SaveSearchViewModel viewModel, IWindow ownerWindow = null)
		{
			DataContext = _viewModel = viewModel;
			InitializeComponent();
			_viewModel.PropertyChanged += _viewModel_PropertyChanged;
			this.InitOwnerWindow(ownerWindow);
		}

		private void AdjustWindowSize()
		{
			// Resizes only when the window is taller than its minimum: the height becomes
			// MinHeight plus (MinHeight - 400), e.g. a MinHeight of 500 gives 600.
			if (ActualHeight > MinHeight)
			{
				Height = MinHeight;
				var heightAdjustment = MinHeight - 400;

				Height += heightAdjustment;
			}
		}
		
		private void SaveSearchWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// When the name can change, both radio buttons show with New preselected and the name
			// box disabled; otherwise they are hidden but still take layout space.
			if (_viewModel.CanNameSearchChange)
			{
				Title = "Save New Search";
				OverwriteRadioButton.Visibility = Visibility.Visible;
				NewRadioButton.Visibility = Visibility.Visible;
				NewRadioButton.IsChecked = true;
				NameTextBox.IsEnabled = false;
			}
			else
			{
				Title = "Save Search";
				OverwriteRadioButton.Visibility = Visibility.Hidden;
				NewRadioButton.Visibility = Visibility.Hidden;
			}

			AdjustWindowSize();
		}

		private void _viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(_viewModel.ProgressMessages) && _viewModel.ProgressMessages is not null
			                                                          && !_viewModel.ProgressMessages.HasBeenFormatted)
			{
				// Only this flag is set here, and only when a ProgressMessages value that is not
				// yet formatted is raised.
				_viewModel.ProgressMessages.HasBeenFormatted = true;
			}
		}

		private void PermissionListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The id lists describe just this one selection event, so they are emptied before
			// being rebuilt.
			_viewModel.AddedAccountIds.Clear();
			_viewModel.RemovedAccountIds.Clear();

			var previousAccountItems = new List<Account>();
			foreach (var item in e.RemovedItems)
			{
				if (item is Account removedAccount)
				{
					previousAccountItems.Add(removedAccount);
				}
			}

			foreach (var addedItem in e.AddedItems)
			{
				// An account counts as added only if it is not also among this event's removed
				// items; the second pass applies the mirror rule to removals.
				if (addedItem is Account account && !previousAccountItems.Contains(account))
				{
					_viewModel.AddedAccountIds.Add(account.Id);
				}
			}

			previousAccountItems.Clear();
			foreach (var item in e.AddedItems)
			{
				if (item is Account removedAccount)
				{
					previousAccountItems.Add(removedAccount);
				}
			}

			foreach (var removedItem in e.RemovedItems)
			{
				if (removedItem is Account account && !previousAccountItems.Contains(account))
				{
					_viewModel.RemovedAccountIds.Add(account.Id);
				}
			}
		}

		public Window Self => this;

		void IWindow.Close()
		{
			Close();
		}
	}
}
