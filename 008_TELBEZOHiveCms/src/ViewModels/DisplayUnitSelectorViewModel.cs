using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using System.Collections.Generic;
using System.Linq;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Checkable list of every display unit, sorted by name.
    /// </summary>
    public class DisplayUnitSelectorViewModel: ItemSelectorViewModelBase<CheckableDataItem<IntIdName>, IntIdName>
    {
        protected override void CreateItem() { }

        protected override void PopulateItems()
        {
            foreach (var x in DisplayUnit.All().OrderBy(i => i.Name))
            {
                var displayUnitData = new CheckableDataItem<IntIdName>()
                {
                    Data = x,
                    Name = x.Name,
                };

                Items.Add(displayUnitData);
            }
        }

        public void Select(IReadOnlyCollection<DisplayUnit> displayUnits)
        {
            if (displayUnits == null)
            {
                return;
            }
            

            // Clears the old checks first, so only units in displayUnits stay checked.
            this.DeselectAll();
            // Turns the int id back into DisplayUnit, which relies on ids matching the enum
            // values.
            Items.ToList().ForEach(i => i.Checked = displayUnits.Contains((DisplayUnit)(int)i.Data.Id));
        }
    }
}
