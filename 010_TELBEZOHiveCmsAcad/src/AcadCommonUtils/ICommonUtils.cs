/*
 * Declares a set of AutoCAD drawing helpers. They read the current drawing settings (line weight,
 * line type, layer and color), convert between transparency values and percentages and between
 * degrees and radians, and parse strings into points, RGB byte lists and scale factors. Members
 * that read table-backed names such as line types and layers take the caller's Transaction along
 * with the Database.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace TELBEZO.Hive.Cms.Acad.AcadCommonUtils;

public interface ICommonUtils
{
	string GetDrawingVersion(Database db);

	int GetSystemMeasurement();

	int GetInsertUnit();

	byte ConvertPctToTransparency(int pct);

	int ConvertTransparencyToPct(Transparency tr);

	int CurrentLineWeight(Database db);

	string CurrentLineType(Transaction tr, Database db);

	string CurrentLayerName(Transaction tr, Database db);

	string CurrentColor(Database db);

	double DegreesToRadians(double degrees);

	bool IsFullScale(Scale3d pt);

	bool IsInModelSpaceOrOpenVP(Database db, Editor ed);

	bool IsRgb(string rgbString);

	/// <summary>
	/// GetPlotScale returns nothing, so any result it produces must come from side effects in the
	/// implementation.
	/// </summary>
	void GetPlotScale();

	List<string> GetLineTypes(Transaction tr, Database db);

	LineWeight GetLineWeightByName(string name);

	void LoadLinetypeFile(string filename);

	Point3d ToPoint3d(string pt = null);

	List<byte> ToRgbList(string rgbString);

	Scale3d ToScaleFactor3d(string pt);

	Scale3d ToScaleFactor3d(int scale);

	Scale3d ToScaleFactor3d(double scale);

	Color GetNamedColor(string color);

	/// <summary>
	/// Fourth ToScaleFactor3d overload, taking the X, Y and Z factors separately.
	/// </summary>
	Scale3d ToScaleFactor3d(double scaleX, double scaleY, double scaleZ);

	Scale3d ScaleFactorUnitConversion(Scale3d scale, double unitConversion);
}
