/*
 * Modal dialog for adding a command macro, bound to the view model it is given and owned by the
 * caller's underlying Window. Closing through IWindow reports success to whoever opened it.
 */
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using System.Windows;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for AddAcadCommandMacroDialog.xaml
    /// </summary>
    public partial class AddAcadCommandMacroDialog : Window, IWindow
    {
        private readonly IAcadCommandMacroViewModel _viewModel;

        /// <summary>
        /// The constructor
        /// </summary>
        public AddAcadCommandMacroDialog(AcadCommandMacroViewModel viewModel, IWindow ownerWindow)
        {
            InitializeComponent();

            _viewModel = viewModel;
            DataContext = _viewModel;

            Owner = ownerWindow.Self;
            ShowActivated = true;
        }
        /// <inheritdoc />
        public Window Self => this;

        /// <summary>
        /// Setting DialogResult closes a window shown with ShowDialog and makes that call return
        /// true; WPF throws if the window was not shown modally.
        /// </summary>
        void IWindow.Close()
        {
            DialogResult = true;
        }
    }
}
