/*
 * Welcome window code-behind that binds an IWelcomeViewModel as its data context and exposes the
 * WelcomeDialog element as its IWindow window. It ignores IWindow close requests.
 */
using System.Windows;
using System.Windows.Controls;

using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Controllers;
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for WelcomeWindow.xaml
    /// </summary>
    public partial class WelcomeWindow : IWindow
    {
        public WelcomeWindow(IWelcomeViewModel viewModel, IWindow ownerWindow)
        {
            InitializeComponent();
            DataContext = viewModel;
            // A null owner leaves the window without an Owner.
            Owner = ownerWindow?.Self;
        }
        public Window Self => WelcomeDialog;
        #region IWindow

        void IWindow.Close()
        {
            // can only be closed from within itself
        }

        #endregion
    }
}
