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

    /// <summary>
    /// An item of the given data shown with the given text.
    /// </summary>
    public CheckableDataItem(T data, string name) : base( data )
    {
      Text = name;
    }

    /// <summary>
    /// The names the item selectors use: Checked for IsChecked, Name for Text, DataItem for Data.
    /// </summary>
    public bool Checked { get => IsChecked; set => IsChecked = value; }

    public string Name { get => Text; set => Text = value; }

    public T DataItem { get => Data; set => Data = value; }
  }
}
