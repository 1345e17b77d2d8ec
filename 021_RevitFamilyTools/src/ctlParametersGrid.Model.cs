using System.Collections.Generic;
using TELBEZO;
using TELBEZO.Revit.SharedParametersFileTools;

namespace RevitFamilyTools
{
    internal partial class ctlParametersGrid
    {
        /// <summary>
        /// The parameters shown: they fill the grid's data set.
        /// </summary>
        internal IEnumerable<TELBEZOSharedParameter> DataSource
        {
            set
            {
                var parameters = new SharedParametersFileDS();
                parameters.Fill(value ?? new TELBEZOSharedParameter[0]);
                SetParametersData(parameters);
            }
        }

        /// <summary>
        /// The grid as tab-separated text, with its column headers.
        /// </summary>
        private string CreateExportString() => Utility.GetExportString(dgvParameters, true);
    }
}
