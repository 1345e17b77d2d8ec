using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.Models
{
  /// <summary>
  /// Drawing entry that can be selected and checked in a container list.
  /// </summary>
  public class AcadContainerDrawingItem : SelectableAndCheckableDataItem<AcadElementData>
  {
    public AcadContainerDrawingItem()
    {
    }

    public AcadContainerDrawingItem(AcadElementData data) : base( data )
    {
    }
  }
}
