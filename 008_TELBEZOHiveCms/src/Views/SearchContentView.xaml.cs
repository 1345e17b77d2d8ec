using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.SharedProps.Acad.Controls;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for SearchContentView.xaml
    /// </summary>
    public partial class SearchContentView : UserControl
    {
        /// <summary>
        /// The view model of this view.
        /// </summary>
        private SearchContentViewModel _viewModel;

        /// <summary>
        /// Handles the user request to update the selected item or items.
        /// </summary>
        public event UpdateItemsHandler UpdateItems
        {
            add { _updateItems += value; }
            remove { _updateItems -= value; }
        }

        /// <summary>
        /// Handles the user request to copy the selected item or items.
        /// </summary>
        public event CopyItemsHandler CopyItem
        {
            add { _copyItems += value; }
            remove { _copyItems -= value; }
        }

        /// <summary>
        /// Delegate type for the <see cref="UpdateItems"/> event.
        /// </summary>
        /// <param name="sender">The object which raised this event.</param>
        /// <param name="e">The event arguments for this event.</param>
        public delegate void UpdateItemsHandler(object sender, UpdateItemEventArgs e);

        /// <summary>
        /// Delegate type for the <see cref="CopyItem"/> event.
        /// </summary>
        /// <param name="sender">The object which raised this event.</param>
        /// <param name="e">The event arguments for this event.</param>
        public delegate void CopyItemsHandler(object sender, CopyItemEventArgs e);

        /// <summary>
        /// Flag indicating whether or not to update the search in the ViewModel.
        /// </summary>
        private bool _updateSearch;

        /// <summary>
        /// A flag indicating if the view is currently loading the content.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// The column header last used for sorting the search results table.
        /// </summary>
        private GridViewColumnHeader _listViewSortCol;

        /// <summary>
        /// Handlers of the <see cref="UpdateItems"/> event.
        /// </summary>
        private UpdateItemsHandler _updateItems;

        /// <summary>
        /// Handlers of the <see cref="CopyItem"/> event.
        /// </summary>
        private CopyItemsHandler _copyItems;

        /// <summary>
        /// Initialize a new instance of the <see cref="SearchContentView"/> class.
        /// </summary>
        public SearchContentView()
        {
            InitializeComponent();

            // The view model arrives through DataContext, so the property subscription is attached
            // and detached in this handler.
            DataContextChanged += SearchContentView_DataContextChanged;

            // Header clicks are handled once at the table level. A handler on each column header
            // is not needed.
            SearchResultsTable.AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(SearchResultsTable_HeaderClick));
        }

        /// <summary>
        /// Unsubscribing and closing the old view model before taking the new one means a replaced
        /// view model no longer drives this view's layout switching.
        /// </summary>
        private async void SearchContentView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                _viewModel.PropertyChanged -= _viewModel_PropertyChanged;

                // The old view model is awaited to close before the new one is attached, so its
                // close work finishes while it is still the current _viewModel.
#if SEARCH_OTHER_PRODUCT // Not built: the other product's awaitable view-model close (this one's Close ends a dialog).
                await _viewModel.Close();
