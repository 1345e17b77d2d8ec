namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Functions
{
    /// <summary>
    /// AutoCAD releases (R20.0-R20.1 and 2016 share one drawing format family): the year a release number stands for.
    /// </summary>
    public enum AutoCAD2013And2015And2016FromInt
    {
        Autocad2013 = 2013,
        Autocad2015 = 2015,
        Autocad2016 = 2016
    }

    /// <summary>
    /// AutoCAD 2018-2020 (one drawing format, AC1032).
    /// </summary>
    public enum AutoCAD2018And2019And2020
    {
        Autocad2018 = 2018,
        Autocad2019 = 2019,
        Autocad2020 = 2020
    }

    public static class AcadVersionFunctions
    {
        /// <summary>
        /// The year of an AutoCAD product version number (19 = 2013, 20 = 2015, 21 = 2017, 22 = 2018, 23 = 2019, 24 = 2021, 25 = 2025);
        /// a year is returned as is.
        /// </summary>
        public static int ToReleaseYear(int productVersion)
        {
            switch (productVersion)
            {
                case 18: return 2010;
                case 19: return 2013;
                case 20: return 2015;
                case 21: return 2017;
                case 22: return 2018;
                case 23: return 2019;
                case 24: return 2021;
                case 25: return 2025;
                default: return productVersion;
            }
        }

        /// <summary>
        /// The library version the content files of an installed AutoCAD are picked by: 2016 up to release 21, else 2018.
        /// </summary>
        public static int ToContentLibraryVersion(int productVersion)
            => productVersion <= 21 ? (int)AutoCAD2013And2015And2016FromInt.Autocad2016 : (int)AutoCAD2018And2019And2020.Autocad2018;
    }
}
