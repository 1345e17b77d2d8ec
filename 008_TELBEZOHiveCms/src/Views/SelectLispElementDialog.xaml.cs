/*
 * Code-behind for a WPF window bound to a SelectLispElementViewModel, exposing itself and its
 * Close through IWindow.
 */
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace TELBEZO.Hive.Cms.Views {
    public partial class SelectLispElementDialog : Window, IWindow {

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SelectLispElementDialog(SelectLispElementViewModel viewModel, IWindow ownerWindow) {
            this.InitializeComponent();

            this.DataContext = viewModel;
        }

        public Window Self => this;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IWindow.Close() => Close();
    }
}
