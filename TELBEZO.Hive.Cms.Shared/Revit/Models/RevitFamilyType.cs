namespace TELBEZO.Hive.Cms.Shared.Revit.Models
{
    /// <summary>
    /// A type of a Revit family as it is uploaded: its element id, name, the family it belongs to and its parameters.
    /// </summary>
    public class RevitFamilyType
    {
        public int ElementId { get; set; }

        public string TypeName { get; set; }

        public string ParentFamilyName { get; set; }

        public string ParentFamilyPath { get; set; }

        public RevitParameter[] Parameters { get; set; }
    }
}
