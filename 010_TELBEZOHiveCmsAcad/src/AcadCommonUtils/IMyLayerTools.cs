/*
 * Declares layer-table helpers that check for a layer, add one when absent, read the current layer
 * record, and return a layer's color name, linetype and line weight as strings. Every member takes
 * the caller's Transaction. AddLayerIfMissing has a short form and a long form.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using TELBEZO.Hive.Cms.SharedProps.Acad;

namespace TELBEZO.Hive.Cms.Acad.AcadCommonUtils;

public interface IMyLayerTools
{
	bool HasLayer(Transaction tr, Database db, string layerName);

	bool AddLayerIfMissing(Transaction tr, string layerName, Color color);

	/// <summary>
	/// In the long form, the linetype, line weight and plot style arguments are nullable, and
	/// transparency is passed as a string.
	/// </summary>
	bool AddLayerIfMissing(Transaction tr, string layerName, Color color, ObjectId? linetypeId, LineWeight? lweight, ObjectId? plotStyleId, string transparency);

	LayerTableRecord GetCurrentLayer(Transaction tr, Database db);

	List<CmsAcadLayerProps> GetLayerProps(Transaction tr, Database db, string? filename);

	string GetLayerColorName(Transaction tr, Database db, string layerName);

	string GetLayerLinetype(Transaction tr, Database db, string layerName);

	string GetLayerLineWeight(Transaction tr, Database db, string layerName);
}
