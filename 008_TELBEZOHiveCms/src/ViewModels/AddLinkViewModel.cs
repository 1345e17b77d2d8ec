/*
 * Holds the URL, name and description typed for a link, each raising change notification through
 * SetProperty, and exposes one command that ends the view model through the base class's
 * Close(false).
 */
using TELBEZO.Hive.Cms.Commands;
using TELBEZO.Hive.Cms.Views;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class AddLinkViewModel : ViewModelBase
    {
        public AddLinkViewModel()
        {
            _addLinkCommand = new RelayCommand(AddLink, CanAddLink);
        }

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

        /// <summary>
        /// Always returns true, so the add command stays enabled even while Url, Name and
        /// Description are null or empty.
        /// </summary>
        private bool CanAddLink() => true;

        /// <summary>
        /// Accepts the link: the dialog closes and the caller adds the link in Url.
        /// </summary>
        private void AddLink()
        {
            Close(false);
        }
    }
}
