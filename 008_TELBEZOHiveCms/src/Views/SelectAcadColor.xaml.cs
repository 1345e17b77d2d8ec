using System.Windows;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// The AutoCAD colour picker that the content processor opens (ShowAcadColorDialog) on a SelectAcadColorViewModel
    /// as its data context: the view model closes it through IWindow, accepted when its DialogResult is true.
    /// </summary>
    public partial class SelectAcadColor : Window, IWindow
    {
        public SelectAcadColor()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) =>
            {
                if (e.NewValue is IViewModelBase viewModel)
                    viewModel.Window = this;
            };
        }

        public Window Self => this;

        void IWindow.Close()
        {
            // Setting DialogResult closes a dialog and makes ShowDialog return it.
            if ((DataContext as ViewModelBase)?.DialogResult == true)
                DialogResult = true;
            else
                Close();
        }
    }
}
