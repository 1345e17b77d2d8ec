/*
 * Shows a list for a view model and turns a mouse press on a list entry into running that entry's
 * apply command. The constructor binds the view model before the XAML loads and sizes the window
 * through WindowExtensions against its owner. IWindow exposes the window and its closing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Extensions;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Hive.Cms.ViewModels.ListItems;

namespace TELBEZO.Hive.Cms.Views {
    /// <summary>
    /// Interaction logic for ItemSelectorDialog.xaml
    /// </summary>
    public partial class ItemSelectorDialog : Window, IWindow {
        private readonly IViewModelBase _viewModel;
        public ItemSelectorDialog(IViewModelBase viewModel, IWindow ownerWindow) {
            _viewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
            WindowExtensions.ResizeSpecifiedWindow(this, ownerWindow, .5, 1, true);
        }

        public Window Self => this;

        private void ListBoxItem_OnMouseDown(object sender, MouseButtonEventArgs e) {
            var parent = sender as ListBoxItem;
            var model = parent?.Content as IItemSelectorOption;
            // A sender that is not a ListBoxItem, or content that is not an IItemSelectorOption,
            // makes the chain null, and the ?? false skips the command. The option passes itself
            // as the command parameter.
            if (model?.ApplyCommand.CanExecute(model) ?? false) {
                model.ApplyCommand.Execute(model);
            }
        }

        #region IWindow Implementations
        void IWindow.Close() {
            this.Close();
        }
        #endregion
    }
}
