namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// A choice of the AutoCAD content processor whether to ask for the rotation when the block is inserted
    /// ("Yes", "No", "Use CAD Block").
    /// </summary>
    public class InsertPromptForRotation
    {
        public string Description { get; set; }
    }
}
