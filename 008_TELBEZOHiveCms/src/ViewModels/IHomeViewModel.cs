using TELBEZO.Hive.Cms.Models;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Home screen with tiles and sub-tiles, which can be configured.
    /// </summary>
    public interface IHomeViewModel : IViewModelBase
    {
        System.ComponentModel.ICollectionView HomeTileView { get; }
        System.ComponentModel.ICollectionView HomeSubTileView { get; }
        ICommand ConfigureHomeCommand { get; }
        ICommand DisplayHomeViewCommand { get; }
        ICommand ExecuteHomeTileCommand { get; }
        ICommand ExecuteHomeSubTileCommand { get; }
        HomeScreen ActiveScreen { get; set; }
        string Header { get; set; }
        void ConfigureHome();
        /// <summary>
        /// Hands the files dropped on the home screen to the add-content screen (HomeView reads them from the drop).
        /// </summary>
        void AnalyzeFiles(System.Collections.Generic.IEnumerable<string> filePaths);
    }
}
