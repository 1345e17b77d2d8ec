using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using TELBEZO.Hive.Cms.Acad.Extensions;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Acap = Autodesk.AutoCAD.ApplicationServices.Application;
using aRx = Autodesk.AutoCAD.Runtime;

namespace TELBEZO.Hive.Cms.Acad.AcadCommonUtils
{
    /// <summary>
    /// Conversions between drawing settings and the text and numbers the add-in stores.
    /// </summary>
    public class CommonUtils : ICommonUtils
    {
        /// <summary>
        /// The separators of the numbers in "r g b", "r,g,b" and "x,y,z" texts.
        /// </summary>
        private static readonly char[] NumberSeparators = new[] { ' ', ',' };

        /// <summary>
        /// Returns the file format version of the drawing (e.g. "AC1032"): the one it was last saved as in
        /// this session, else the one it was read in.
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDrawingVersion(Database db)
        {
            // MC0To0 means no save-as version is recorded, so the original file version is used
            // instead, as ReadDrawingFileVersion does.
            DwgVersion version = (db.LastSavedAsVersion == DwgVersion.MC0To0) ? db.OriginalFileVersion : db.LastSavedAsVersion;

            return version.ToString();
        }

        /// <summary>
        /// Returns the measurement system (0 English, 1 Metric) of the active drawing
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSystemMeasurement()
        {
            // No file path means the active drawing.
            return AcadApplicationExtensions.ReadDrawingMeasurementSystem(null);
        }

        /// <summary>
        /// Returns the insert units (INSUNITS) of the active drawing, 0 when they are undefined
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetInsertUnit()
        {
            // No file path means the active drawing.
            return AcadApplicationExtensions.GetBlockInsertUnits(null);
        }

        /// <summary>
        /// Turns a transparency percentage into an alpha byte with 255 as opaque, as a new layer gets it.
        /// Integer arithmetic runs before the cast, so 30 gives 255*70/100 = 178 and 90 gives 25.
        /// </summary>
        /// <param name="pct"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte ConvertPctToTransparency(int pct)
        {
            return Convert.ToByte(Math.Floor((decimal)(255 * (100 - pct) / 100)));
        }

        /// <summary>
        /// Turns a transparency back into its percentage (0 opaque). The percentage is rounded, so it
        /// gives back the percentage that ConvertPctToTransparency was given: 178 gives 30, 25 gives 90.
        /// A transparency that is ByLayer or ByBlock has no alpha of its own and gives 0.
        /// </summary>
        /// <param name="tr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ConvertTransparencyToPct(Transparency tr)
        {
            if (!tr.IsByAlpha)
            {
                return 0;
            }

            return (int)Math.Round(100 - (tr.Alpha * 100 / 255.0));
        }

        /// <summary>
        /// Returns the lineweight of new objects (CELWEIGHT) in hundredths of a millimetre, or -1 ByLayer,
        /// -2 ByBlock, -3 the default lineweight
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CurrentLineWeight(Database db)
        {
            return (int)db.Celweight;
        }

        /// <summary>
        /// Returns the name of the linetype of new objects (CELTYPE)
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CurrentLineType(Transaction tr, Database db)
        {
            LinetypeTableRecord lineTyRec = tr.GetObject(db.Celtype, OpenMode.ForRead) as LinetypeTableRecord;

            return lineTyRec.Name;
        }

        /// <summary>
        /// Returns the name of the current layer (CLAYER)
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CurrentLayerName(Transaction tr, Database db)
        {
            LayerTableRecord acLyrTblRec = tr.GetObject(db.Clayer, OpenMode.ForRead) as LayerTableRecord;

            return acLyrTblRec.Name;
        }

        /// <summary>
        /// Returns the colour of new objects (CECOLOR) as the insert settings write colours: "ByLayer",
        /// "ByBlock", the colour index (e.g. "7"), "name$book" for a colour book colour, or "r g b".
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CurrentColor(Database db)
        {
            return ToColorName(db.Cecolor);
        }

