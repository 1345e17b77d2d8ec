namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// How the AutoCAD content processor has a block go in (as an insert, or exploded), by the index that
    /// BlockInsertData.ExplodeOption keeps.
    /// </summary>
    public class InsertExplode
    {
        public int Idx { get; set; }

        public string Description { get; set; }

        public bool IsAttributesVisible { get; set; }
    }
}
