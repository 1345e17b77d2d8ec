/*
 * Base list item holding a typed Data value and a display Text, both assigned through the base
 * class's Set helper.
 */
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.Models
{
  public class DataItem<T> : NotifyPropertyChanged
  {
    private T _data;
    public T Data
    {
      get
      {
        return _data;
      }
      set
      {
        Set( ref _data, value );
      }
    }

    private string _text;
    /// <summary>
    /// The text the item is shown with.
    /// </summary>
    public string Text
    {
      get
      {
        return _text;
      }
      set
      {
        Set( ref _text, value );
      }
    }

    public DataItem()
    {
    }

    public DataItem(T data)
    {
      _data = data;
    }

    /// <summary>
    /// Raises the Data notice without assigning, for when Data's contents change in place rather
    /// than the reference.
    /// </summary>
    public void RaiseDataChangedEvent()
    {
      RaisePropertyChanged( nameof( Data ) );
    }

    public override string ToString()
    {
      return _data?.ToString();
    }
  }
}