#endif
            }

            if (e.NewValue != null)
            {
                // A DataContext that is not a SearchContentViewModel leaves _viewModel null here,
                // so the next line would throw.
                _viewModel = e.NewValue as SearchContentViewModel;

                _viewModel.PropertyChanged += _viewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// Shows the result control that matches [SearchContentViewModel.ActiveViewLayout] when it is updated.
        /// </summary>
        /// <param name="sender">The object which raised this event.</param>
        /// <param name="e">The event arguments for this event.</param>
        private void _viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only layout changes matter here. Other property notifications are ignored so the
            // visible results control is not reset on every change.
            if (e.PropertyName.Equals(nameof(SearchContentViewModel.ActiveViewLayout)))
            {
                switch (_viewModel.ActiveViewLayout)
                {
                    case ViewLayout.List:
                        SearchContentsListBox.Visibility = Visibility.Hidden;
                        SearchContentsListBox2.Visibility = Visibility.Visible;
                        SearchResultsTable.Visibility = Visibility.Hidden;
                        break;
                    case ViewLayout.Table:
                        SearchContentsListBox.Visibility = Visibility.Hidden;
                        SearchContentsListBox2.Visibility = Visibility.Hidden;
                        SearchResultsTable.Visibility = Visibility.Visible;
                        break;
                    // Any layout other than List or Table, including Tile and None, falls back to
                    // showing the tile list.
                    default:
                        SearchContentsListBox.Visibility = Visibility.Visible;
                        SearchContentsListBox2.Visibility = Visibility.Hidden;
                        SearchResultsTable.Visibility = Visibility.Hidden;
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the <see cref="UIElement.DragEnter"/> routed event for the ContentsListBox.
        /// </summary>
        /// <param name="sender">The object which raised this event.</param>
        /// <param name="e">The event arguments for this event.</param>
        private void SeachContentView_OnDragEnter(object sender, DragEventArgs e)
        {

        }

        /// <summary>
        /// Shows the Content Details pane if the user chose to view a Preview item
        /// </summary>
        /// <param name="sender">The object that raised this event.</param>
        /// <param name="e">Contains information about the event data.</param>
        private void ContentItem_PreviewDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            ContentDetailsToggleButton.IsChecked = true;
        }

        private async void ContentDetailsToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            // A collapsed column of zero width is reopened at 260. Any width the user set before
            // is kept.
            if (ContentDetailsColumn.Width == new GridLength(0))
            {
                ContentDetailsColumn.Width = new GridLength(260);
            }

            // The details are loaded before the pane is shown, so the pane does not appear with
            // the previous item's data.
#if SEARCH_OTHER_PRODUCT // Not built: the details pane is loaded from the selection (Contents_OnSelectionChanged).
            await ContentDetailsView.LoadItemDetails(ContentDetailsView.HarvestContent);
#endif

            ContentDetailsView.Visibility = Visibility.Visible;
        }

        private void ContentDetailsToggleButton_OnUnchecked(object sender, RoutedEventArgs e)
        {
            ContentDetailsView.Visibility = Visibility.Collapsed;
        }

        private void ContentDetails_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetContentDetailsColumnMinMaxWidth();
        }

        private void SearchContentView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetContentDetailsColumnMinMaxWidth();
        }

        private void SetContentDetailsColumnMinMaxWidth()
        {
            //Uses an offset to bound the user's ability to resize Content Details column
            double contentDetailsOffset = 75;
            // The details column may grow to half the control width plus 75. For example, a width
            // of 1000 allows up to 575.
            ContentDetailsColumn.MaxWidth = (SearchContentUserControl.ActualWidth / 2) + contentDetailsOffset;
        }


        /// <summary>
        /// Closes the filter pane popup.
        /// </summary>
        /// <param name="sender">The object sending this event.</param>
        /// <param name="e">The event arguments for this event.</param>
        private void FilterPanePopup_OnClosed(object sender, EventArgs e)
        {
            FilterPanePopup.IsOpen = false;
        }

        private void ContentContextMenu_OnOpened(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Sync the Header Columns while scrolling horizontally.
        /// </summary>
        private void SearchResultsTable_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only horizontal changes are mirrored to the inner ScrollViewer, which keeps the
            // column headers lined up with the rows.
            if (e.HorizontalChange != 0)
            {
                SearchResultsTable.GetVisualChild<ScrollViewer>().ScrollToHorizontalOffset(e.HorizontalOffset);
            }
        }

        /// <summary>
        /// Handles the click on the update content menu item.
        /// </summary>
        /// <param name="sender">The object sending this event.</param>
        /// <param name="e">The event arguments for this event.</param>
        private void UpdateContent_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.UpdateAcadBlock();

        }

        /// <summary>
        /// Handles the click on the copy content menu item.
        /// </summary>
        /// <param name="sender">The object sending this event.</param>
        /// <param name="e">The event arguments for this event.</param>
        private void CopyAcadContent_Click(object sender, RoutedEventArgs e)
        {

        }

        private void SearchResultsTable_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            SearchResultsTable.MouseWheelHorizontal(e);
        }

        private SourceItem CurrentDragItem;

        /// <summary>
        /// Begins a drag and drop operation for the selected item (or items) of the [SearchResultsTable].
        /// </summary>
        /// <param name="sender">The object which raised this event.</param>
        /// <param name="e">The event arguments for this event.</param>
        private async void SearchResultsTable_MouseMove(object sender, MouseEventArgs e)
        {
            // Drag starts only while the left button is held. Mouse moves without a pressed button
            // are ignored.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            CurrentDragItem = new SourceItem
            {
                ListBox = SearchResultsTable,
                ListBoxItem = (ListViewItem)SearchResultsTable.ItemContainerGenerator.ContainerFromItem(SearchResultsTable.SelectedItem)
            };

            await MyDoDragAndDrop();
        }

        /// <summary>
        /// Drag and Drop.
        /// </summary>
        async Task MyDoDragAndDrop()
        {
            // There is no drag when the selected item has no generated container, such as no
            // selection or a virtualized row that is scrolled out of view.
            if (CurrentDragItem?.ListBoxItem == null)
            {
                return;
            }

            var data = new List<string>();

            // The dragged files are the local files of the chosen contents (the other product's CopyList and its
            // user's target folder are not in this product). CurrentDragItem only supplies the drag source element.
            foreach (Content content in _viewModel.SelectedContents.ToList())
            {
                data.AddRange(await _viewModel.GetContentActualPath(content));
            }

            // DoDragDrop blocks until the drop ends, and only a copy effect is offered.
            DragDrop.DoDragDrop(CurrentDragItem.ListBoxItem, data, DragDropEffects.Copy);
        }

        private void SearchResultsTable_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var item = SearchResultsTable.ItemContainerGenerator.ContainerFromItem(SearchResultsTable.SelectedItem)
                as ListViewItem;

            if (item != null)
            {
                // The loop walks up the visual tree from the clicked element. A click inside the
                // currently selected row clears the selection, which lets a second click on a
                // selected item deselect it.
                var interestedElement = e.OriginalSource as DependencyObject;
                while (interestedElement != null)
                {
                    // The SelectedItem check runs inside the loop because the selection can change
                    // between the lookup above and the walk.
                    if (interestedElement == item && !(SearchResultsTable.SelectedItem == null))
                    {
                        SearchResultsTable.SelectedItems.Clear();
                        break;
                    }
                    
                    interestedElement = VisualTreeHelper
                        .GetParent(interestedElement);
                }
            }
        }

        private void ContentDetailsView_LoadItem(object sender, LoadItemEventArgs e)
        {
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)sender).IsChecked)
            {
                // Multiple mode toggles items on each click without modifier keys. Extended mode
                // needs Ctrl or Shift for multi-select. Both lists are kept in the same mode.
                SearchContentsListBox2.SelectionMode = SelectionMode.Multiple;
                SearchContentsListBox.SelectionMode = SelectionMode.Multiple;
            }
            else
            {
                SearchContentsListBox2.SelectionMode = SelectionMode.Extended;
                SearchContentsListBox.SelectionMode = SelectionMode.Extended;
            }
        }

        /// <summary>
        /// Gets called when the selection in the search results changes.
        /// </summary>
        private async void Contents_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The view model takes the chosen contents and loads the details of one.
            await _viewModel.UpdateSelectionAsync(((ListBox)sender).SelectedItems.Cast<ContentItem>().ToList());
        }

        private void ContentListBoxList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // At the bottom while scrolling down, or at the top while scrolling up, the wheel
            // event is raised again on the parent, so the outer container scrolls instead of the
            // list absorbing the input.
            if (!(e.Delta > 0) && SearchContentsListBox2.GetVisualChild<ScrollViewer>().VerticalOffset ==
                SearchContentsListBox2.GetVisualChild<ScrollViewer>().ScrollableHeight ||
                (e.Delta > 0 && SearchContentsListBox2.GetVisualChild<ScrollViewer>().VerticalOffset == 0))
            {
                ((UIElement)SearchContentsListBox2.Parent).RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = MouseWheelEvent,
                    Source = sender
                });

                // Marking the event handled stops the inner list from also handling the same wheel
                // turn.
                e.Handled = true;
            }
        }

        private void ContentListBoxTile_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // This uses the same hand-off to the parent as the list layout, applied to the tile
            // list.
            if (!(e.Delta > 0) && SearchContentsListBox.GetVisualChild<ScrollViewer>().VerticalOffset ==
                SearchContentsListBox.GetVisualChild<ScrollViewer>().ScrollableHeight ||
                (e.Delta > 0 && SearchContentsListBox.GetVisualChild<ScrollViewer>().VerticalOffset == 0))
            {
                ((UIElement)SearchContentsListBox.Parent).RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = MouseWheelEvent,
                    Source = sender
                });

                e.Handled = true;
            }
        }

        private void ContentListBoxTile_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var item = SearchContentsListBox.ItemContainerGenerator.ContainerFromItem(SearchContentsListBox.SelectedItem)
                as ListViewItem;

            if (item != null)
            {
                var interestedElement = e.OriginalSource as DependencyObject;
                while (interestedElement != null)
                {
                    if (interestedElement == item && !(SearchContentsListBox.SelectedItem == null))
                    {
                        SearchContentsListBox.SelectedItems.Clear();
                        break;
                    }

                    interestedElement = VisualTreeHelper
                        .GetParent(interestedElement);
                }
            }
        }

        private void ContentListBoxList_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var item = SearchContentsListBox2.ItemContainerGenerator.ContainerFromItem(SearchContentsListBox2.SelectedItem)
                as ListViewItem;

            if (item != null)
            {
                var interestedElement = e.OriginalSource as DependencyObject;
                while (interestedElement != null)
                {
                    if (interestedElement == item && !(SearchContentsListBox2.SelectedItem == null))
                    {
                        SearchContentsListBox2.SelectedItems.Clear();
                        break;
                    }

                    interestedElement = VisualTreeHelper
                        .GetParent(interestedElement);
                }
            }
        }

        /// <summary>
        /// Begins a drag and drop operation for the selected item (or items) of the [SearchContentsListBox2].
        /// </summary>
        /// <param name="sender">The object which raised this event.</param>
        /// <param name="e">The event arguments for this event.</param>
        private async void ContentListBoxList_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            CurrentDragItem = new SourceItem
            {
                ListBox = SearchContentsListBox2,
                ListBoxItem = (ListBoxItem)SearchContentsListBox2.ItemContainerGenerator.ContainerFromItem(SearchContentsListBox2.SelectedItem)
            };

            await MyDoDragAndDrop();
        }

        /// <summary>
        /// Begins a drag and drop operation for the selected item (or items) of the [SearchContentsListBox].
        /// </summary>
        /// <param name="sender">The object which raised this event.</param>
        /// <param name="e">The event arguments for this event.</param>
        private async void ContentListBoxTile_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            CurrentDragItem = new SourceItem
            {
                ListBox = SearchContentsListBox,
                ListBoxItem = (ListBoxItem)SearchContentsListBox.ItemContainerGenerator.ContainerFromItem(SearchContentsListBox.SelectedItem)
            };

            // Ensure item is selected before starting the drop operation
            if (CurrentDragItem.ListBoxItem != null)
            {
                Selector.SetIsSelected(CurrentDragItem.ListBoxItem, true);
            }

            await MyDoDragAndDrop();
            
        }

        /// <summary>
        /// Implements the Excel Sorting for the user when clicking on column header to sort
        /// all rows by a given header text.
        /// </summary>
        private void SearchResultsTable_HeaderClick(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is GridViewColumnHeader headerClicked && headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                // Clicking the same column again keeps the direction the view model holds, and
                // Sort flips that direction after each sort, so repeated clicks alternate. A new
                // column, or a column of zero width, always starts ascending.
                ListSortDirection direction = headerClicked != null &&
                                              _listViewSortCol != null &&
                                              headerClicked.Column == _listViewSortCol.Column &&
                                              headerClicked.Column.ActualWidth != 0
                    ? (_viewModel.ListSortDirection == ListSortDirection.Descending
                        ? ListSortDirection.Descending
                        : ListSortDirection.Ascending)
                    : ListSortDirection.Ascending;

                // The column's index in the GridView picks the property name from
                // DataGridColumnsNoBlank, so both must list columns in the same order. A trailing
                // '*' is stripped so the name matches a Content property.
                string sortBy = $"{_viewModel.DataGridColumnsNoBlank[((GridView)SearchResultsTable.View).Columns.IndexOf(headerClicked.Column)]}".TrimEnd('*');

                // The header is remembered only after the direction is chosen, because the
                // comparison above needs the previously clicked column.
                _listViewSortCol = headerClicked;

                Sort(sortBy, direction);
            }
        }

        /// <summary>
        /// Updates the Search Results datagrid with new rows in sorted order
        /// Fires when user clicks on a column header to sort by that column
        /// </summary>
        /// <param name="sortBy"> The header text the user clicked on to sort by </param>
        /// <param name="direction"> The direction of the sort </param>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            //Save the value in the sortBy column to temp list
            var temp = new List<string>();
            // Values are read by reflection, using the property name from the header. Every value
            // becomes a string so text and numeric columns go through the same list.
            foreach (Content content in _viewModel.ContentItems.Select(item => item.Data))
            {
                // If the property does not exist, the loop stops at the first item and temp stays
                // empty, so no sort happens and the direction is not toggled.
                if (content.GetType().GetProperty(sortBy) == null)
                {
                    break;
                }
                temp.Add($"{content.GetType().GetProperty(sortBy).GetValue(content)}");
            }

            // An empty result list, or a column with no matching property, leaves the rows and the
            // sort direction unchanged.
            if (temp.Count > 0)
            {
                int[] newOrderIndexes = null;

                //If temp is not full of numbers (aka a numeric column to sort such as file size), do alpha numeric sort
                if (temp.All(x => string.IsNullOrEmpty(x) || float.TryParse(x, out _)) == false)
                {
                    //Sequence holding the old indexes in order
                    var oldIndexes = Enumerable.Range(0, temp.Count()); // 0, 1, 2, 3, 4, etc.

                    //Sequence holding the new indexes in the new order
                    if (direction == ListSortDirection.Descending)
                    {
                        // The indexes are sorted rather than the items. This keeps each value tied
                        // to its row, so the rows can be rebuilt in the new order below.
                        newOrderIndexes = oldIndexes.OrderByDescending(x => temp[x]).ToArray();
                    }
                    else
                    {
                        newOrderIndexes = oldIndexes.OrderBy(x => temp[x]).ToArray();
                    }
                }

                //If temp is a numeric list: sort alpha numeric with improved sorting for floats and integers and negative floats and integers as numbers instead of strings
                //Replacing nulls with .000000001 so the sort will let .000000001 be the lowest non-negative number and values will be columns
                //will be okay to sort on without any extra zeroes being added (.000000001 and .>1<). If null is negative, it still makes it the
                //lowest value which makes sense because anything that is wrong and can't be parsed is at the bottom for either direction.
                else
                {
                    //convert values to float
                    var converted = temp.Select(x => string.IsNullOrEmpty(x) ? 0.000000001f : float.Parse(x)).ToList();
                    // Empty strings stand in as 0.000000001. For example, "10", "2" and "" sort
                    // ascending as 0.000000001, 2, 10, so a blank value comes before every
                    // positive number.
                    var oldIndexes = Enumerable.Range(0, converted.Count()); // 0, 1, 2, 3, 4, etc.

                    //Numeric sort but only inferior to nulls
                    if (direction == ListSortDirection.Descending)
                    {
                        // Values are compared as floats, so "10" sorts after "2". A plain string
                        // comparison would put "10" first.
                        newOrderIndexes = oldIndexes.OrderByDescending(x => converted[x]).ToArray();
                    }
                    else
                    {
                        newOrderIndexes = oldIndexes.OrderBy(x => converted[x]).ToArray();
                    }
                }

                //Reorder the results into a temp list
                List<ContentItem> reorderedResults = new List<ContentItem>();
                // The rows are copied out in the new order before the list is cleared, because
                // newOrderIndexes refers to positions in the original list.
                foreach (var index in newOrderIndexes)
                {
                    reorderedResults.Add(_viewModel.ContentItems[index]);
                }

                //Clear and update the orginal item source with correctly ordered rows
                _viewModel.ContentItems.Clear();
                // The same collection is cleared and refilled instead of being replaced, so
                // bindings to SearchContentsList stay attached and see the new order.
                for (int i = 0; i < newOrderIndexes.Length; i++)
                {
                    _viewModel.ContentItems.Add(reorderedResults[i]);
                }

                // The stored direction is set to the opposite of the direction passed in. The next
                // header click on the same column reads this flipped value.
                if (direction == ListSortDirection.Ascending)
                {
                    _viewModel.ListSortDirection = ListSortDirection.Descending;
                }
                else
                {
                    _viewModel.ListSortDirection = ListSortDirection.Ascending;
                }
            }
        }

        /// <summary>
        /// If a user Double-clicks on an item it will quickly load the item in the filtered results to the ContentDetailsView
        /// </summary>
        /// <param name="sender"> The sender of the event </param>
        /// <param name="e"> The Mouse event </param>
        private async void SearchResultsTable_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Each layout checks its own selection, so a double-click with nothing selected in the
            // active layout does nothing.
            // Nothing chosen in the results: nothing to show.
            if (!_viewModel.SelectedContentItems.Any())
            {
                return;
            }
            
            // Any failure while loading details on double-click is swallowed, so the view stays
            // usable.
            try
            {
                // Checking the toggle raises its Checked handler, which also loads details. The
                // explicit load below then covers the case where the pane was already open.
                if (ContentDetailsToggleButton.IsChecked is false)
                { ContentDetailsToggleButton.IsChecked = true; }
#if SEARCH_OTHER_PRODUCT // Not built: the details pane is loaded from the selection (Contents_OnSelectionChanged).
                await ContentDetailsView.LoadItemDetails(ContentDetailsView.HarvestContent);
#endif
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // All three layout buttons are cleared and then the clicked one is set, so exactly one
            // layout button is checked.
            ToggleButtonTile.IsChecked = false;
            ToggleButtonList.IsChecked = false;
            ToggleButtonTable.IsChecked = false;
            ((ToggleButton)sender).IsChecked = true;
            // InitializeActiveView also writes the layout to the view model, which raises
            // PropertyChanged and applies the same visibility again through
            // _viewModel_PropertyChanged.
            InitializeActiveView();
        }

        /// <summary>
        /// Allows the user to toggle between viewing the results in tile or list view
        /// </summary>
        private void InitializeActiveView()
        {
            if (ToggleButtonTile.IsChecked == true)
            {
                SearchContentsListBox.Visibility = Visibility.Visible;
                SearchContentsListBox2.Visibility = Visibility.Hidden;
                SearchResultsTable.Visibility = Visibility.Hidden;
                _viewModel.ActiveViewLayout = ViewLayout.Tile;
            }
            if (ToggleButtonList.IsChecked == true)
            {
                SearchContentsListBox.Visibility = Visibility.Hidden;
                SearchContentsListBox2.Visibility = Visibility.Visible;
                SearchResultsTable.Visibility = Visibility.Hidden;
                _viewModel.ActiveViewLayout = ViewLayout.List;
            }
            if (ToggleButtonTable.IsChecked == true)
            {
                SearchContentsListBox.Visibility = Visibility.Hidden;
                SearchContentsListBox2.Visibility = Visibility.Hidden;
                SearchResultsTable.Visibility = Visibility.Visible;
                _viewModel.ActiveViewLayout = ViewLayout.Table; 
            }
        }

        /// <summary>
        /// Fires when the Browse window visibility has changed in the Active tab
        /// </summary>
        private void SearchContentUserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // if the search content is no longer the visible, reset the window
            if (ToggleButtonTile.IsChecked == true )
            {
                // When the tile button is checked, the layout is set to None. Otherwise it is set
                // to Tile. Both values show the tile list through the default branch of the layout
                // switch.
                _viewModel.ActiveViewLayout = ViewLayout.None;
            }
            else
            {
                _viewModel.ActiveViewLayout = ViewLayout.Tile;
            }
        }

        void SearchContentsListBox_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Replace actions hide the details pane. Add, Remove and Reset leave it as it is.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
            {
                ContentDetailsView.Visibility = Visibility.Hidden;
            }
        }

        private void SearchContentsListBox2_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
            {
                ContentDetailsView.Visibility = Visibility.Hidden;
            }
        }

        void SearchResultsTable_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
            {
                ContentDetailsView.Visibility = Visibility.Hidden;
            }
        }

        private async void SearchContentView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading before a view model is attached would fail on ActiveContent, so this waits
            // for a later Loaded event.
            if (_viewModel is null)
            {
                return;
            }

            // The column limit is set once on load, because SizeChanged may not fire before the
            // first layout.
            SetContentDetailsColumnMinMaxWidth();
#if SEARCH_OTHER_PRODUCT // Not built: the details pane is loaded from the selection (Contents_OnSelectionChanged).
            await ContentDetailsView.LoadItemDetails(_viewModel.ActiveContent);
#endif
        }
    }
}
