/*
 * Maps an images element that carries an option attribute and any number of Image child elements,
 * each holding size, dark-flag and source attributes. All values sit in attributes, and the
 * classes only store them.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData
{
	[Serializable]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true)]
	public class PaletteToolPropertiesImages
	{
		private PaletteToolPropertiesImagesImage[] imageField;

		private int optionField;

		/// <summary>
		/// XmlElement on the array writes each item as a sibling Image element directly under this
		/// element, with no wrapping array element; a null array writes none.
		/// </summary>
		[XmlElement("Image")]
		public PaletteToolPropertiesImagesImage[] Image
		{
			get
			{
				return imageField;
			}
			set
			{
				imageField = value;
			}
		}

		/// <summary>
		/// Value-type attributes such as option, cx, cy and IsDark have no Specified flag, so they
		/// are always written, as 0 or false when never set.
		/// </summary>
		[XmlAttribute]
		public int option
		{
			get
			{
				return optionField;
			}
			set
			{
				optionField = value;
			}
		}

		public PaletteToolPropertiesImages()
			: base()
		{
		}
	}
	[Serializable]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true)]
	public class PaletteToolPropertiesImagesImage
	{
		private int cxField;

		private int cyField;

		private bool isDarkField;

		private string srcField;

		private string resourceField;

		[XmlAttribute]
		public int cx
		{
			get
			{
				return cxField;
			}
			set
			{
				cxField = value;
			}
		}

		[XmlAttribute]
		public int cy
		{
			get
			{
				return cyField;
			}
			set
			{
				cyField = value;
			}
		}

		[XmlAttribute]
		public bool IsDark
		{
			get
			{
				return isDarkField;
			}
			set
			{
				isDarkField = value;
			}
		}

		/// <summary>
		/// src and resource are strings, so a null value leaves the attribute out on write, and an
		/// absent attribute stays null on read.
		/// </summary>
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

		[XmlAttribute]
		public string resource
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

		public PaletteToolPropertiesImagesImage()
			: base()
		{
		}
	}
}
