/*
 * Holds the default values of a palette tool's general properties (linetype, linetype scale, plot
 * style, line weight, transparency and text style) as objects that XmlSerializer reads and writes.
 * Each property follows the same three-level chain: an outer wrapper holds a BasicPropInfo child
 * element, which holds a PropValue child element, whose data sits in the attributes unspecified,
 * valueType and value. No class adds logic beyond storing what it is given, so any level is null
 * when its element was absent from the input, and callers must check each step. The value
 * attribute is text for linetype and plot style and an integer for linetype scale, line weight and
 * transparency. Only transparency's integer can be left out of the XML through a companion flag,
 * and only the text style wrapper carries a second child, CreateInfo.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;

namespace TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData {
  #region Class: PaletteToolDataGeneralPropertiesLinetype
  /// <summary>
  /// AnonymousType=true makes XmlSerializer treat this class as an unnamed schema type, so the XML
  /// element name comes from the member that holds it in the parent, not from this class name.
  /// DesignerCategory("code") makes Visual Studio open the file in code view rather than a
  /// component designer, and Serializable also permits runtime serialization; the same three
  /// markers sit on every class here.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesLinetype {
    
    /// <summary>
    /// Stays null until the setter runs, for example after deserializing XML that has no
    /// BasicPropInfo element inside the linetype element.
    /// </summary>
    private PaletteToolDataGeneralPropertiesLinetypeBasicPropInfo basicPropInfoField;
    
    /// <summary>
    /// With no XmlAttribute marker this is written as a child element named BasicPropInfo. A null
    /// value writes no element, and a missing element on read leaves it null, so code that walks
    /// Linetype.BasicPropInfo.PropValue.value must test for null at each level.
    /// </summary>
    public PaletteToolDataGeneralPropertiesLinetypeBasicPropInfo BasicPropInfo {
      // NoInlining keeps each accessor a separate call that the JIT never inlines; the same marker
      // sits on every accessor in the file and does not change what is stored or returned.
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.basicPropInfoField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        // Stores the reference as given, without validation or copying, so later changes to the
        // passed object are visible through this wrapper.
        this.basicPropInfoField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesLinetypeBasicPropInfo
  /// <summary>
  /// Middle level of the linetype chain: its only content is the PropValue child element.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesLinetypeBasicPropInfo {
    
    private PaletteToolDataGeneralPropertiesLinetypeBasicPropInfoPropValue propValueField;
    
    /// <summary>
    /// Written as child element PropValue; a null value omits the element, and reading XML without
    /// it leaves this null.
    /// </summary>
    public PaletteToolDataGeneralPropertiesLinetypeBasicPropInfoPropValue PropValue {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.propValueField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.propValueField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesLinetypeBasicPropInfoPropValue
  /// <summary>
  /// Leaf of the linetype chain. All three members are XML attributes, so the PropValue element
  /// itself has no child content.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesLinetypeBasicPropInfoPropValue {
    
    /// <summary>
    /// Kept as raw text; nothing here interprets it, so any string, including an empty one,
    /// round-trips unchanged.
    /// </summary>
    private string unspecifiedField;
    
    private int valueTypeField;
    
    private string valueField;
    
    /// <summary>
    /// Written as the unspecified attribute only when non-null; an empty string still produces
    /// unspecified="" in the output.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public string unspecified {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.unspecifiedField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.unspecifiedField = value;
      }
    }
    
    /// <summary>
    /// As an int attribute it is always written, defaults to 0 when missing on read, and text that
    /// is not a valid xs:int makes Deserialize throw an InvalidOperationException.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public int valueType {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.valueTypeField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.valueTypeField = value;
      }
    }
    /// <summary>
    /// The linetype value is a string, so the attribute text is stored verbatim without parsing;
    /// null leaves the attribute out when writing.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public string value {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
	      return this.valueField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
       	this.valueField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesLinetypeScale
  /// <summary>
  /// Wrapper for linetype scale; same shape as the linetype wrapper, but its chain ends in a
  /// PropValue whose value is an integer.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesLinetypeScale {
    
    private PaletteToolDataGeneralPropertiesLinetypeScaleBasicPropInfo basicPropInfoField;
    
    public PaletteToolDataGeneralPropertiesLinetypeScaleBasicPropInfo BasicPropInfo {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.basicPropInfoField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.basicPropInfoField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesLinetypeScaleBasicPropInfo
  /// <summary>
  /// Middle level of the linetype scale chain; holds only the PropValue child element.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesLinetypeScaleBasicPropInfo {
    
    private PaletteToolDataGeneralPropertiesLinetypeScaleBasicPropInfoPropValue propValueField;
    
    public PaletteToolDataGeneralPropertiesLinetypeScaleBasicPropInfoPropValue PropValue {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.propValueField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.propValueField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesLinetypeScaleBasicPropInfoPropValue
  /// <summary>
  /// Leaf for linetype scale. Unlike the linetype leaf, value is an int, so it is parsed on read
  /// and always emitted on write.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesLinetypeScaleBasicPropInfoPropValue {
    
    private string unspecifiedField;
    
    private int valueTypeField;
    
    /// <summary>
    /// Starts at 0, so serializing an object whose value was never set writes value="0", which
    /// cannot be told apart from an explicit 0.
    /// </summary>
    private int valueField;
    
    [System.Xml.Serialization.XmlAttribute]
    public string unspecified {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.unspecifiedField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.unspecifiedField = value;
      }
    }
    
    [System.Xml.Serialization.XmlAttribute]
    public int valueType {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.valueTypeField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.valueTypeField = value;
      }
    }
    
    /// <summary>
    /// Parsed with XML integer rules: value="2" reads as 2, while "2.5" or an empty attribute makes
    /// deserialization fail instead of being truncated.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public int value {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.valueField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.valueField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesPlotStyle
  /// <summary>
  /// Wrapper for plot style; its chain mirrors the linetype chain and ends in a string value.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesPlotStyle {
    
    private PaletteToolDataGeneralPropertiesPlotStyleBasicPropInfo basicPropInfoField;
    
    public PaletteToolDataGeneralPropertiesPlotStyleBasicPropInfo BasicPropInfo {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.basicPropInfoField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.basicPropInfoField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesPlotStyleBasicPropInfo
  /// <summary>
  /// Middle level of the plot style chain; holds only the PropValue child element.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesPlotStyleBasicPropInfo {
    
    private PaletteToolDataGeneralPropertiesPlotStyleBasicPropInfoPropValue propValueField;
    
    public PaletteToolDataGeneralPropertiesPlotStyleBasicPropInfoPropValue PropValue {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.propValueField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.propValueField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesPlotStyleBasicPropInfoPropValue
  /// <summary>
  /// Leaf for plot style; its members match the linetype leaf, including the string-typed value.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesPlotStyleBasicPropInfoPropValue {
    
    private string unspecifiedField;
    
    private int valueTypeField;
    
    private string valueField;
    
    [System.Xml.Serialization.XmlAttribute]
    public string unspecified {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.unspecifiedField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.unspecifiedField = value;
      }
    }
    
    /// <summary>
    /// Integer attribute: written even when 0, and 0 is what a missing valueType reads back as.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public int valueType {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.valueTypeField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.valueTypeField = value;
      }
    }
    /// <summary>
    /// Kept as text, so any plot style string round-trips unchanged; null omits the attribute.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public string value {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
	      return this.valueField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
       	this.valueField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesLineWeight
  /// <summary>
  /// Wrapper for line weight; its chain ends in an integer value like the linetype scale chain.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesLineWeight {
    
    private PaletteToolDataGeneralPropertiesLineWeightBasicPropInfo basicPropInfoField;
    
    public PaletteToolDataGeneralPropertiesLineWeightBasicPropInfo BasicPropInfo {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.basicPropInfoField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.basicPropInfoField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesLineWeightBasicPropInfo
  /// <summary>
  /// Middle level of the line weight chain; holds only the PropValue child element.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesLineWeightBasicPropInfo {
    
    private PaletteToolDataGeneralPropertiesLineWeightBasicPropInfoPropValue propValueField;
    
    public PaletteToolDataGeneralPropertiesLineWeightBasicPropInfoPropValue PropValue {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.propValueField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.propValueField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesLineWeightBasicPropInfoPropValue
  /// <summary>
  /// Leaf for line weight, with an int value that is always written.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesLineWeightBasicPropInfoPropValue {
    
    private string unspecifiedField;
    
    private int valueTypeField;
    
    private int valueField;
    
    [System.Xml.Serialization.XmlAttribute]
    public string unspecified {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.unspecifiedField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.unspecifiedField = value;
      }
    }
    
    [System.Xml.Serialization.XmlAttribute]
    public int valueType {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.valueTypeField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.valueTypeField = value;
      }
    }
    
    /// <summary>
    /// No range check is applied here: value="-3" reads as -3 and any other int is accepted as
    /// well.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public int value {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.valueField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.valueField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesTransparency
  /// <summary>
  /// Wrapper for transparency; its leaf is the only one in the file whose value can be omitted from
  /// the XML.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesTransparency {
    
    private PaletteToolDataGeneralPropertiesTransparencyBasicPropInfo basicPropInfoField;
    
    public PaletteToolDataGeneralPropertiesTransparencyBasicPropInfo BasicPropInfo {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.basicPropInfoField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.basicPropInfoField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesTransparencyBasicPropInfo
  /// <summary>
  /// Middle level of the transparency chain; holds only the PropValue child element.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesTransparencyBasicPropInfo {
    
    private PaletteToolDataGeneralPropertiesTransparencyBasicPropInfoPropValue propValueField;
    
    public PaletteToolDataGeneralPropertiesTransparencyBasicPropInfoPropValue PropValue {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.propValueField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.propValueField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesTransparencyBasicPropInfoPropValue
  /// <summary>
  /// Leaf for transparency: like the other integer leaves, plus a flag that decides whether value
  /// appears in the XML at all.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesTransparencyBasicPropInfoPropValue {
    
    private string unspecifiedField;
    
    private int valueTypeField;
    
    private int valueField;
    
    /// <summary>
    /// Paired with valueField by XmlSerializer's naming rule of member name plus Specified; it
    /// defaults to false, so a freshly created object writes no value attribute.
    /// </summary>
    private bool valueSpecifiedField;

    [System.Xml.Serialization.XmlAttribute]
    public string unspecified {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.unspecifiedField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.unspecifiedField = value;
      }
    }
    
    [System.Xml.Serialization.XmlAttribute]
    public int valueType {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.valueTypeField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.valueTypeField = value;
      }
    }
    
    /// <summary>
    /// Written only while valueSpecified is true. For example, value=50 with valueSpecified false
    /// writes no value attribute, and reading that XML back yields value 0 with valueSpecified
    /// false.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public int value {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.valueField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.valueField = value;
      }
    }
    
    /// <summary>
    /// XmlIgnore keeps the flag itself out of the XML, while XmlSerializer still uses it as the
    /// switch for value: on read it becomes true when the value attribute is present, and on write
    /// code must set it to true, because assigning value does not change it.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool valueSpecified {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.valueSpecifiedField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.valueSpecifiedField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesTextstyle
  /// <summary>
  /// Wrapper for text style and the only wrapper in the file with two child elements, BasicPropInfo
  /// and CreateInfo.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesTextstyle {
    
    private PaletteToolDataGeneralPropertiesTextstyleBasicPropInfo basicPropInfoField;
    
    /// <summary>
    /// Independent of basicPropInfoField; either one can be null while the other is set, depending
    /// on which elements the input had.
    /// </summary>
    private PaletteToolDataGeneralPropertiesTextstyleCreateInfo createInfoField;
    
    public PaletteToolDataGeneralPropertiesTextstyleBasicPropInfo BasicPropInfo {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.basicPropInfoField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.basicPropInfoField = value;
      }
    }
    
    /// <summary>
    /// Written as child element CreateInfo beside BasicPropInfo; a null value omits the element,
    /// and a missing element reads back as null.
    /// </summary>
    public PaletteToolDataGeneralPropertiesTextstyleCreateInfo CreateInfo {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.createInfoField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.createInfoField = value;
      }
    }
  }
  #endregion
  
  #region Class: PaletteToolDataGeneralPropertiesTextstyleBasicPropInfo
  /// <summary>
  /// Middle level of the text style chain; holds only the PropValue child element.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [Serializable()]
  public class PaletteToolDataGeneralPropertiesTextstyleBasicPropInfo {
    
    private PaletteToolDataGeneralPropertiesTextstyleBasicPropInfoPropValue propValueField;
    
    /// <summary>
    /// Written as child element PropValue; it is null when the input had no such element inside
    /// BasicPropInfo.
    /// </summary>
    public PaletteToolDataGeneralPropertiesTextstyleBasicPropInfoPropValue PropValue {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        return this.propValueField;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        this.propValueField = value;
      }
    }
  }
  #endregion
}
