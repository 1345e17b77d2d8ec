namespace TELBEZO.Hive.Cms.Models
{
    /// <summary>
    /// Wraps script element data so it can be selected and checked in lists.
    /// </summary>
    public class LispElementItem : SelectableAndCheckableDataItem<LispElementData>
	{
        #region Constructors

        public LispElementItem()
        {
        }

        public LispElementItem(LispElementData data) : base(data)
        {
        }

        #endregion

        /// <summary>
        /// Whether the list shows the item (the LISP selector's filter sets it).
        /// </summary>
        public bool Visible { get; set; } = true;

        /// <summary>
        /// The key the list sorts by: the function's name.
        /// </summary>
        public string SortOrderKey => Data?.FunctionName;
	}
}
