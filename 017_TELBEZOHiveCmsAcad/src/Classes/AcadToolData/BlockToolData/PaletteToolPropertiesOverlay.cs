/*
 * Maps an overlay element that wraps a single Images child. That child holds an option attribute
 * and repeated Image elements with size, dark-flag, resource and source attributes. The shape
 * mirrors PaletteToolPropertiesImages but uses separate types, so a change to one shape does not
 * carry over to the other.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData
{
	[Serializable]
	[XmlType(AnonymousType = true)]
	[DesignerCategory("code")]
	public class PaletteToolPropertiesOverlay
	{
		/// <summary>
		/// A null Images leaves the child element out when written.
		/// </summary>
		private PaletteToolPropertiesOverlayImages imagesField;

		public PaletteToolPropertiesOverlayImages Images
		{
			get
			{
				return imagesField;
			}
			set
			{
				imagesField = value;
			}
		}

		public PaletteToolPropertiesOverlay()
			: base()
		{
		}
	}
	[Serializable]
	[XmlType(AnonymousType = true)]
	[DesignerCategory("code")]
	public class PaletteToolPropertiesOverlayImages
	{
		private PaletteToolPropertiesOverlayImagesImage[] imageField;

		private int optionField;

		/// <summary>
		/// Items are read and written as repeated Image siblings with no wrapper element.
		/// </summary>
		[XmlElement("Image")]
		public PaletteToolPropertiesOverlayImagesImage[] Image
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

		public PaletteToolPropertiesOverlayImages()
			: base()
		{
		}
	}
	/// <summary>
	/// Declares resource before src, the reverse of PaletteToolPropertiesImagesImage; XML gives
	/// attribute order no meaning, so either order reads the same.
	/// </summary>
	[Serializable]
	[XmlType(AnonymousType = true)]
	[DesignerCategory("code")]
	public class PaletteToolPropertiesOverlayImagesImage
	{
		private int cxField;

		private int cyField;

		private bool isDarkField;

		private string resourceField;

		private string srcField;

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

		public PaletteToolPropertiesOverlayImagesImage()
			: base()
		{
		}
	}
}
