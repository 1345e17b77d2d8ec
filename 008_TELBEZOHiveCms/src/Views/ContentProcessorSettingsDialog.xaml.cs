/*
 * Code-behind for a settings window: the constructor builds the XAML-defined controls, then sets
 * the injected view model as the data context so bindings resolve against it, and the window is
 * exposed to the rest of the program through the window abstraction via Self and Close.
 */
using System.Windows;
using System.Windows.Controls;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for ContentProcessorSettingsDialog.xaml
    /// </summary>
    public partial class ContentProcessorSettingsDialog : Abstractions.IWindow
    {
        private readonly ViewModels.IContentProcessorSettingsViewModel _viewModel;

        public ContentProcessorSettingsDialog(ViewModels.IContentProcessorSettingsViewModel viewModel,
            Abstractions.IWindow ownerWindow)
        {
            InitializeComponent();

            _viewModel = viewModel;
            DataContext = viewModel;

            Loaded += OnLoaded;
            Closed += FilterPanePopup_OnClosed;
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        public Window Self => this;

        private void FilterPanePopup_OnClosed(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Explicit interface implementation, so callers holding only the abstraction can close the
        /// window; the inner call goes to the Window's own Close.
        /// </summary>
        void Abstractions.IWindow.Close()
        {
            Close();
        }
    }
}
