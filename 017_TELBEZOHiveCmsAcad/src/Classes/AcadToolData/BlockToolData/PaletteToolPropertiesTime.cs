/*
 * Maps an element whose two attributes hold a creation timestamp and a modification timestamp as
 * DateTime values in XML date-time form.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData
{
	[Serializable]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true)]
	public class PaletteToolPropertiesTime
	{
		private DateTime createdUniversalDateTimeField;

		private DateTime modifiedUniversalDateTimeField;

		/// <summary>
		/// DateTime is a value type with no Specified flag, so both attributes are always written,
		/// as DateTime.MinValue if never set.
		/// </summary>
		[XmlAttribute]
		public DateTime createdUniversalDateTime
		{
			get
			{
				return createdUniversalDateTimeField;
			}
			set
			{
				createdUniversalDateTimeField = value;
			}
		}

		[XmlAttribute]
		public DateTime modifiedUniversalDateTime
		{
			get
			{
				return modifiedUniversalDateTimeField;
			}
			set
			{
				modifiedUniversalDateTimeField = value;
			}
		}

		public PaletteToolPropertiesTime()
			: base()
		{
		}
	}
}
