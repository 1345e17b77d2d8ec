namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// What the AutoCAD add-in needs to add zones to a Civil 3D alignment: the alignment, by name.
    /// </summary>
    public class AlignmentZonesData
    {
        public string AlignmentName { get; set; }
    }
}
