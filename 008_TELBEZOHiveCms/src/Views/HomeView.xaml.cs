/*
 * Lets files be dropped onto the home view and passes the drop data to whatever IHomeViewModel is
 * the current DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for HomeView.xaml
    /// </summary>
    public partial class HomeView : UserControl
    {
        private ViewModels.IHomeViewModel _viewModel;

        public HomeView()
        {
            InitializeComponent();
            DataContextChanged += HomeView_DataContextChanged;
        }

        private void HomeView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as cast yields null when the new DataContext is not an IHomeViewModel, leaving
            // _viewModel null until one is set.
            _viewModel = e.NewValue as ViewModels.IHomeViewModel;
        }

        private void FilesGrid_OnDrop(object sender, DragEventArgs e)
        {
            try
            {
                // Any exception here, including one from a null _viewModel, ends in the catch
                // below, so the drop has no visible effect.
                _viewModel.AnalyzeFiles(e.Data);
            }
            catch (Exception ex)
            {
                // ignored
            }
        }

        private void View_OnDragEnter(object sender, DragEventArgs e)
        {
            e.Handled = true;
        }
    }
}
