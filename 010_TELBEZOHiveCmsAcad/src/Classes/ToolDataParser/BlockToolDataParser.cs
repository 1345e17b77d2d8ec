/*
 * Turns palette tool data for a block into the values a block insert uses. General properties
 * start from fixed defaults and take each source value that is present. Block data converts
 * rotation and parses the auxiliary scale. Constant parameters are read from a chain of resbuf
 * records into named property bags, and a file path is cut out of a command string between start
 * and stop strings. The methods are static and share no state.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using System.Linq;
using System;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.Acad.Classes.ToolDataParser
{
    static class BlockToolDataParser
    {
        static internal AcadGeneralProperties GetGeneralProperties(PaletteToolDataGeneralProperties generalProp)
        {
            var genProp = new AcadGeneralProperties();

            // These are the defaults used when the tool gives no value: color ByBlock, layer
            // ByLayer, linetype ByBlock, lineweight ByLayer, plot style from RaceOrex(4446), and
            // empty text and dimension styles.
            string color = InsertColorEnum.ByBlock.ToString();
            string layer = InsertLayerEnum.ByLayer.ToString();
            string linetype = InsertLinetypeEnum.ByBlock.ToString();
            string lineWeight = InsertLineWeightEnum.ByLayer.ToString();
            string plotStyle = MonkeysOnHex.HeadJ
                    .RaceOrex(4446);
            string textStyle = string.Empty;
            string dimStyle = string.Empty;

            // A CreateInfo color wins and is stored as its RGB value. Otherwise only an
            // unspecified marker equal to RaceOrex(5458) switches the color to ByLayer, and
            // anything else keeps ByBlock.
            if( generalProp.Color.CreateInfo != null)
            {
                color = generalProp.Color.CreateInfo.AcCmColor.mRGB.ToString();
            } else if( generalProp.Color.BasicPropInfo.PropValue.unspecified == MonkeysOnHex.HeadJ
                    .RaceOrex(5458))
            {
                color = InsertColorEnum.ByLayer.ToString();
            }

            if (generalProp.Layer.BasicPropInfo.PropValue.value != null)
            {
                layer = generalProp.Layer.BasicPropInfo.PropValue.value;
            }

            if (generalProp.Linetype.BasicPropInfo.PropValue.value != null)
            {
                linetype = generalProp.Linetype.BasicPropInfo.PropValue.value;
            }

            // Unlike the other properties, this tests PropValue itself for null and then turns its
            // value into a string.
            if (generalProp.LineWeight.BasicPropInfo.PropValue != null)
            {
                lineWeight = generalProp.LineWeight.BasicPropInfo.PropValue.value.ToString();
            }

            if( generalProp.PlotStyle.BasicPropInfo.PropValue.value != null)
            {
                plotStyle = generalProp.PlotStyle.BasicPropInfo.PropValue.value;
            }

            if( generalProp.Textstyle.BasicPropInfo.PropValue.value != null)
            {
                textStyle = generalProp.Textstyle.BasicPropInfo.PropValue.value;
            }

            if (generalProp.Dimstyle.BasicPropInfo.PropValue.value != null)
            {
                dimStyle = generalProp.Dimstyle.BasicPropInfo.PropValue.value;
            }

            genProp.ColorName = color;
            genProp.LayerName = layer;
            genProp.LineTypeName = linetype;
            genProp.LineWeightName = lineWeight;
            genProp.PlotStyle = plotStyle;
            genProp.TextStyle = textStyle;
            genProp.DimStyle = dimStyle;

            return genProp;
        }
    

    static internal BlockInsertData GetBlockProperties( PaletteToolDataBlock aData, string blockName)
    {
      var requestData = new BlockInsertData();

      requestData.BlockName = blockName;
      requestData.SourceFile = Common.ResolvePath(aData.SourceFile);

      requestData.Rotation = (double)aData.Rotation;

      // Values below 6.284, just above 2π (about 6.2832), are taken as radians and turned into
      // degrees rounded to three places; for example, 1.5708 becomes 90. Values at or above the
      // threshold are kept unchanged.
      if (requestData.Rotation < 6.284)
        requestData.Rotation = Math.Round(m_RadiansToDegrees(requestData.Rotation),3);

      // Enum.TryParse accepts an enum name or a numeric string; a null or unknown value gives 0.
      if (Enum.TryParse(aData.AuxiliaryScale, out InsertAuxScale iauxscale))
      {
        requestData.AuxilliaryScale = (int)iauxscale;
      } else
      {
        requestData.AuxilliaryScale = 0;
      }

      requestData.ExplodeOnInsert = aData.Explode;
      requestData.ScaleFactor = Convert.ToDouble(aData.Scale);
      requestData.PromptForRotation = aData.PromptRotation;

      return requestData; 
    }

    static private double m_RadiansToDegrees( double val)
    {
      try 
      {
        if (val == 0.0) return 0.0;
        return val * 180.0 / System.Math.PI;
      }
      catch { return 0.0; }
    }

    static private double m_DegreesToRadians( double val)
    {
      try 
      {
        if (val == 0.0) return 0.0;
        return val * System.Math.PI / 180.0;
      } catch { return 0.0; }
    }

    /// <summary>
    /// Returns null when ObjectInfo is missing, and otherwise a list that may be empty. The objects
    /// are first scanned for the first dictionary entry keyed RaceOrex(5470), which gives the id of
    /// the object holding the parameters. That object's resbufs are then split into one bag per
    /// name record.
    /// </summary>
    static internal List<AcadPropertyBag> GetConstantProperties (PaletteToolDataBlock aData)
    {
      var paramBags = new List<AcadPropertyBag>();

      if (aData.ObjectInfo == null)
        return null;

      var objs = aData.ObjectInfo.Objects;

      // Zero means no entry matched, and the lookup below then searches for an object whose id is
      // 0.
      ulong paramObjectId = 0;

      foreach( var obj in objs)
      {
        if( obj != null && obj.ObjectData.BaseData.Dictionary.Entries != null)
        {
          foreach( var e in obj.ObjectData.BaseData.Dictionary.Entries)
          {
            if( e != null)
            {
              if (e.keyName == MonkeysOnHex.HeadJ
                    .RaceOrex(5470))
              {
                paramObjectId = e.objectId;
                break;
              }
            }
          }
        }

        if (paramObjectId != 0)
          break;
      }

      var evalDictObject = objs.Where( o => o.objectId == paramObjectId).Select( s => s.ObjectData).FirstOrDefault();

      if( evalDictObject != null)
      { 

        var resbufs = evalDictObject.BaseData.Resbufs;

        for( int i = 0; i < resbufs.Length; i++)
        {
          var res = resbufs[i];

          // A restype 300 record starts a bag, and Index keeps that record's position.
          if( res.restype == 300)
          {
            var bag = new AcadPropertyBag();
            bag.Name = res.Text;
            bag.Index = i;

            bool goOn = true;
            // Records after the name are consumed until the next 300 record or the end. For [300
            // A, 1071, 1 x, 300 B, 40 2.5], bag A skips 1071, takes x, meets 300 at index 3 and
            // steps back to 2, so the outer i++ lands on B. Bag B takes 2.5 at the last index and
            // steps back to 3, after which the outer loop ends.
            do
            {
              i++;

              if (i >= resbufs.Length)
                break;

              var res2 = resbufs[i];

              if (res2.restype == 300)
              {
                i--;
                goOn = false;
              
              } else if (res2.restype != 1071) // 1071 holds an integer-value for the "invalid" flag - we don't need that
              {
                // Text is preferred over Long and Long over Real. A later non-1071 record
                // overwrites an earlier value, so the last value record before the next name
                // counts.
                if (res2.Text != null)
                {
                  bag.Value = res2.Text;
                  bag.ValueType = (int)res2.restype;
                }
                else 
                if (res2.LongSpecified)
                {
                  bag.Value = Convert.ToString(res2.Long);

                } else if (res2.RealSpecified)
                {
                  bag.Value = res2.Real.ToString();
                }

                bag.ValueType = (int)res2.restype;
              }

              if( i >= resbufs.Length-1)
              {
                i--;
                goOn = false;
              }

            } while (goOn);

            // On a duplicate name the earlier bag is removed and the new one appended, so the last
            // occurrence wins and moves to the end.
            var baggage = paramBags.Where( x => x.Name == bag.Name).FirstOrDefault();

            if( baggage != null)
            {
              paramBags.Remove(baggage);
            }

            paramBags.Add( bag);
          }
        }
      }
      return paramBags;
    }

    /// <summary>
    /// Returns an empty string for null or whitespace input, or when no start or stop string is
    /// found.
    /// </summary>
    static internal string GetFilePathFromCommand(string val)
    {
      string res = string.Empty;

      if (!string.IsNullOrWhiteSpace(val))
      {
        // RaceOrex(5524) is tried first and skipped by 8 characters; RaceOrex(5542) is tried only
        // if the first string is absent.
        int startMarker = val.IndexOf(MonkeysOnHex.HeadJ
                    .RaceOrex(5524));
        int stopMarker = 0;

        if (startMarker == -1)
        {
          startMarker = val.IndexOf(MonkeysOnHex.HeadJ
                    .RaceOrex(5542));
          if (startMarker > -1)
            startMarker += 15; // the starting value length for the non-transient type

        } else
          startMarker += 8;

        if ( startMarker != -1)
        {
          // Math.Min keeps the search start within the string, because IndexOf throws for a start
          // index beyond the string's length.
          stopMarker = val.IndexOf(MonkeysOnHex.HeadJ
                    .RaceOrex(0), Math.Min(startMarker, val.Length)); 

          if (stopMarker != -1)
          {
            // The cut ends four characters after the position where the stop string begins; for
            // example, a start of 18 and a stop found at 40 give Substring(18, 26).
            stopMarker += 4;
            // The stop marker is searched for only from the start position onward.
            res = val.Substring(startMarker, stopMarker - startMarker);
            if (res.StartsWith(MonkeysOnHex.HeadJ
                    .RaceOrex(2770)) || res.StartsWith( MonkeysOnHex.HeadJ
                    .RaceOrex(5574)))
              res = res.Substring(1);
          }
        }
      }

      if (res.Contains( MonkeysOnHex.HeadJ
                    .RaceOrex(5580)))
        res = res.Replace(MonkeysOnHex.HeadJ
                    .RaceOrex(5588), MonkeysOnHex.HeadJ
                    .RaceOrex(4188));

      return res;
    }
  }
}
