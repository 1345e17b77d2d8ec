using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Net.Http;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IWindow
    {
        private bool _ignoreTabChangedEvent;
        private readonly IMainViewModel _viewModel;

        public Window Self => this;

        internal MainWindow(IMainViewModel mainViewModel)
        {
            InitializeComponent();
            _viewModel = mainViewModel;
            _viewModel.Window = this;
            DataContext = mainViewModel;
            if (mainViewModel.App != null)
                mainViewModel.App.PropertyChanged += App_PropertyChanged;
        }

        /// <summary>
        /// The tab shown follows the application state's active view (e.g. files dropped on the home screen open the
        /// add-content screen); the tabs stand in ActiveView order.
        /// </summary>
        private void App_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(IApplicationState.ActiveView))
                return;

            Dispatcher.Invoke(() =>
            {
                _ignoreTabChangedEvent = true;
                MainMenuTabControl.SelectedIndex = (int)_viewModel.App.ActiveView;
                _ignoreTabChangedEvent = false;
            });
        }

        private void SearchContentView_UpdateItem(object sender, UpdateItemEventArgs e)
        {
        }

        private void SearchContentView_CopyItem(object sender, CopyItemEventArgs e)
        {
        }

        private void MainViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // (Another product's tab model (ViewTabs, EnumUtil) and its SearchContentView element are not built;
            // the handler is never subscribed.)
            // if (e.PropertyName == EnumUtil<ViewTabs>.GetName(nameof(ViewTabs.SearchTab)))
            // {
            //     SearchContentView.NavigateToStartingPage();
            // }
        }

        private void DialogPresenter_DialogShown(object sender, EventArgs e)
        {
        }

        private async void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                // The session starts (and the home screen loads) once the window has rendered.
                await _viewModel.InitializeViewModelAsync();
            }
            catch (HttpRequestException ex)
            {
                // A failed server call (this program's clients throw HttpRequestException) is logged.
                _viewModel.Logger.LogException(ex, ex.Message);
            }
            finally
            {
                // Runs whether or not the API call fails, so the window is always fitted to the
                // screen after first render.
                AdjustWindowSize();
            }
        }

        /// <summary>
        /// Shrinks the window to the work area, which excludes the taskbar, minus a 20 px margin.
        /// For example, a 1366 px wide work area with a 1400 px wide window gives a width of 1346.
        /// Every size band applies the same rule.
        /// </summary>
        private void AdjustWindowSize()
        {
            var screenWidth = SystemParameters.WorkArea.Width;
            var screenHeight = SystemParameters.WorkArea.Height;
            if (screenWidth < 700)
            {
                if (ActualWidth > screenWidth)
                    Width = screenWidth - 20;
            }
            else if (screenWidth < 900)
            {
                if (ActualWidth > screenWidth)
                    Width = screenWidth - 20;
            }
            else
            {
                if (ActualWidth > screenWidth)
                    Width = screenWidth - 20;
            }

            if (screenHeight < 768)
            {
                // Screen height is less than 768
                if (ActualHeight > screenHeight)
                    Height = screenHeight - 20;
            }
            else if (screenHeight < 900)
            {
                // Screen height is less than 900
                if (ActualHeight > screenHeight)
                    Height = screenHeight - 20;
            }
            else if (screenHeight < 1024)
            {
                // Screen height is less than 1024
                if (ActualHeight > screenHeight)
                    Height = screenHeight - 20;
            }
            else
            {
                if (ActualHeight > screenHeight)
                    Height = screenHeight - 20;
            }

            // On a work area under 700 px in either dimension, the window is maximized regardless
            // of the resizing above.
            if (screenHeight < 700 || screenWidth < 700)
            {
                WindowState = WindowState.Maximized;
            }
        }

        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // DragMove only works while the left button is pressed; WPF throws
                // InvalidOperationException otherwise, hence the button check.
                DragMove();
            }
        }

        private async void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While this flag is set, selection changes leave the view model's selected tab
            // untouched.
            if (_ignoreTabChangedEvent)
            {
                return;
            }

            // The cast assumes the tab order in the XAML matches the ActiveView order (this program's screens,
            // in place of another product's ViewTabs and per-tab view models). An index with no matching member,
            // including -1 when nothing is selected, throws.
            var index = MainMenuTabControl.SelectedIndex;
            if (!Enum.IsDefined(typeof(Models.ActiveView), index))
            {
                throw new ArgumentOutOfRangeException(nameof(e));
            }

            _viewModel.App.ActiveView = (Models.ActiveView)index;
        }

        private void MinimizeWindowButton_OnClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void MaximizeWindowButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Any state other than Normal, including Minimized, switches back to Normal.
            WindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
        }

        void IWindow.Close()
        {
            Close();
        }
    }
}
