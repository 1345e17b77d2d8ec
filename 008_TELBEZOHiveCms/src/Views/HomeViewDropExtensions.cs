// The home screen's drop: reads the file list of the data dropped on HomeView and hands it
// to the home view model. Kept out of the view model because it names WPF's IDataObject.
namespace TELBEZO.Hive.Cms.Views
{
    internal static class HomeViewDropExtensions
    {
        /// <summary>
        /// The dropped files (null when the drop holds no file list) go to the add-content screen.
        /// </summary>
        internal static void AnalyzeFiles(this ViewModels.IHomeViewModel viewModel, System.Windows.IDataObject data)
            => viewModel.AnalyzeFiles(data.GetData(System.Windows.DataFormats.FileDrop) as string[]);
    }
}
