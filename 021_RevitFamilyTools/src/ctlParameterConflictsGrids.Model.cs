using TELBEZO;
using TELBEZO.Revit.SharedParametersFileTools;

namespace RevitFamilyTools
{
    internal partial class ctlParameterConflictsGrids
    {
        /// <summary>
        /// The conflicts shown (none for null): they fill the grid's data set.
        /// </summary>
        internal ParameterConflictCollection DataSource
        {
            set
            {
                var conflicts = new ParameterConflictDS();
                conflicts.Fill(value ?? new ParameterConflictCollection());
                SetParameterConflictsData(conflicts);
            }
        }

        /// <summary>
        /// The grid as tab-separated text, with its column headers.
        /// </summary>
        private string CreateExportString() => Utility.GetExportString(dgvParameterConflicts, true);
    }
}
