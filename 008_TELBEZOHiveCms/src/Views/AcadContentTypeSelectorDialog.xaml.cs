using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using System.Windows;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for AcadContentTypeSelectorDialog.xaml
    /// </summary>
    public partial class AcadContentTypeSelectorDialog : Window, IWindow
    {
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="viewModel">The DataContext for this dialog</param>
        /// <param name="ownerWindow">The associated owner window</param>
        public AcadContentTypeSelectorDialog(IViewModelBase viewModel, IWindow ownerWindow)
        {
            InitializeComponent();

            DataContext = viewModel;
            // Owner is taken from the owner's Self, so ownerWindow must not be null; an owned
            // dialog stays above its owner.
            Owner = ownerWindow.Self;
            ShowActivated = true;
        }

        /// <inheritdoc />
        public Window Self => this;

        void IWindow.Close()
        {
            // Setting DialogResult closes a window shown with ShowDialog and makes ShowDialog
            // return true; on a window not shown modally it throws.
            DialogResult = true;
        }
    }
}
