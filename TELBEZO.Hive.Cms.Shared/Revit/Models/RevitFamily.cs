using System;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.Shared.Revit.Models
{
    /// <summary>
    /// A Revit family on the CMS server: its id, the version of its file and the unit it is shown in.
    /// </summary>
    public class RevitFamily
    {
        public Guid RevitFamilyId { get; set; }

        /// <summary>
        /// The version of the family file; none when not known.
        /// </summary>
        public int? FileVersion { get; set; }

        /// <summary>
        /// The unit the family's values are shown in; none when not known.
        /// </summary>
        public DisplayUnit? DisplayUnit { get; set; }
    }
}
