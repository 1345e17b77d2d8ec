/*
 * Code-behind for a WPF window bound to an ISelectRevitProjectElementsViewModel, split over two
 * partial declarations: the first loads the XAML and sets the DataContext, and the second supplies
 * the IWindow members, returning the window itself and forwarding Close.
 */
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TELBEZO.Hive.Cms.Views {
    public partial class SelectRevitProjectElementsDialog : Window, IWindow {

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SelectRevitProjectElementsDialog(ISelectRevitProjectElementsViewModel viewModel, IWindow ownerWindow) {
            this.InitializeComponent();

            this.DataContext = viewModel;
        }
    }
    public partial class SelectRevitProjectElementsDialog {

        public Window Self => this;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IWindow.Close() => Close();
    }
}
