/*
 * Dialog for choosing sheet views. It reruns the view model's name filter when Enter is pressed in
 * the filter box or when the view model's entity collection changes, then clears the scroller and
 * loader flags.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using System.Windows.Controls;

namespace TELBEZO.Hive.Cms.Views
{
    public partial class RevitSheetViewsSelectorDialog : Window, IWindow
    {
        private RevitSheetViewsSelectorViewModel _viewModel;

        public RevitSheetViewsSelectorDialog(RevitSheetViewsSelectorViewModel viewModel, IWindow ownerWindow)
        {
            InitializeComponent();
            // The handler is attached before DataContext is assigned, so this assignment raises it
            // and stores the view model in _viewModel.
            this.DataContextChanged += RevitSheetViewsSelectorDialog_DataContextChanged;
            DataContext = viewModel;
        }

        private void RevitSheetViewsSelectorDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _viewModel = (RevitSheetViewsSelectorViewModel) DataContext;
            // Every collection change calls the key handler with null event args, which the
            // handler treats like Enter.
            if (_viewModel != null)
                _viewModel.RevitSheetVieEntities.CollectionChanged += (o, args) => RevitViewNameSelectorFilterTextBox_KeyDown(this, e: null);
        }

        public Window Self => this;

        private async void RevitViewNameSelectorFilterTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Null args mark a call from the collection-change hook rather than a real key press.
            if (e == null || e.Key == Key.Enter)
            {
                await _viewModel.FilterViewNames();
                _viewModel.ShowScroller = false;
                _viewModel.ShowLoader   = false;
            }
        }

        private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }

        void IWindow.Close()
        {
            Close();
        }
    }
}
