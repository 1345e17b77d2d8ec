using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.UI.Shared.ViewModels
{
    /// <summary>
    /// An image format a family preview can be exported in, and whether the user picked it.
    /// </summary>
    public class ExportFormatViewModel : INotifyPropertyChanged
    {
        private bool _isSelected;

        public ExportFormatViewModel(string name, string extension, bool isSelected = false)
        {
            Name = name;
            Extension = extension;
            _isSelected = isSelected;
        }

        public string Name { get; }

        /// <summary>
        /// The file extension, with its dot (".png").
        /// </summary>
        public string Extension { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public override string ToString() => Name;
    }
}
