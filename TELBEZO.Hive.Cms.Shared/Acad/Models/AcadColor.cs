namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// An AutoCAD colour by name: a colour index as text (e.g. "30"), "r g b", or a colour name.
    /// </summary>
    public class AcadColor
    {
        public string Name { get; set; }

        public AcadColor()
        {
        }

        public AcadColor(string name)
        {
            Name = name;
        }
    }
}
