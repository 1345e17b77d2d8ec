namespace TELBEZO.Hive.Cms.Shared.Revit.Models
{
    /// <summary>
    /// A family host (what a Revit family is hosted by) as the CMS server lists it, with its place in the list.
    /// </summary>
    public class RevitFamilyHost
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The position of the host in the list; swapped when two hosts change places.
        /// </summary>
        public int Order { get; set; }
    }
}
