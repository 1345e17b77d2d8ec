/*
 * Code-behind for a WPF review window that loads its XAML, binds the view model it is given, and
 * sets Owner from an optional IWindow, exposing itself and its Close through IWindow.
 */
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using System.Windows;

namespace TELBEZO.Hive.Cms.Views {
    public partial class ContentReviewsDialog : Window, IWindow {
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ContentReviewsDialog(IViewModelBase viewModel, IWindow ownerWindow = null) {
            this.InitializeComponent();
            
            this.DataContext = viewModel;

            // With a null owner the window stays unowned, so it is not closed or kept above
            // another window along with an owner.
            if (ownerWindow != null) this.Owner = ownerWindow.Self;
        }

        public Window Self => this;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IWindow.Close() => Close();
    }
}
