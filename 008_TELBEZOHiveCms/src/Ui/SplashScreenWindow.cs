using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TELBEZO.Hive.Cms.Abstractions;

namespace TELBEZO.Hive.Cms.UI
{
    /// <summary>
    /// The start-up splash: a borderless window in the middle of the primary screen with the
    /// program's name, the environment and the version. Built in code (no XAML); closed by whoever
    /// shows it once start-up is done.
    /// </summary>
    public class SplashScreenWindow : Window, IWindow
    {
        private readonly TextBlock _environmentTextBlock;
        private readonly TextBlock _appVersionTextBlock;

        public SplashScreenWindow()
            : this(null)
        {
        }

        /// <param name="app">The application state, the source of the environment and the version; null leaves them blank.</param>
        public SplashScreenWindow(IApplicationState app)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            Width = 420;
            Height = 200;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = Brushes.White;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);

            var panel = new StackPanel { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
            panel.Children.Add(new TextBlock { Text = "HIVE CMS", FontSize = 28, FontWeight = FontWeights.Bold, HorizontalAlignment = HorizontalAlignment.Center });
            _environmentTextBlock = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(0, 8, 0, 0) };
            _appVersionTextBlock = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, Foreground = Brushes.Gray };
            panel.Children.Add(_environmentTextBlock);
            panel.Children.Add(_appVersionTextBlock);
            Content = panel;

            if (app != null)
            {
                _environmentTextBlock.Text = app.Environment ?? string.Empty;
                _appVersionTextBlock.Text = app.Version == null ? string.Empty : $"v{app.Version}";
            }
        }

        /// <inheritdoc />
        public Window Self => this;

        /// <inheritdoc />
        void IWindow.Close()
        {
            Close();
        }
    }
}
