namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// Body of "hivecms/design/set-as-active": one flag per kind of design program, true for the
    /// kind that is brought to the front, and its process id. The lower-case names are the JSON
    /// names.
    /// </summary>
    public class AppSetAsActive
    {
        public bool studio { get; set; }
        public bool svf { get; set; }
        public bool sacad { get; set; }
        public bool sact { get; set; }
        public bool revit { get; set; }
        public bool scsv { get; set; }
        public uint id { get; set; }
    }
}
