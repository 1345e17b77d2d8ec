/*
 * Code-behind for a WPF about window: the constructor loads the XAML, binds the given view model
 * as DataContext and, if an owner is passed, sets Owner to that owner's underlying Window.
 */
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using System.Windows;

namespace TELBEZO.Hive.Cms.Views {
    public partial class AboutDialog : Window, IWindow {

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AboutDialog(IViewModelBase viewModelBase, IWindow ownerWindow = null) {
            this.InitializeComponent();
            
            this.DataContext = viewModelBase;

            // With a null owner the window stays unowned.
            if (ownerWindow != null) this.Owner = ownerWindow.Self;
        }

        public Window Self => this;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IWindow.Close() => Close();
    }
}
