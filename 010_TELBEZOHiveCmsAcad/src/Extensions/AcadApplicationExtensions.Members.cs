using System.Drawing;
using System.Globalization;
using TELBEZO.Hive.Cms.Shared.Utils;
using AcadAP = Autodesk.AutoCAD.ApplicationServices;
using AcadAPCore = Autodesk.AutoCAD.ApplicationServices.Core;
using AcadDb = Autodesk.AutoCAD.DatabaseServices;

namespace TELBEZO.Hive.Cms.Acad.Extensions
{
    /// <summary>
    /// The members of AcadApplicationExtensions that the add-in calls and AcadApplicationExtensions.cs does not hold.
    /// </summary>
    internal static partial class AcadApplicationExtensions
    {
        /// <summary>
        /// The document's preview, of the given size, as PNG bytes.
        /// </summary>
        internal static byte[] CapturePreviewImage(AcadAP.Document doc, int width, int height)
        {
            using (Bitmap bitmap = AcadAP.DocumentExtension.CapturePreviewImage(doc, (uint)width, (uint)height))
            {
                return ImageUtils.ConvertToBytes(bitmap);
            }
        }

        /// <summary>
        /// The factor from inches (the unit of imperial blocks) to the active drawing's insertion units; 1 when they
        /// are not set.
        /// </summary>
        internal static double GetConversionFactorFromFeetInches()
        {
            AcadDb.UnitsValue units = AcadAPCore.Application.DocumentManager.MdiActiveDocument.Database.Insunits;
            return units == AcadDb.UnitsValue.Undefined ? 1 : AcadDb.UnitsConverter.GetConversionFactor(AcadDb.UnitsValue.Inches, units);
        }

        /// <summary>
        /// The drawing units per paper unit of the drawing's current annotation scale (e.g. 50 for "1:50"); 1 when
        /// the scale does not read as paper:drawing.
        /// </summary>
        internal static double GetCurrentContextSizeConversionFactor(AcadDb.Transaction tr, AcadAP.Document doc)
        {
            string[] parts = doc.Database.ObjectContextManager.GetContextCollection("ACDB_ANNOTATIONSCALES")?.CurrentContext?.Name.Split(':');
            return parts != null && parts.Length == 2
                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double paper)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double drawing) && paper > 0
                ? drawing / paper : 1;
        }
    }
}