        /// <summary>
        /// A colour as the insert settings write colours: "ByLayer", "ByBlock", the colour index (e.g.
        /// "7"), "name$book" for a colour book colour, or "r g b" (e.g. "255 128 0").
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ToColorName(Color color)
        {
            switch (color.ColorMethod)
            {
                case ColorMethod.ByLayer:
                    return InsertColorEnum.ByLayer.ToString();
                case ColorMethod.ByBlock:
                    return InsertColorEnum.ByBlock.ToString();
                case ColorMethod.ByAci:
                    return color.ColorIndex.ToString(CultureInfo.InvariantCulture);
                default:
                    break;
            }

            // A colour book colour is written as SetColor reads it back: its name and book joined by '$'.
            if (!string.IsNullOrEmpty(color.ColorName) && !string.IsNullOrEmpty(color.BookName))
            {
                return color.ColorName + "$" + color.BookName;
            }

            return $"{color.Red} {color.Green} {color.Blue}";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        /// <summary>
        /// If all three scale factors are 1
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsFullScale(Scale3d pt)
        {
            return pt.X == 1.0 && pt.Y == 1.0 && pt.Z == 1.0;
        }

        /// <summary>
        /// If the user works in model space: on the Model layout (TILEMODE 1), or in a floating viewport of
        /// a paper space layout (whose id differs from the layout's own paper space viewport).
        /// </summary>
        /// <param name="db"></param>
        /// <param name="ed"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsInModelSpaceOrOpenVP(Database db, Editor ed)
        {
            if (db.TileMode)
            {
                return true;
            }

            return ed.CurrentViewportObjectId != db.PaperSpaceVportId;
        }

        /// <summary>
        /// If the text is three numbers from 0 to 255 separated by spaces and/or commas, e.g. "255 128 0"
        /// or "255, 128, 0"
        /// </summary>
        /// <param name="rgbString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsRgb(string rgbString)
        {
            if (string.IsNullOrWhiteSpace(rgbString))
            {
                return false;
            }

            string[] parts = rgbString.Split(NumberSeparators, StringSplitOptions.RemoveEmptyEntries);
            byte channel;

            return parts.Length == 3 && parts.All(p => byte.TryParse(p, NumberStyles.None, CultureInfo.InvariantCulture, out channel));
        }

        /// <summary>
        /// Writes the current annotation scale of the active drawing, the scale its annotation is plotted
        /// at, to the command line
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetPlotScale()
        {
            Document acDoc = Acap.DocumentManager.MdiActiveDocument;
            if (acDoc == null)
            {
                return;
            }

            ObjectContextCollection scales = acDoc.Database.ObjectContextManager.GetContextCollection("ACDB_ANNOTATIONSCALES");
            if (scales != null && scales.CurrentContext != null)
            {
                acDoc.Editor.WriteMessage($"\nPlot scale: {scales.CurrentContext.Name}\n");
            }
        }

        /// <summary>
        /// Returns the names of all linetypes in the database
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetLineTypes(Transaction tr, Database db)
        {
            List<string> ret = new List<string>();

            LinetypeTable lineTyTbl = tr.GetObject(db.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;

            foreach (ObjectId lineTyId in lineTyTbl)
            {
                LinetypeTableRecord lineTyRec = tr.GetObject(lineTyId, OpenMode.ForRead) as LinetypeTableRecord;
                ret.Add(lineTyRec.Name);
            }

            return ret;
        }

        /// <summary>
        /// Returns the lineweight of a name: a lineweight's own name (e.g. "LineWeight025", "ByLayer", in
        /// any case) or its number (e.g. "25", "-1"). Any other text throws.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LineWeight GetLineWeightByName(string name)
        {
            LineWeight lineWeight;

            // Enum.TryParse also accepts any number, so a number that is no lineweight (e.g. "7") is
            // refused by the IsDefined check.
            if (!string.IsNullOrWhiteSpace(name) && Enum.TryParse(name.Trim(), true, out lineWeight) && Enum.IsDefined(typeof(LineWeight), lineWeight))
            {
                return lineWeight;
            }

            throw new ArgumentException($"Not a lineweight: {name}", nameof(name));
        }

        /// <summary>
        /// Loads every linetype of a linetype definition file (.lin) into the active drawing; linetypes the
        /// drawing has already are left as they are
        /// </summary>
        /// <param name="filename"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadLinetypeFile(string filename)
        {
            Document acDoc = Acap.DocumentManager.MdiActiveDocument;

            // The linetype table of the active drawing is written, so the document must be locked.
            using (acDoc.LockDocument())
            {
                acDoc.Database.LoadLineTypeFile("*", filename);
            }
        }

        /// <summary>
        /// Returns the point of a text "x,y" or "x,y,z" (invariant culture); no text gives the origin.
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point3d ToPoint3d(string pt = null)
        {
            if (string.IsNullOrWhiteSpace(pt))
            {
                return Point3d.Origin;
            }

            double[] xyz = ToNumbers(pt);
            if (xyz.Length < 2 || xyz.Length > 3)
            {
                throw new FormatException($"Not a point: {pt}");
            }

            return new Point3d(xyz[0], xyz[1], xyz.Length == 3 ? xyz[2] : 0.0);
        }

        /// <summary>
        /// Returns the red, green and blue of an "r g b" (or "r,g,b") text; see IsRgb
        /// </summary>
        /// <param name="rgbString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<byte> ToRgbList(string rgbString)
        {
            return rgbString.Split(NumberSeparators, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => byte.Parse(p, NumberStyles.None, CultureInfo.InvariantCulture))
                .ToList();
        }

        /// <summary>
        /// Returns the scale of a text "x", "x,y" or "x,y,z" (invariant culture); a missing or zero Y or Z
        /// scale is the X scale.
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Scale3d ToScaleFactor3d(string pt)
        {
            double[] xyz = ToNumbers(pt);
            if (xyz.Length < 1 || xyz.Length > 3)
            {
                throw new FormatException($"Not a scale: {pt}");
            }

            return ToScaleFactor3d(xyz[0], xyz.Length > 1 ? xyz[1] : 0.0, xyz.Length > 2 ? xyz[2] : 0.0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Scale3d ToScaleFactor3d(int scale)
        {
            return new Scale3d(scale);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Scale3d ToScaleFactor3d(double scale)
        {
            return new Scale3d(scale);
        }

        /// <summary>
        /// Returns the colour of a name: ByLayer, ByBlock, the names of the first seven index colours
        /// (red, yellow, green, cyan, blue, magenta, white) and foreground (index 7), in any case. Any other
        /// text, a number too, is no colour name and throws an AutoCAD error.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Color GetNamedColor(string color)
        {
            switch ((color ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "bylayer":
                    return Color.FromColorIndex(ColorMethod.ByLayer, 256);
                case "byblock":
                    return Color.FromColorIndex(ColorMethod.ByBlock, 0);
                case "red":
                    return Color.FromColorIndex(ColorMethod.ByAci, 1);
                case "yellow":
                    return Color.FromColorIndex(ColorMethod.ByAci, 2);
                case "green":
                    return Color.FromColorIndex(ColorMethod.ByAci, 3);
                case "cyan":
                    return Color.FromColorIndex(ColorMethod.ByAci, 4);
                case "blue":
                    return Color.FromColorIndex(ColorMethod.ByAci, 5);
                case "magenta":
                    return Color.FromColorIndex(ColorMethod.ByAci, 6);
                case "white":
                case "foreground":
                    return Color.FromColorIndex(ColorMethod.ByAci, 7);
                default:
                    throw new aRx.Exception(aRx.ErrorStatus.InvalidInput, $"Not a colour name: {color}");
            }
        }

        /// <summary>
        /// Returns the scale of the three factors; a Y or Z scale of 0 (not given) is the X scale.
        /// </summary>
        /// <param name="scaleX"></param>
        /// <param name="scaleY"></param>
        /// <param name="scaleZ"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Scale3d ToScaleFactor3d(double scaleX, double scaleY, double scaleZ)
        {
            return new Scale3d(scaleX, scaleY == 0 ? scaleX : scaleY, scaleZ == 0 ? scaleX : scaleZ);
        }

        /// <summary>
        /// Returns the scale with every factor multiplied by the unit conversion factor; e.g. a scale of
        /// 1,1,1 and 25.4 (inches to millimetres) give 25.4,25.4,25.4.
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="unitConversion"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Scale3d ScaleFactorUnitConversion(Scale3d scale, double unitConversion)
        {
            return new Scale3d(scale.X * unitConversion, scale.Y * unitConversion, scale.Z * unitConversion);
        }

        /// <summary>
        /// The numbers of a text separated by commas (invariant culture, spaces around them ignored).
        /// </summary>
        private static double[] ToNumbers(string text)
        {
            return text.Split(',')
                .Select(p => double.Parse(p.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture))
                .ToArray();
        }
    }
}
