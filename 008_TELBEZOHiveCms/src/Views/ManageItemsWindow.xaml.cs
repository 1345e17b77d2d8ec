/*
 * Each Manage window resolves its own view model from the Unity container and hands it to the
 * shared base constructor, which links the view model back to the window and makes it the data
 * context before the XAML loads; the view model then closes the window through IWindow.
 */
using System.Windows;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using Unity;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// The window of the home screen's Manage windows; each takes its view model from the program's container.
    /// </summary>
    public partial class ManageItemsWindow : Window, IWindow
    {
        protected ManageItemsWindow(ViewModelBase viewModel)
        {
            // Gives the view model the window it closes through IWindow.
            viewModel.Window = this;
            DataContext = viewModel;
            InitializeComponent();
        }

        public Window Self => this;

        void IWindow.Close()
        {
            // Inside an explicit interface member, this plain call binds to Window.Close, not back
            // to IWindow.Close.
            Close();
        }
    }

    public class ManageTagView : ManageItemsWindow
    {
        /// <summary>
        /// The view model is resolved on every construction of this window.
        /// </summary>
        public ManageTagView() : base(UnitySingleton.Instance.Resolve<ManageTagViewModel>()) { }
    }

    public class ManageMyLibraryView : ManageItemsWindow
    {
        public ManageMyLibraryView() : base(UnitySingleton.Instance.Resolve<ManageMyLibraryViewModel>()) { }
    }

    public class ManageSavedSearchView : ManageItemsWindow
    {
        public ManageSavedSearchView() : base(UnitySingleton.Instance.Resolve<ManageSavedSearchViewModel>()) { }
    }

    public class ManageRevitCategoryView : ManageItemsWindow
    {
        public ManageRevitCategoryView() : base(UnitySingleton.Instance.Resolve<ManageRevitCategoryViewModel>()) { }
    }

    public class ManageAcadCategoryView : ManageItemsWindow
    {
        public ManageAcadCategoryView() : base(UnitySingleton.Instance.Resolve<ManageAcadCategoryViewModel>()) { }
    }
}
