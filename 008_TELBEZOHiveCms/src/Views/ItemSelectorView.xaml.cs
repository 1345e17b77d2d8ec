/*
 * Code-behind for an item selector view that builds its XAML controls and subscribes a handler to
 * data-context changes, so it runs whenever the bound view model is replaced.
 */
using System.Windows;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.Views
{
    public partial class ItemSelectorView
    {
        private ViewModels.ViewModelBase _viewModel;

        public ItemSelectorView()
        {
            InitializeComponent();

            DataContextChanged += ItemSelectorView_DataContextChanged;
        }

        private void ItemSelectorView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        
        private void ListBoxItem_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
