/*
 * Gathers the drawing elements of several files into one list, drops later entries whose name
 * matches an earlier one ignoring case, and lets the manager update their container attributes.
 * The list is shown through a view filtered by name or description text, and the check and uncheck
 * commands act only on the items that view currently shows. Adding copies the checked, visible
 * items into SelectedDrawingElements as AcadElementData and closes the dialog.
 * InitializeViewModelAsync fills the list, so it has to run before the list has any content.
 */
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Class that holds logic for user interaction with the Acad object
    /// </summary>
    public class SelectAcadElementsViewModel : ViewModelBase, ISelectAcadDrawingElementsViewModel
    {
        /// <summary>
        /// The elements of the given drawing files (each file's RevitAcadElements, InitializeViewModelAsync), completed
        /// from the drawings by the current AutoCAD, to check and add (SelectedDrawingElements).
        /// </summary>
        public SelectAcadElementsViewModel(IDesignApplicationManager designApplicationManager, List<FileItem> fileItems)
        {
            _designApplicationManager = designApplicationManager;
            FileItems = fileItems;
            _drawingElementItems = new ObservableRangeCollection<AcadContainerDrawingItem>();
            // The default view wraps the collection itself, so items added later during
            // initialization appear in it and pass through the filter assigned on the next line.
            DrawingElementItemsView = System.Windows.Data.CollectionViewSource.GetDefaultView(_drawingElementItems);
            DrawingElementItemsView.Filter = FilterDrawingElementItem;
            // Adding takes the checked items and ends the dialog accepted.
            AddDrawingElementsCommand = new RelayCommand(() => { SelectDrawingItems(); Close(false); });
            CheckSelectedItemsCommand = new RelayCommand(() => ToggleCheckItem(true));
            UnCheckSelectedItemsCommand = new RelayCommand(() => ToggleCheckItem(false));
        }

        public override async Task InitializeViewModelAsync()
        {
            // The merge and the manager's update run on a thread-pool thread, so the caller awaits
            // them without blocking.
            await Task.Run(() =>
            {
                foreach (var fileItem in FileItems)
                {
                    foreach (var drawingElement in fileItem.RevitAcadElements)
                    {
                        // The first file that lists a name wins: if one file has "Door" and a
                        // later one has "DOOR", only the first item is kept. Each check scans
                        // every item added so far.
                        if (_drawingElementItems.Any(d =>
                            string.Equals(d.Name, drawingElement.Name, StringComparison.OrdinalIgnoreCase)))
                            continue;
                        _drawingElementItems.Add(drawingElement);
                    }
                }

                // The manager receives the whole merged collection once, after every file has been
                // read.
                _designApplicationManager.UpdateContainerAttrib(_drawingElementItems);
            });
        }

        public string DrawingElementFilterText
        {
            get => _drawingElementFilterText;
            set
            {
                _drawingElementFilterText = value;
                // The field is set before Refresh because FilterDrawingElementItem reads it;
                // refreshing first would filter by the old text.
                DrawingElementItemsView.Refresh();
                OnPropertyChanged();
            }
        }

        public ICollectionView DrawingElementItemsView { get; }

        /// <summary>
        /// The add command fills this from the checked items; it is null until something assigns
        /// it.
        /// </summary>
        private IReadOnlyCollection<AcadElementData> _SelectedDrawingElements;
        public IReadOnlyCollection<AcadElementData> SelectedDrawingElements
        {
            get => _SelectedDrawingElements;
            set
            {
                _SelectedDrawingElements = value;
                OnPropertyChanged();
            }
        }

        private bool _isAcadDwg;
        public bool IsAcadDwg
        {
            get => _isAcadDwg;
            set
            {
                _isAcadDwg = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the containers file items.
        /// </summary>
        private List<FileItem> _FileItems;
        private readonly IDesignApplicationManager _designApplicationManager;
        private readonly ObservableRangeCollection<AcadContainerDrawingItem> _drawingElementItems;
        private string _drawingElementFilterText;

        private List<FileItem> FileItems
        {
            get => _FileItems;
            set
            {
                _FileItems = value;
                OnPropertyChanged();
            }
        }

        private string _ContainerFilename;
        public string ContainerFilename
        {
            get => _ContainerFilename;
            set
            {
                _ContainerFilename = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The command for adding new Acad Elements to a container
        /// </summary>
        public ICommand AddDrawingElementsCommand { get; }

        /// <summary>
        /// The command for checking all items in the drawing file list
        /// </summary>
        public ICommand CheckSelectedItemsCommand { get; }

        /// <summary>
        /// The command for un-checking all items in the drawing file list
        /// </summary>
        public ICommand UnCheckSelectedItemsCommand { get; }

        private void SelectAllItems()
        {
            var selectedItems = DrawingElementItemsView.Cast<AcadContainerDrawingItem>().Select(ei => ei.Name).ToList();

            var itemsToSelect = _drawingElementItems.Where(di => selectedItems.Contains(di.Name)).ToList();

            _SelectedDrawingElements = itemsToSelect.Select(di => new AcadElementData
            {
                Name = di.Name,
                Description = di.Description,
                ServiceId = di.ServiceId,
                UniqueId = di.UniqueId,
                Category = di.Category,
                ContentContainerUrl = di.ContentContainerUrl,
            }).ToList();
        }

        /// <summary>
        /// Method to collect the checked items as the selected drawing elements
        /// </summary>
        private void SelectDrawingItems()
        {
            // Enumerating the view rather than the underlying collection means a checked item that
            // the current filter text hides is left out of the result.
            _SelectedDrawingElements = DrawingElementItemsView.Cast<AcadContainerDrawingItem>().Where(ei => ei.IsChecked)
                .Select(di => new AcadElementData
                {
                    Name = di.Name,
                    Description = di.Description,
                    ServiceId = di.ServiceId,
                    UniqueId = di.UniqueId,
                    Category = di.Category,
                    ContentContainerUrl = di.ContentContainerUrl
                }).ToList();
        }

        /// <summary>
        /// Method used by the ListCollectionView to filter the Revit items based
        /// on a text filter
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool FilterDrawingElementItem(object obj)
        {
            // Empty or whitespace text lets every item through. Otherwise the match is a
            // case-insensitive substring test, so "wall" keeps an item named "ExtWall" or one
            // whose description is "Wall panel".
            if (string.IsNullOrWhiteSpace(_drawingElementFilterText))
                return true;

            if (!(obj is AcadContainerDrawingItem revItem))
                return false;

            // A null Description fails only its half of the test, so the name can still match.
            return revItem.Name.IndexOf(_drawingElementFilterText, StringComparison.OrdinalIgnoreCase) >= 0 ||
                (revItem.Description != null && revItem.Description.IndexOf(_drawingElementFilterText, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private void ToggleCheckItem(bool check)
        {
            // The names of the visible items are matched against the whole collection. Because
            // names were made unique when loading, this sets exactly the visible items, and hidden
            // ones keep their state.
            var selectedItems = DrawingElementItemsView.Cast<AcadContainerDrawingItem>().Select(ei => ei.Name).ToList();

            var itemsToToggle = _drawingElementItems.Where(di => selectedItems.Contains(di.Name)).ToList();

            foreach (var drawingItem in itemsToToggle)
                drawingItem.IsChecked = check;
        }
    }
}
