/*
 * Hosts a dialog that lists Revit family types from its view model. It keeps a cached reference to
 * that view model in step with DataContext and passes two user actions to it: pressing Tab in the
 * filter box, and scrolling the grid to its bottom.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Extensions;
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.Views
{
	public partial class RevitFamilyTypesSelectorDialog : Window, IWindow
	{
		public RevitFamilyTypesSelectorDialog(RevitFamilyTypesSelectorViewModel viewModel, IWindow ownerWindow)
		{
			_viewModel = viewModel;
			DataContext = viewModel;
			InitializeComponent();
			this.InitOwnerWindow(ownerWindow);
		}

		public Window Self
		{
			get { return this; }
		}

		private void RevitFamilyTypesSelectorDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if(e.NewValue is RevitFamilyTypesSelectorViewModel viewModel)
			{
				_viewModel = viewModel;
			}
		}

		private RevitFamilyTypesSelectorViewModel _viewModel;

		private async void RevitTypeSelectorFilterTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.Key == Key.Tab)
			{
				var filteredIndex = 0;
				
				// With the index fixed at 0, this only checks that the filtered list is not empty;
				// then the filter text is cleared and CloseTaskDialog is awaited.
				if(_viewModel.FilteredRevitFamilyTypes.Count > filteredIndex)
				{
					RevitTypeSelectorFilterTextBox.Text = string.Empty;
					await _viewModel.CloseTaskDialog();
				}
			}
		}

		private async void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			var scrollViewer = e.OriginalSource as ScrollViewer;
			if(scrollViewer is null)
			{
				return;
			}

			// Divide between datagrid height and total, result is the dynamic percentage height.
			var dynamicPercentage = scrollViewer.ViewportHeight / scrollViewer.ExtentHeight;
			// True once the bottom of the viewport reaches the end of the extent, e.g. offset 600,
			// viewport 400, extent 1000 gives 0.6 + 0.4 = 1, so more family types load.
			if(scrollViewer.VerticalOffset / scrollViewer.ExtentHeight + dynamicPercentage >= 1)
			{
				await _viewModel.LoadMoreFamilyTypes();
			}
		}

		void IWindow.Close()
		{
			Close();
		}
	}
}
