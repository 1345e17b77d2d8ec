/*
 * Hosts the home-configuration view model in a window. The view model becomes DataContext before
 * the XAML loads, and the window is sized through WindowExtensions, with or without an owner.
 * IWindow exposes the window and its closing.
 */
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Extensions;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Hive.Cms.ViewModels.ListItems;
using System.Windows;

namespace TELBEZO.Hive.Cms.Views {
    /// <summary>
    /// Interaction logic for ConfigureHomeDialog.xaml
    /// </summary>
    public partial class ConfigureHomeDialog : Window, IWindow {

        private readonly ConfigureHomeViewModel _viewModel;

        public ConfigureHomeDialog(ConfigureHomeViewModel viewModel, IWindow ownerWindow = null) {
            _viewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
            WindowExtensions.ResizeSpecifiedWindow(this, ownerWindow, .5, 1, true);
        }

        public Window Self => this;

        /// <summary>
        /// The inner call resolves to Window.Close, not back to this explicit method.
        /// </summary>
        void IWindow.Close() {
            this.Close();
        }
    }
}
