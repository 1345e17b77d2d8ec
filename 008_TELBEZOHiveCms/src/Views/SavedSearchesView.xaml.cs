/*
 * Code-behind for the saved-searches list. It tracks its SavedSearchesViewModel through
 * DataContextChanged and handles double clicks on rows, either executing the clicked search or
 * marking it selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELBEZO.Analytics;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Hive.Cms.Views.Dashboards;
using TELBEZO.Util.LoggingTools;

namespace TELBEZO.Hive.Cms.Views
{
	public partial class SavedSearchesView : UserControl
	{
		private SavedSearchesViewModel _viewModel;

		public SavedSearchesView()
		{
			InitializeComponent();
			DataContextChanged += SavedSearchesView_DataContextChanged;
		}
		
		private void SavedSearchRowMouseDoubleClick_OnHandler(object sender, MouseButtonEventArgs e)
		{
			// Check if the user actually double clicked on a cell and not on the top row
			if(e.OriginalSource is Border border && border.Name == "DataGridRowBorder"
			                                     && _viewModel is not null)
			{
				// Matching the border by name limits this to clicks inside a data row; the cast
				// expects that border's DataContext to be a SavedSearchItem.
				_viewModel.Execute(((SavedSearchItem)border.DataContext).Data);
			}
		}

		/// <summary>
		/// Looks for a different border name and only marks the item selected, without executing
		/// it.
		/// </summary>
		private void SavedSearchItem_PreviewDoubleClicked(object sender, MouseButtonEventArgs e)
		{
			//Set the selected search in the viewmodel when double clicked
			if(e.OriginalSource is Border border && border.Name == "ElementGridRowBorder"
			                                     && _viewModel is not null)
			{
				((SavedSearchItem)border.DataContext).IsSelected = true;
			}
		}

		private void SavedSearchesView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
			// The as cast leaves _viewModel null for any other data context, and both handlers
			// check for that before using it.
			_viewModel = args.NewValue as SavedSearchesViewModel;
		}
	}
}
