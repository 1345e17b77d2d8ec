namespace TELBEZO.Hive.Cms.Models
{
    public class SelectableDataItem<T> : DataItem<T>, ISelectableItem
    {
        #region Fields

        // The private field for the IsSelected property.
        private bool _isSelected = false;

        #endregion Fields

        #region Properties

        // Gets/sets whether the data item is selected by the user.
        public bool IsSelected { get { return _isSelected; } set { _isSelected = value; } }

        #endregion Properties

        #region Constructors

        public SelectableDataItem() : base() { }

        public SelectableDataItem(T data) : base(data) { }

        #endregion Constructors

        #region Overrides

        /// <summary>
        /// Returns Text, which may be null.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }

        // Returns the object's hash code value.
        public override int GetHashCode()
        {
            if (Data != null)
            {
                return Data.GetHashCode();
            }

            return Text != null ? 
                Text.GetHashCode() : base.GetHashCode();
        }

        #endregion Overrides
    }
}
