/*
 * Wraps a RevitElementData from the shared Revit models so that a list can select and check it.
 */
namespace TELBEZO.Hive.Cms.Models
{
    public class RevitProjectElementItem : SelectableAndCheckableDataItem<TELBEZO.Hive.Cms.UI.Shared.Revit.Models.RevitElementData>
    {
        #region Constructors

        public RevitProjectElementItem()
        {

        }

        public RevitProjectElementItem(TELBEZO.Hive.Cms.UI.Shared.Revit.Models.RevitElementData data) : base(data)
        {
        }

        #endregion
    }
}
