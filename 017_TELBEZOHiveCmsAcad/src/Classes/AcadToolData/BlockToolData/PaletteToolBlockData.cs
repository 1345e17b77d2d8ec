/*
 * Holds a tree of plain objects that XmlSerializer maps to and from XML. Data is the root, with
 * four child elements; its GeneralProperties child nests ten per-property elements, and the Color
 * element among them nests two more. Each class only stores values through get/set pairs over
 * private fields, with no checks, defaults or cross-field rules, so whatever the XML holds is kept
 * as read. No property carries an XmlElement name, so element names come from the property names,
 * and renaming a property changes the XML it reads and writes.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData
{
	/// <summary>
	/// When used as the serializer's root type, this serializes as an element named Data, because
	/// no XmlRoot attribute renames it. AnonymousType keeps it from being emitted as a named schema
	/// type.
	/// </summary>
	[Serializable]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true)]
	public class Data
	{
		private PaletteToolDataGeneralProperties generalPropertiesField;

		private PaletteToolDataBlock blockField;

		private object dynamicPropertiesField;

		private PaletteToolDataCommand commandField;

		public PaletteToolDataGeneralProperties GeneralProperties
		{
			get
			{
				return generalPropertiesField;
			}
			set
			{
				generalPropertiesField = value;
			}
		}

		public PaletteToolDataBlock Block
		{
			get
			{
				return blockField;
			}
			set
			{
				blockField = value;
			}
		}

		/// <summary>
		/// Typed as object, so this class fixes no structure for the dynamic properties element,
		/// and callers must check the runtime type of whatever the serializer places here before
		/// using it.
		/// </summary>
		public object DynamicProperties
		{
			get
			{
				return dynamicPropertiesField;
			}
			set
			{
				dynamicPropertiesField = value;
			}
		}

		public PaletteToolDataCommand Command
		{
			get
			{
				return commandField;
			}
			set
			{
				commandField = value;
			}
		}

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to build instances on read; the
		/// base() call adds nothing beyond object's own constructor.
		/// </summary>
		public Data()
			: base()
		{
		}
	}
	/// <summary>
	/// All ten children are reference types, so any left null is omitted when written and stays
	/// null when its element is absent on read.
	/// </summary>
	[Serializable]
	[XmlType(AnonymousType = true)]
	[DesignerCategory("code")]
	public class PaletteToolDataGeneralProperties
	{
		private PaletteToolDataGeneralPropertiesColor colorField;

		private PaletteToolDataGeneralPropertiesLayer layerField;

		private PaletteToolDataGeneralPropertiesLinetype linetypeField;

		private PaletteToolDataGeneralPropertiesLinetypeScale linetypeScaleField;

		private PaletteToolDataGeneralPropertiesPlotStyle plotStyleField;

		private PaletteToolDataGeneralPropertiesLineWeight lineWeightField;

		private PaletteToolDataGeneralPropertiesTransparency transparencyField;

		private PaletteToolDataGeneralPropertiesTextstyle textstyleField;

		private PaletteToolDataGeneralPropertiesDimstyle dimstyleField;

		private PaletteToolDataGeneralPropertiesTablestyle tablestyleField;

		public PaletteToolDataGeneralPropertiesColor Color
		{
			get
			{
				return colorField;
			}
			set
			{
				colorField = value;
			}
		}

		public PaletteToolDataGeneralPropertiesLayer Layer
		{
			get
			{
				return layerField;
			}
			set
			{
				layerField = value;
			}
		}

		public PaletteToolDataGeneralPropertiesLinetype Linetype
		{
			get
			{
				return linetypeField;
			}
			set
			{
				linetypeField = value;
			}
		}

		public PaletteToolDataGeneralPropertiesLinetypeScale LinetypeScale
		{
			get
			{
				return linetypeScaleField;
			}
			set
			{
				linetypeScaleField = value;
			}
		}

		public PaletteToolDataGeneralPropertiesPlotStyle PlotStyle
		{
			get
			{
				return plotStyleField;
			}
			set
			{
				plotStyleField = value;
			}
		}

		public PaletteToolDataGeneralPropertiesLineWeight LineWeight
		{
			get
			{
				return lineWeightField;
			}
			set
			{
				lineWeightField = value;
			}
		}

		public PaletteToolDataGeneralPropertiesTransparency Transparency
		{
			get
			{
				return transparencyField;
			}
			set
			{
				transparencyField = value;
			}
		}

		public PaletteToolDataGeneralPropertiesTextstyle Textstyle
		{
			get
			{
				return textstyleField;
			}
			set
			{
				textstyleField = value;
			}
		}

		public PaletteToolDataGeneralPropertiesDimstyle Dimstyle
		{
			get
			{
				return dimstyleField;
			}
			set
			{
				dimstyleField = value;
			}
		}

		public PaletteToolDataGeneralPropertiesTablestyle Tablestyle
		{
			get
			{
				return tablestyleField;
			}
			set
			{
				tablestyleField = value;
			}
		}

		public PaletteToolDataGeneralProperties()
			: base()
		{
		}
	}
	/// <summary>
	/// Pairs the color's basic property info with its create info as two child elements; either may
	/// be null independently of the other.
	/// </summary>
	[Serializable]
	[XmlType(AnonymousType = true)]
	[DesignerCategory("code")]
	public class PaletteToolDataGeneralPropertiesColor
	{
		private PaletteToolDataGeneralPropertiesColorBasicPropInfo basicPropInfoField;

		private PaletteToolDataGeneralPropertiesColorCreateInfo createInfoField;

		public PaletteToolDataGeneralPropertiesColorBasicPropInfo BasicPropInfo
		{
			get
			{
				return basicPropInfoField;
			}
			set
			{
				basicPropInfoField = value;
			}
		}

		public PaletteToolDataGeneralPropertiesColorCreateInfo CreateInfo
		{
			get
			{
				return createInfoField;
			}
			set
			{
				createInfoField = value;
			}
		}

		public PaletteToolDataGeneralPropertiesColor()
			: base()
		{
		}
	}
}
