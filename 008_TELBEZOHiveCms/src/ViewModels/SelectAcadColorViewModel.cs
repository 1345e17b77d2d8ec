using TELBEZO.Hive.Cms.Shared.Acad;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading.Tasks;
using System.Linq;
using TELBEZO.Hive.Cms.Clients;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Class that holds logic for user interaction with the Acad object
    /// </summary>
    public class SelectAcadColorViewModel : ViewModelBase, ISelectAcadColorViewModel
    {
        private readonly IOrganizationClient _organizationClient;

        /// <summary>
        /// Lists the content processor's colour palette and makes the command that applies the chosen colour.
        /// </summary>
        public SelectAcadColorViewModel(IOrganizationClient organizationClient)
        {
            _organizationClient = organizationClient;
            _listHelper = new AcadColorListHelper();
            _SelectableColors = _listHelper.Colors;
            _ApplyCommand = new RelayCommand(Apply);
        }

        /// <summary>
        /// Nothing is prepared here, so the selectable colors, key and apply command all have to be
        /// assigned from outside before the dialog shows anything.
        /// </summary>
        public override async Task InitializeViewModelAsync()
        {
        }
        #region Properties

        /// <summary>
        /// Every setter in this class raises change notification after storing the value, so bound
        /// controls read the new value and never the old one.
        /// </summary>
        private List<AcadColorPair> _SelectableColors;
        /// <summary>
        /// List of selectable colors to list in the color box
        /// </summary>
        public List<AcadColorPair> SelectableColors
        {
            get => _SelectableColors;
            set
            {
                // The list is replaced as a whole; editing the list in place raises no
                // notification, so the color box would not update.
                _SelectableColors = value;
                OnPropertyChanged();
            }
        }

        private Color _selectedColor;

        /// <summary>
        /// The selected Color that should be returned to the color box when done.
        /// </summary>
        public Color SelectedColor
        {
            get => _selectedColor;
            set 
            { 
                // This color is kept apart from SelectedIndexColor, and nothing in this class
                // keeps the two in step.
                _selectedColor = value; 
                OnPropertyChanged(); 
            }
        }

        /// <summary>
        /// Gets or sets the selected index color.
        /// </summary>
        private AcadColorPair _selectedIndexColor;
        
        /// <summary>
        /// Gets or sets the selected index color. The intended color 
        /// to return as an indexed color
        /// </summary>
        public AcadColorPair SelectedIndexColor
        {
            get => _selectedIndexColor;
            set
            {
                _selectedIndexColor = value;
                OnPropertyChanged();
            }
        }

        private AcadColorListHelper _listHelper;

        /// <summary>
        /// Key for session based data
        /// </summary>
        private string _Key;
        /// <summary>
        /// Set per session by the caller; this class only stores it and never reads it.
        /// </summary>
        public string Key
        {
            get => _Key;
            set
            {
                _Key = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Command to apply the selected color to the associated color picker
        /// </summary>
        private ICommand _ApplyCommand;

        /// <summary>
        /// Command to apply the selected color to the associated color picker
        /// </summary>
        public ICommand ApplyCommand
        {
            // The setter raises change notification, so a command assigned after binding still
            // reaches the view.
            get => _ApplyCommand;
            set
            {
                _ApplyCommand = value;
                OnPropertyChanged();
            }
        }

        private int _currentColorIndex;

        /// <summary>
        /// The colour index the picker opens at: selects the palette's colour of that index (none when the palette has
        /// none).
        /// </summary>
        public int CurrentColorIndex
        {
            get => _currentColorIndex;
            set
            {
                _currentColorIndex = value;
                SelectedIndexColor = SelectableColors?.FirstOrDefault(c => c.AcadColor?.Name == value.ToString());
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Whether the settings that the chosen colour overrides are replaced (handed on by the content processor).
        /// </summary>
        public bool ReplaceOverriddenSettings { get; set; }

        private bool _isVaryColorDuplicateNameAcad;

        /// <summary>
        /// True when the colour varies (the block keeps its own colours): the content processor then takes ByBlock
        /// instead of the chosen colour.
        /// </summary>
        public bool IsVaryColorDuplicateNameAcad
        {
            get => _isVaryColorDuplicateNameAcad;
            set
            {
                _isVaryColorDuplicateNameAcad = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The AutoCAD colour of the selected palette entry.
        /// </summary>
        public AcadColor SelectedAcadColor => SelectedIndexColor?.AcadColor;

        #endregion

        /// <summary>
        /// Method to apply the selected AcadColor to the selected color to be 
        /// returned.
        /// </summary>
        private void Apply()
        {
            if (SelectedIndexColor == null && !IsVaryColorDuplicateNameAcad)
                return;
            if (SelectedIndexColor != null)
                SelectedColor = SelectedIndexColor.Color;
            Close(false);
        }
    }
}
