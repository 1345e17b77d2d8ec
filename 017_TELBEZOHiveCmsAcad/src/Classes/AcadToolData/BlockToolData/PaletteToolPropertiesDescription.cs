/*
 * Maps one XML element: its text content goes to Value, and its resource and src attributes go to
 * the matching properties.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData
{
	[Serializable]
	[XmlType(AnonymousType = true)]
	[DesignerCategory("code")]
	public class PaletteToolPropertiesDescription
	{
		private ushort resourceField;

		private bool resourceSpecifiedField;

		private string srcField;

		private string valueField;

		/// <summary>
		/// Typed as ushort, so a non-numeric attribute value, or one outside 0 to 65535, makes
		/// deserialization fail.
		/// </summary>
		[XmlAttribute]
		public ushort resource
		{
			get
			{
				return resourceField;
			}
			set
			{
				resourceField = value;
			}
		}

		/// <summary>
		/// XmlSerializer pairs this flag with resource by its name. The attribute is written only
		/// when the flag is true, and on read the flag becomes true when the attribute is present,
		/// which tells an explicit 0 apart from a missing attribute.
		/// </summary>
		[XmlIgnore]
		public bool resourceSpecified
		{
			get
			{
				return resourceSpecifiedField;
			}
			set
			{
				resourceSpecifiedField = value;
			}
		}

		[XmlAttribute]
		public string src
		{
			get
			{
				return srcField;
			}
			set
			{
				srcField = value;
			}
		}

		[XmlText]
		public string Value
		{
			get
			{
				return valueField;
			}
			set
			{
				valueField = value;
			}
		}

		public PaletteToolPropertiesDescription()
			: base()
		{
		}
	}
}
