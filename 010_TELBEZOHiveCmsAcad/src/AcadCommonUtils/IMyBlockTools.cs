/*
 * Declares operations on block references: listing references and block names, and applying
 * rotation, color, layer, line type, line weight and plot style to a BlockReference from a
 * BlockInsertData. GetLineWeight, GetLineType and GetColor resolve values from that same data.
 * SetLayer is the only setter that returns a bool.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using TELBEZO.Hive.Cms.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.Acad.AcadCommonUtils;

public interface IMyBlockTools
{
	List<BlockReference> GetBlockRefs();

	List<string> GetBlockNames();

	void RotateBlock(Database db, BlockReference br, BlockInsertData data);

	void RotateAttributes(Database db, BlockReference br);

	void SetColor(Database db, BlockReference br, BlockInsertData data);

	bool SetLayer(Transaction tr, Database db, BlockReference br, BlockInsertData data);

	void SetLineType(Transaction tr, Database db, BlockReference br, BlockInsertData data);

	void SetLineWeight(Database db, BlockReference br, BlockInsertData data);

	void SetPlotStyle(Transaction tr, Database db, BlockReference br, BlockInsertData data);

	LineWeight GetLineWeight(Database db, BlockReference br, BlockInsertData data);

	/// <summary>
	/// The return type is a nullable ObjectId, so callers must handle the case where no line type
	/// id is produced.
	/// </summary>
	ObjectId? GetLineType(Transaction tr, Database db, BlockReference br, BlockInsertData data);

	Color GetColor(Database db, BlockInsertData data);
}
