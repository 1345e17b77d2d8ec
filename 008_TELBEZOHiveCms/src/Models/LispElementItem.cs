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
	}
}
