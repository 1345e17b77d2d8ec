using System.Collections.Generic;
using TELBEZO.Revit.SharedParametersFileTools;

namespace RevitFamilyTools
{
    internal partial class ctlGroupsGrid
    {
        /// <summary>
        /// The groups shown: they fill the grid's data set.
        /// </summary>
        internal IEnumerable<SharedParameterGroup> DataSource
        {
            set
            {
                var groups = new SharedParametersFileDS();
                groups.Fill(value ?? new SharedParameterGroup[0]);
                SetGroupsData(groups);
                // Mono binds the grid's columns to the fields only when the grid's own source is set.
                dgvGroups.DataSource = null;
                dgvGroups.DataSource = m_bsGroups;
            }
        }

        /// <summary>
        /// The FROM set that the shown groups were merged with.
        /// </summary>
        internal SharedParameters Link_From_ShareParameters { get; set; }

        /// <summary>
        /// Sizes every row to show its whole content.
        /// </summary>
        internal void ExpandAllRows()
        {
            dgvGroups.AutoResizeRows();
        }
    }
}
