/*
 * Wraps one AcadElementData record as a selectable, checkable list item and exposes the record's
 * fields as read-only properties.
 */
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.Models
{
  public class AcadContainerDrawingItem : SelectableAndCheckableDataItem<AcadElementData>
  {
    public AcadContainerDrawingItem()
    {
    }

    public AcadContainerDrawingItem(AcadElementData data) : base( data )
    {
    }

    /// <summary>
    /// The element's data (Data) under the names the element lists use.
    /// </summary>
    public string Name => Data?.Name;

    /// <summary>
    /// Each of these reads Data on every get, so it returns null while Data is unset, as it is
    /// after the parameterless constructor.
    /// </summary>
    public string Description => Data?.Description;

    public string ServiceId => Data?.ServiceId;

    public string UniqueId => Data?.UniqueId;

    public string Category => Data?.Category;

    public string ContentContainerUrl => Data?.ContentContainerUrl;
  }
}
