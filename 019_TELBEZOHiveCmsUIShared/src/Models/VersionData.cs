using System;
using System.Globalization;

namespace TELBEZO.Hive.Cms.UI.Shared.Models
{
    /// <summary>
    /// A four-part version (e.g. of a design application's executable or of one of its modules).
    /// </summary>
    public class VersionData : IComparable<VersionData>
    {
        public int Major { get; set; }

        public int Minor { get; set; }

        public int Build { get; set; }

        public int Revision { get; set; }

        /// <summary>
        /// Where a single number stands for the version (e.g. DesignApplicationData.Version, Revit's 2019), the major part is it.
        /// </summary>
        public static implicit operator int(VersionData version) => version?.Major ?? 0;

        public Version ToVersion() => new Version(Math.Max(Major, 0), Math.Max(Minor, 0), Math.Max(Build, 0), Math.Max(Revision, 0));

        public int CompareTo(VersionData other) => other == null ? 1 : ToVersion().CompareTo(other.ToVersion());

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", Major, Minor, Build, Revision);
    }

    /// <summary>
    /// A module (DLL) loaded in a design application's process: its name, file and version.
    /// </summary>
    public class DesignApplicationModuleData
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public VersionData Version { get; set; }

        public override string ToString() => Name + " " + Version;
    }
}
