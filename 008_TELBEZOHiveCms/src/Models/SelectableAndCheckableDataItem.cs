namespace TELBEZO.Hive.Cms.Models
{
    /// <summary>
    /// Selection and check states are plain fields and raise no change notification, so bound views
    /// will not see later changes.
    /// </summary>
    public class SelectableAndCheckableDataItem<T> : DataItem<T>, ISelectableItem, ICheckableItem
    {
        #region Fields

        private bool _isChecked = false;
        private bool _isSelected = false;

        #endregion Fields

        #region Properties

        public bool IsChecked { get { return _isChecked; } set { _isChecked = value; } }

        public bool IsSelected { get { return _isSelected; } set { _isSelected = value; } }

        #endregion Properties

        #region Constructors

        public SelectableAndCheckableDataItem() : base()
        { }

        public SelectableAndCheckableDataItem(T data) : base(data)
        { }

        /// <summary>
        /// An item checked or not, and open to selection or not (a picker counts only checked items that can be selected).
        /// </summary>
        public SelectableAndCheckableDataItem(T data, bool checkIt, bool selectIt) : base(data)
        {
            _isChecked = checkIt;
            IsSelectable = selectIt;
        }

        public bool IsSelectable { get; set; }

        #endregion Constructors
    }
}
