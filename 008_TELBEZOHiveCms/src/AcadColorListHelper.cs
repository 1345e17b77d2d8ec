/*
 * Builds a fixed table that pairs AcadColor codes with WPF display colors. The constructor fills
 * the list once, in declaration order, and Colors then hands out that same list object for reading
 * or wholesale replacement.
 */
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using System.Collections.Generic;
using System.Windows.Media;

namespace TELBEZO.Hive.Cms
{
    public class AcadColorListHelper
    {
        /// <summary>
        /// Backing list, filled by PopulateList during construction, so it is non-null unless a
        /// caller assigns null through Colors.
        /// </summary>
        private List<AcadColorPair> _colors;

        public AcadColorListHelper()
        {
            PopulateList();
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a caller's additions or removals change
        /// what every later reader sees.
        /// </summary>
        public List<AcadColorPair> Colors {
            get { return _colors; }
            set { _colors = value; }
        }

        private void PopulateList()
        {
            // Each entry wraps a numeric string in an AcadColor and pairs it with an RGB color.
            // The codes are distinct, but several share a color: "5", "255" and "256" all give
            // (0,0,255), so looking up a code by its color is ambiguous.
            _colors = new List<AcadColorPair>()
            {
                new AcadColorPair(new AcadColor("30"), Color.FromRgb(255,127,0)),
                new AcadColorPair(new AcadColor("150"), Color.FromRgb(0, 127, 0)),
                new AcadColorPair(new AcadColor("50"), Color.FromRgb(255,191,0)),
                new AcadColorPair(new AcadColor("141"), Color.FromRgb(0,191,0)),
                new AcadColorPair(new AcadColor("110"), Color.FromRgb(0,127,127)),
                new AcadColorPair(new AcadColor("20"), Color.FromRgb(191,0,0)),
                new AcadColorPair(new AcadColor("120"), Color.FromRgb(0,127,255)),
                new AcadColorPair(new AcadColor("5"), Color.FromRgb(0,0,255)),
                new AcadColorPair(new AcadColor("170"), Color.FromRgb(191,95,0)),
                new AcadColorPair(new AcadColor("130"), Color.FromRgb(0,191,191)),
                new AcadColorPair(new AcadColor("240"), Color.FromRgb(127,0,255)),
                new AcadColorPair(new AcadColor("220"), Color.FromRgb(0,191,255)),
                new AcadColorPair(new AcadColor("200"), Color.FromRgb(95,0,191)),
                new AcadColorPair(new AcadColor("252"), Color.FromRgb(127,127,255)),
                new AcadColorPair(new AcadColor("250"), Color.FromRgb(95,95,255)),
                new AcadColorPair(new AcadColor("255"), Color.FromRgb(0,0,255)),
                new AcadColorPair(new AcadColor("256"), Color.FromRgb(0,0,255)),
            };
        }
    }
}
