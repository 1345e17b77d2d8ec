using System.Windows.Media;

namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// An AutoCAD colour and the screen colour it is shown with.
    /// </summary>
    public class AcadColorPair
    {
        public AcadColor AcadColor { get; set; }

        public Color Color { get; set; }

        public AcadColorPair()
        {
        }

        public AcadColorPair(AcadColor acadColor, Color color)
        {
            AcadColor = acadColor;
            Color = color;
        }
    }
}
