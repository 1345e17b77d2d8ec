namespace TELBEZO.Hive.Cms.Models
{
  public class CheckableDataItem<T> : DataItem<T>, ICheckableItem
  {
    private bool _isChecked;
    public bool IsChecked
    {
      // Plain field with no change notification, so bindings do not see programmatic changes.
      get { return _isChecked; }
      set
      {
        _isChecked = value;
      }
    }

    public CheckableDataItem()
    {
    }

    public CheckableDataItem(T data) : base( data )
    {
    }
  }
}
