/*
 * Lists the element names used to tell apart the choices in XML block tool data. IncludeInSchema =
 * false keeps this enum out of generated XML schemas.
 */
using System;
using System.Xml.Serialization;
using TELBEZO.Hive.Cms.SharedProps.Acad;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData;

[Serializable]
[XmlType(IncludeInSchema = false)]
public enum ItemsChoiceType
{
	AuxiliaryScale,
	BlockName,
	BlockType,
	BlockTypeEx,
	Explode,
	InsertAs,
	ObjectInfo,
	PromptRotation,
	Rotation,
	Scale,
	SourceFile,
	XrefType
}
