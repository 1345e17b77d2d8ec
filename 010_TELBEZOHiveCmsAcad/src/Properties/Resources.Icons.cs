// The icons drawn onto block previews, which the code names but the sources do not hold: blank placeholders
// embedded from the Images folder.
namespace TELBEZO.Hive.Cms.Acad.Properties
{
    internal partial class Resources
    {
        internal static System.Drawing.Bitmap HasDynamicIcon => Icon(nameof(HasDynamicIcon));

        internal static System.Drawing.Bitmap AnnoScaleIconForDetails => Icon(nameof(AnnoScaleIconForDetails));

        private static System.Drawing.Bitmap Icon(string name) =>
            new System.Drawing.Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("TELBEZO.Hive.Cms.Acad.Images." + name + ".png"));
    }
}
