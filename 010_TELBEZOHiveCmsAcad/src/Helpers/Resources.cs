// The images of the Civil 3D style kinds, which the code names but the sources do not hold: blank placeholders in the
// Images folder beside the add-in. Each value is the path of the image file.
using System.IO;
using System.Reflection;

namespace TELBEZO.Hive.Cms.Acad.Helpers
{
    /// <summary>
    /// Each property builds its path anew on every read; nothing is cached and no check is made
    /// that the file exists, so a missing image only shows up where the path is opened.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The path is the Images subfolder of the folder that holds the executing assembly, plus
        /// the name and ".png"; MediumHexagon gives &lt;add-in folder&gt;\Images\MediumHexagon.png.
        /// </summary>
        private static string Image(string name) => Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Images", name + ".png");

        /// <summary>
        /// File names come from nameof, so renaming a property also changes the file it looks for,
        /// and the image file must be renamed with it.
        /// </summary>
        internal static string MediumHexagon => Image(nameof(MediumHexagon));

        internal static string SmallHexagon => Image(nameof(SmallHexagon));

        internal static string SmallProfileView => Image(nameof(SmallProfileView));

        internal static string DetailHouse => Image(nameof(DetailHouse));

        internal static string LargeCantView => Image(nameof(LargeCantView));

        internal static string IconCatchment => Image(nameof(IconCatchment));

        internal static string SmallCorridor => Image(nameof(SmallCorridor));

        internal static string SmallBrownHexagon => Image(nameof(SmallBrownHexagon));

        internal static string SmallDarkGreenHexagon => Image(nameof(SmallDarkGreenHexagon));

        internal static string SmallGradingHexagon => Image(nameof(SmallGradingHexagon));

        internal static string SmallGroupPlotView => Image(nameof(SmallGroupPlotView));

        internal static string SmallSheetView => Image(nameof(SmallSheetView));

        internal static string HandwritingPage => Image(nameof(HandwritingPage));

        internal static string SmallRedHexagon => Image(nameof(SmallRedHexagon));

        internal static string SmallGreenHexagon => Image(nameof(SmallGreenHexagon));

        internal static string ChinaBallHexagon => Image(nameof(ChinaBallHexagon));

        internal static string CircleYellowHexagon => Image(nameof(CircleYellowHexagon));

        internal static string CircleScreen => Image(nameof(CircleScreen));

        internal static string SmallSectionView => Image(nameof(SmallSectionView));

        internal static string SmallYellowHexagon => Image(nameof(SmallYellowHexagon));

        internal static string SmallSuperelevationView => Image(nameof(SmallSuperelevationView));

        internal static string SmallHandwritingTable => Image(nameof(SmallHandwritingTable));
    }
}
