/*
 * Maps an element whose only data is its idValue attribute, stored as a string; a null idValue
 * leaves the attribute out when written.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData
{
	[Serializable]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true)]
	public class PaletteToolStockToolRef
	{
		private string idValueField;

		[XmlAttribute]
		public string idValue
		{
			get
			{
				return idValueField;
			}
			set
			{
				idValueField = value;
			}
		}

		public PaletteToolStockToolRef()
			: base()
		{
		}
	}
}
