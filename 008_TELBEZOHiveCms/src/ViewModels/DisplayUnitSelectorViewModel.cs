/*
 * Lists every DisplayUnit value as a checkable item. Each item's Id is the value's integer and its
 * Name is the value's description, and the items are sorted by that text. Select clears all checks
 * first and then checks the given units.
 */
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class DisplayUnitSelectorViewModel: ItemSelectorViewModelBase<CheckableDataItem<IntIdName>, IntIdName>
    {
        /// <summary>
        /// Lists the unit systems (the values of DisplayUnit, by their display texts).
        /// </summary>
        public DisplayUnitSelectorViewModel()
        {
            PopulateItems();
        }

        protected override void CreateItem() { }

        protected override void PopulateItems()
        {
            // Distinct keeps one entry per underlying value, because Enum.GetValues returns one
            // entry per named constant. Sorting by description orders the list by display text
            // rather than by enum value.
            foreach (var x in Enum.GetValues(typeof(DisplayUnit)).Cast<DisplayUnit>().Distinct().Select(u => new IntIdName((int)u, u.GetDescription())).OrderBy(i => i.Name))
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
            // A null collection returns before DeselectAll, so the current checks stay as they
            // are.
            if (displayUnits == null)
            {
                return;
            }
            

            this.DeselectAll();
            // The Id is cast back to DisplayUnit for the comparison. An empty collection leaves
            // every item unchecked.
            Items.ToList().ForEach(i => i.Checked = displayUnits.Contains((DisplayUnit)(int)i.Data.Id));
        }
    }
}
