/*
 * Wraps a view model in the project-opening dialog. The view model becomes DataContext before the
 * XAML loads, and the window is sized through WindowExtensions with factors 0.4 and 0.8 and an
 * optional owner. IWindow exposes the window and Close.
 */
using System.Windows;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Hive.Cms.ViewModels.ListItems;
using System.Windows.Controls;
using TELBEZO.Hive.Cms.Extensions;


namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for OpenRevitProjectDialog.xaml
    /// </summary>
    public partial class OpenRevitProjectDialog : Window, IWindow
    {

        public OpenRevitProjectDialog(IViewModelBase viewModel, IWindow ownerWindow = null) {
            DataContext = viewModel;
            InitializeComponent();
            WindowExtensions.ResizeSpecifiedWindow(this, ownerWindow, 0.4, 0.8, true);
        }

        public Window Self => this;

        void IWindow.Close() {
            this.Close();
        }
    }
}
