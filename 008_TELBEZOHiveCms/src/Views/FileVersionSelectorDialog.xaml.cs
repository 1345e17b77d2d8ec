/*
 * Code-behind for a WPF window that only loads its XAML, with no DataContext, owner or IWindow
 * members set here.
 */
using TELBEZO.Hive.Cms.Presenters;
using TELBEZO.Hive.Cms.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace TELBEZO.Hive.Cms.Views {
    public partial class FileVersionSelectorDialog : Window {

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FileVersionSelectorDialog() {
            this.InitializeComponent();
        }
    }
}
