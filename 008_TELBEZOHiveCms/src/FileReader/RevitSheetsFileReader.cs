using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;

namespace TELBEZO.Hive.Cms.FileReader
{
    /// <summary>
    /// The names of the views that the viewports of a sheet file show (as the Revit add-in reads them from the
    /// sheet's file, api/revit/projects/elements/vports), looked up by the id of the view each viewport shows.
    /// </summary>
    public class RevitSheetsFileReader
    {
        private readonly Dictionary<int, string> _viewNames = new Dictionary<int, string>();

        /// <summary>
        /// Keeps the view name of each viewport read (its Name, under FileData.ReferencedViewId); a later read of the
        /// same view replaces its name.
        /// </summary>
        public void Read(IEnumerable<RevitElementData> viewports)
        {
            lock (_viewNames)
            {
                foreach (var viewport in viewports.Where(v => v?.FileData != null))
                    _viewNames[viewport.FileData.ReferencedViewId] = viewport.Name;
            }
        }

        /// <summary>
        /// The known views among these ids, unticked, each once; ids never read are left out.
        /// </summary>
        public Task<SelectableNamedIdItem[]> GetViewNamesAsync(IEnumerable<int> viewIds)
        {
            return FilterViewNamesAsync(viewIds, null);
        }

        /// <summary>
        /// The same, only the views whose name holds the filter text (case-insensitive); a null or empty filter keeps all.
        /// </summary>
        public Task<SelectableNamedIdItem[]> FilterViewNamesAsync(IEnumerable<int> viewIds, string filter)
        {
            lock (_viewNames)
            {
                var items = viewIds.Distinct()
                    .Where(id => _viewNames.ContainsKey(id))
                    .Select(id => new SelectableNamedIdItem(id, _viewNames[id]))
                    .Where(i => string.IsNullOrEmpty(filter) || (i.Name ?? string.Empty).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                    .ToArray();
                return Task.FromResult(items);
            }
        }
    }
}
