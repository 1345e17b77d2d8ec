using TELBEZO.Hive.Cms.Commands;
using TELBEZO.Hive.Cms.Views;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Holds the URL, name and description for a link attachment.
    /// </summary>
    public class AddLinkViewModel : ViewModelBase
    {
        private string _url;
        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        private string _name;
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        private string _description;
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        private readonly ICommand _addLinkCommand;
        public ICommand AddLinkCommand => _addLinkCommand;

        private bool CanAddLink() => true;

        /// <summary>
        /// Pairs a fresh link dialog with a new view model each call; the dialog is not shown here.
        /// </summary>
        private void AddLink()
        {
            var dialog = new LinkAttachmentDialogWindow();
            var viewModel = new LinkAttachmentDialogViewModel();

            dialog.DataContext = viewModel;
        }
    }
}
