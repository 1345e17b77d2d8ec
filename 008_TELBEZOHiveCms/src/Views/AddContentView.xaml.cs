/*
 * Code-behind for a content-adding view. It keeps a typed reference to its AddContentViewModel and
 * passes two grid actions to it. Releasing Delete removes the selected rows. Picking a new library
 * in the combo assigns that library to every record the view model holds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for AddContentView.xaml
    /// </summary>
    public partial class AddContentView
    {
        private AddContentViewModel _viewModel;
        
        public AddContentView()
        {
          InitializeComponent();
          // The view model is only known once a DataContext is assigned, so the reference is
          // captured on each change rather than in the constructor.
          DataContextChanged += AddContentView_DataContextChanged;
        }

        private void AddContentView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
          // A DataContext of any other type, or null, leaves the previously captured view model in
          // place.
          if (!(DataContext is AddContentViewModel viewModel))
          {
            return;
          }

          _viewModel = viewModel;
        }

        private void FilesGrid_OnDrop(object sender, DragEventArgs e)
        {
        }

        private void FilesGrid_OnDragEnter(object sender, DragEventArgs e)
        {
        }

        private void ContentGrid_OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
          if (e.Key == Key.Delete)
          {
            // Passes the grid's current selection as it stands, so releasing Delete with no rows
            // selected hands over an empty collection.
            _viewModel.ExecuteRemoveCommand(AddContentDataGrid.SelectedItems);
          }
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
          // Returns early unless a library (MyLibrary) is picked, ItemsSource is a single
          // AddContentGridRecord, and its library Id differs from the pick.
          if (!(LibraryCombo.SelectedItem is MyLibrary selectedLibrary) || !(AddContentDataGrid.ItemsSource is AddContentGridRecord itemSource) ||
              itemSource.SelectedLibrary?.Id == selectedLibrary.Id)
          {
            return;
          }

          // Applies the pick to every record in the view model, not only to the rows shown or
          // selected in the grid.
          foreach (var addContentGridRecord in _viewModel.AddContentGridRecords)
          {
            var importItem = addContentGridRecord;
            importItem.SelectedLibrary = selectedLibrary;
          }

          // Requests a redraw of the grid after its records were changed in place.
          AddContentDataGrid.InvalidateVisual();
        }
    }
}
