using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.ViewModels;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Properties;
using TELBEZO.Hive.Cms.Shared.Models;
using SpreadsheetGear;

#if ADMIN
    using TELBEZO.Hive.Cms.Shared;
#endif

namespace TELBEZO.Hive.Cms.Views
{
    public partial class ContentDetailsView : UserControl
    {
        #region Field Region

        private ContentDetailsViewModel _viewModel;

        #endregion


        #region Constructor Region

        public event LoadItemHandler LoadItem;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ContentDetailsView()
        {
            InitializeComponent();

            this.DataContextChanged += ContentDetailsView_DataContextChanged;
        }

        #endregion


        #region Event Handler Region

        /// <summary>
        /// Stores the view model whenever the view's DataContext is changed.
        /// </summary>
        /// <param name="sender">The View.</param>
        /// <param name="e">Event arguments contain the View's new data context.</param>
        private void ContentDetailsView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_viewModel == null)
            {
                _viewModel = (ContentDetailsViewModel)e.NewValue;
                return;
            }

            // Now see if the data context has useful information &
            // that it is not the same as the view model we already have.
            if (e.NewValue is ContentDetailsViewModel newViewModel && 
                !Equals(_viewModel, newViewModel))
            {
                _viewModel = newViewModel;
            }
        }

        /// <summary>
        /// Scrolling of the types list box that is used to load data on demand
        /// </summary>
        private async void RevitTypesListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            double scrollableHeight = e.ExtentHeight - e.ViewportHeight;
            if (scrollableHeight > 0 &&
                e.VerticalOffset == scrollableHeight &&
                e.VerticalChange > 0) // Only if scrolled down
            {
                await _viewModel.LoadMoreTypes();
            }
        }

        private void RevitTypesListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var vm = DataContext as ContentDetailsViewModel;
            vm.ShowAllOfThisTypeAction.Command.Execute(null);
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void FillMenu()
        {
            var networkListBox = FindName("NetworkListBox") as ListBox;
            if (networkListBox == null)
                return;

            networkListBox.ContextMenu = new ContextMenu();

            string[] networkPathItems = new string[] { NetworkPath.AllUsersAvailable.ToString(), NetworkPath.Available.ToString() };

            foreach (string networkPathItem in networkPathItems)
            {
                MenuItem mnuChild = new MenuItem() { Header = networkPathItem };
                mnuChild.Click += MenuItem_Click;
                networkListBox.ContextMenu.Items.Add(mnuChild);
            }

        }

        private void RevitDetailsContentMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }

        private async void RevitTypesSearchButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ContentDetailsViewModel;

            if (vm != null && !string.IsNullOrEmpty(vm.FamilyTypeFilter))
            {
                vm.AreFamiliesLoaded = false;
                vm.FamilyTypeFilter = RevitTypeFilterTextBox.Text;
                await vm.UpdateRevitFamilies();
                vm.AreFamiliesLoaded = true;

                _viewModel = vm;
            }
        }

        private void ClearRevitTypeFilterTextBox_OnClick(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ContentDetailsViewModel;
            vm.RevitContentTypeAction.Command.Execute(null);
            vm.FamilyTypeFilter = null;
            vm.ParameterFilter = null;
        }

        private async void RevitTypeFilterTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                await Dispatcher.InvokeAsync(() => RevitTypesSearchButton_Click(sender, new RoutedEventArgs()));
            }
        }

        private void RevitParameterGridScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                double newVerticalOffset = RevitParameterGridScrollViewer.VerticalOffset - e.Delta;
                double newTopViewPort = RevitParameterGridScrollViewer.ExtentHeight - (newVerticalOffset + RevitParameterGridScrollViewer.ViewportHeight);
                if ((newVerticalOffset > 0 && newTopViewPort > 0) || e.Delta > 0)
                {
                    RevitParameterGridScrollViewer.ScrollToVerticalOffset(newVerticalOffset);
                }
            }
            catch (Exception ex)
            {
#if DEBUG
                MessageBox.Show(ex.ToString());
#endif
                Debug.WriteLine(ex.ToString());
            }

            e.Handled = true;
        }

        private async void RevitVersionButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var vm = DataContext as ContentDetailsViewModel;

                if ((sender as FrameworkElement)?.DataContext is int familyVersion)
                {
                    await vm.LoadFamilyTypes(familyVersion);
                }
            }
            catch (Exception ex)
            {
#if DEBUG
                MessageBox.Show(ex.ToString());
#endif
                Debug.WriteLine(ex.ToString());
            }
        }

        private async void AutoCADVersionButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var vm = DataContext as ContentDetailsViewModel;

                if ((sender as FrameworkElement)?.DataContext is int acadVersion)
                {
                    await vm.LoadProperties(acadVersion);
                }
            }
            catch (Exception ex)
            {
#if DEBUG
                MessageBox.Show(ex.ToString());
#endif
                Debug.WriteLine(ex.ToString());
            }
        }

        #endregion
    }


    public class LoadItemEventArgs : EventArgs
    {
        #region Instance Property Region

        private IntIdName _item;

        /// <summary>
        /// Event arguments for requesting an item to be loaded.
        /// </summary>
        /// <param name="item">The item requested to be loaded.</param>
        public LoadItemEventArgs(IntIdName item) { ItemToLoad = item; }

        /// <summary>
        /// The picklist item to load.
        /// </summary>
        public IntIdName ItemToLoad { get { return _item; } set { _item = value; } }

        #endregion
    }

}
