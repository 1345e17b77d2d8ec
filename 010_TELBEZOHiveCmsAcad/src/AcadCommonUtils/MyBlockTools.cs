/*
 * Reads block references from the active drawing's model space and applies insert settings from a
 * BlockInsertData to a BlockReference: colour, layer, plot style, lineweight and rotation.
 * SetColor and GetColor resolve colour text by the same rules: the Cur, ByBlock and ByLayer
 * keywords, ACI numbers, RGB values, NAME$BOOK pairs and named colours. When SetLayer finds the
 * target layer missing, it creates it from the colour, linetype, lineweight and plot style
 * resolved from the same data, then assigns it. Many of the setters and getters catch exceptions
 * and either skip the change or return a fallback value.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using ED = Autodesk.AutoCAD.EditorInput;
using AC = Autodesk.AutoCAD.Colors;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using MD = TELBEZO.Hive.Cms.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.Acad.AcadCommonUtils
{
    public partial class MyBlockTools : IMyBlockTools
    {
        // LayerTools import
        private IMyLayerTools _layerTools = null;
        private ICommonUtils _commonUtils = null;

        /// <summary>
        /// Both helpers are built here as concrete instances; every method below that resolves
        /// colours, layers or lineweights goes through them.
        /// </summary>
        public MyBlockTools()
        {
            _layerTools = new MyLayerTools();
            _commonUtils = new CommonUtils();

        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public List<string> GetBlockNames()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            List<string> names = new List<string>();

            // GetBlockRefs starts its own transaction on the same database, so the one opened here
            // encloses it as an outer transaction.
            using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
            {
                List<BlockReference> blockRefs = GetBlockRefs();

                // One name per reference, so a block inserted three times yields its name three
                // times, in model-space iteration order.
                foreach (BlockReference br in blockRefs)
                {
                    names.Add(br.Name);

                }

                transaction.Commit();
            }


            return names;

        }


        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public List<BlockReference> GetBlockRefs()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            List<BlockReference> blockrefs = new List<BlockReference>();

            using (Transaction transaction = db.TransactionManager.StartTransaction())
            {
                // Open the Block table that records are stored in for read.
                BlockTable blockTable = transaction.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;


                // Only model space is scanned, so references inside paper-space layouts or nested
                // inside other block definitions are not returned.
                BlockTableRecord block = transaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                foreach (ObjectId objId in block)
                {
                    DBObject obj = transaction.GetObject(objId, OpenMode.ForRead);
                    // The type test skips every other entity in model space, such as lines and
                    // text; attribute references are not model-space entries and are not seen
                    // here.
                    if (obj is BlockReference)
                    {
                        blockrefs.Add((BlockReference)obj);
                    }


                }


                transaction.Commit();
            }

            return blockrefs;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public void SetColor(Database db, Autodesk.AutoCAD.DatabaseServices.BlockReference br, MD.BlockInsertData data)
        {
            try
            {

                // The input is lowercased before matching, so "BYLAYER", "ByLayer" and "bylayer"
                // all select the same branch.
                string colorString = data.ColorName.ToLower();

                string NewColor = String.Empty;
                short colorIndex = -1;




                // For Cur, the colour text comes from the database's current colour setting and
                // then goes through the same number, RGB and name checks as user text.
                if (colorString == InsertColorEnum.Cur.ToString().ToLower())
                {
                    // Get Current Color Info and return in Model format

                    NewColor = _commonUtils.CurrentColor(db);

                }
                else if (colorString == InsertColorEnum.ByBlock.ToString().ToLower())
                {
                    // ACI 0 is the ByBlock colour and ACI 256 is ByLayer, so both keywords become
                    // plain colour indices.
                    colorIndex = 0;
                }
                else if (colorString == InsertColorEnum.ByLayer.ToString().ToLower())
                {
                    colorIndex = 256;
                }
                else
                {
                    NewColor = colorString;
                }

                short colorByte;
                // For ByBlock and ByLayer, NewColor is still empty, so the parse fails and the
                // index set above is kept. "7" parses to 7 and becomes ACI 7. "70000" does not fit
                // a short, and "-5" parses to a negative value; both fall through to the RGB and
                // name checks.
                if (short.TryParse(NewColor, out colorByte))
                {
                    colorIndex = colorByte;
                }


                // Any index of 0 or more is passed straight to FromColorIndex; values above 256
                // are not filtered here.
                if (colorIndex >= 0)
                {
                    br.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, colorIndex);
                }
                else
                {

                    if (_commonUtils.IsRgb(NewColor))
                    {

                        List<byte> rgbValue = _commonUtils.ToRgbList(NewColor);
                        
                        br.Color = Autodesk.AutoCAD.Colors.Color.FromRgb(rgbValue[0], rgbValue[1], rgbValue[2]);

                    }
                    else
                    {

                        // A single '$' separates a colour name from its colour book. "abc$xyz"
                        // splits into two parts and becomes name "ABC" in book "XYZ". Text with no
                        // '$' or with more than one goes to the named-colour lookup instead.
                        int colorNameLength = NewColor.ToUpper().Split('$').Length;
                        if (colorNameLength == 2)
                        {
                            string name = NewColor.ToUpper().Split('$')[0];
                            string book = NewColor.ToUpper().Split('$')[1];
                            br.Color = Autodesk.AutoCAD.Colors.Color.FromNames(name, book);
                        }
                        else
                        {

                            br.Color = _commonUtils.GetNamedColor(NewColor);

                        }
                    }



                }




            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // Only AutoCAD runtime exceptions are caught, and the block keeps its previous
                // colour; other exception types still propagate.
                string message = ex.Message;
            }

        }

        /// <summary>
        /// This follows the same rules as SetColor but returns the colour instead of setting it.
        /// A digit string such as "3" becomes ACI 3 here as well.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public Autodesk.AutoCAD.Colors.Color GetColor(Database db, MD.BlockInsertData data)
        {


            try
            {

                string colorString = data.ColorName.ToLower();

                string NewColor = String.Empty;
                short colorIndex = -1;




                if (colorString == InsertColorEnum.Cur.ToString().ToLower())
                {
                    // Get Current Color Info and return in Model format

                    NewColor = _commonUtils.CurrentColor(db);

                }
                else if (colorString == InsertColorEnum.ByBlock.ToString().ToLower())
                {
                    colorIndex = 0;
                }
                else if (colorString == InsertColorEnum.ByLayer.ToString().ToLower())
                {
                    colorIndex = 256;
                }
                else
                {
                    NewColor = colorString;
                }

                short colorByte;
                if (short.TryParse(NewColor, out colorByte))
                {
                    colorIndex = colorByte;
                }

                if (colorIndex >= 0)
                {
                    // Same ACI rule as SetColor: 0 and 256 come from the ByBlock and ByLayer
                    // keywords, and other non-negative numbers come from the parsed text.
                    return Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, colorIndex);

                }
                else
                {

                    if (_commonUtils.IsRgb(NewColor))
                    {

                        List<byte> rgbValue = _commonUtils.ToRgbList(NewColor);

                        return Autodesk.AutoCAD.Colors.Color.FromRgb(rgbValue[0], rgbValue[1], rgbValue[2]);

                    }
                    else
                    {

                        // The split is done once and reused, unlike in SetColor, but the result is
                        // the same: exactly two parts means name and book.
                        string[] nameBook = NewColor.ToUpper().Split('$');
                        int colorNameLength = nameBook.Length;
                        if (colorNameLength == 2)
                        {
                            string name = nameBook[0];
                            string book = nameBook[1];
                            return Autodesk.AutoCAD.Colors.Color.FromNames(name, book);
                        }
                        else
                        {

                            return _commonUtils.GetNamedColor(NewColor);

                        }
                    }



                }



            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // On an AutoCAD runtime error during resolution, the caller still receives a
                // usable colour, fixed at ACI index 1.
                return Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, (short)1);

            }
        }


        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public bool SetLayer(Autodesk.AutoCAD.DatabaseServices.Transaction tr, Database db, BlockReference br, MD.BlockInsertData data)
        {
            // Returns true when the layer already existed and false when it had to be created, so
            // callers can tell whether a new layer was added.
            bool ToReturn = true;
            string layerName = String.Empty;

            try
            {




                //Make the default "Cur" match AutoCAD
                if (!String.Equals(data.LayerName, InsertLayerEnum.Cur.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    // The comparison ignores case, so any spelling of "cur" uses the drawing's
                    // current layer, and every other value is taken as a literal layer name.
                    layerName = data.LayerName;
                }
                else
                {
                    // Lets get the existing layer
                    layerName = _commonUtils.CurrentLayerName(tr, db);

                }

                // The layer must exist before it is assigned to the block, so it is created first
                // when missing.
                if (!_layerTools.HasLayer(tr, db, layerName))
                {
                    // Create the layer for block
                    AC.Color color = GetColor(db, data);

                    // The linetype, lineweight and plot style for the new layer come from the same
                    // insert data as the block, so the new layer matches the block's settings.
                    ObjectId? lineType = GetLineType(tr, db, br, data);

                    LineWeight? lineWeight = GetLineWeight(db, br, data);

                    ObjectId? plotStyle = GetPlotStyle(tr, db, data);


                    // AddLayerIfMissing receives the caller's transaction, so the new layer
                    // commits or rolls back with the caller's work.
                    _layerTools.AddLayerIfMissing(tr, layerName, color, lineType, lineWeight, plotStyle, data.Transparency);
                    ToReturn = false;
                }

                // The layer is assigned by name whether it was found or just created.
                br.Layer = layerName;

            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
            }

            // If an AutoCAD exception is thrown before creation, the method still returns true and
            // leaves the block's layer unchanged.
            return ToReturn;

        }



        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public void SetPlotStyle(Transaction tr, Database db, Autodesk.AutoCAD.DatabaseServices.BlockReference br, MD.BlockInsertData data)
        {
            string plotStyleName = String.Empty;

            try
            {
                // The name is handed to AutoCAD as is; an unknown name or a drawing that rejects
                // named plot styles ends in the catch, and the block keeps its current plot style.
                br.PlotStyleName = data.PlotStyle;



            }
            catch
            {
                // Do Nothing, it will just be skipped

            }

        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public ObjectId? GetPlotStyle(Transaction tr, Database db, MD.BlockInsertData data)
        {
            try
            {
                // Keys are matched case-insensitively by lowercasing both sides, and the first
                // matching dictionary entry wins.
                string plotStyleName = data.PlotStyle.ToLower();

                ObjectId plotStyleID = db.PlotStyleNameDictionaryId;

                DBDictionary psDict = tr.GetObject(plotStyleID, OpenMode.ForRead) as DBDictionary;

                foreach (DBDictionaryEntry entry in psDict)
                {
                    if (entry.Key.ToLower() == plotStyleName)
                    {
                        return entry.Value;
                    }
                }


                // A null return means the plot style was not found. Any exception, such as a null
                // PlotStyle or a missing dictionary, also gives null, so layer creation can go
                // ahead without a plot style.
                return null;


            }
            catch
            {
                return null;
            }



        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public void SetLineWeight(Database db, Autodesk.AutoCAD.DatabaseServices.BlockReference br, MD.BlockInsertData data)
        {

            try
            {

                // A null LineTypeName throws here, so the lineweight is then skipped even when
                // LineWeightName is valid.
                string lineTypeName = data.LineTypeName.ToLowerInvariant();



                // The lineweight name is turned into a LineWeight value by the shared helper; any
                // exception it throws leaves the block's lineweight as it was.
                LineWeight lineWeight = _commonUtils.GetLineWeightByName(data.LineWeightName);
                br.LineWeight = lineWeight;





            }
            catch
            {
                // Do Nothing, it will just be skipped

            }

        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public LineWeight GetLineWeight(Database db, Autodesk.AutoCAD.DatabaseServices.BlockReference br, MD.BlockInsertData data)
        {

            try
            {

                // As in SetLineWeight, a null LineTypeName throws here and sends control to the
                // ByLayer fallback.
                string lineTypeName = data.LineTypeName.ToLowerInvariant();


                LineWeight lineWeight = _commonUtils.GetLineWeightByName(data.LineWeightName);

                return lineWeight;


            }
            catch
            {
                // ByLayer is the fallback, so a layer created from this value inherits its
                // lineweight in the usual ByLayer way.
                return LineWeight.ByLayer;

            }

        }




        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public void RotateBlock(Database db, Autodesk.AutoCAD.DatabaseServices.BlockReference br, MD.BlockInsertData data)
        {
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // Only the value 1 turns on interactive rotation; any other value applies the
                // fixed Rotation from the data, which is given in degrees.
                if (data.PromptForRotation == 1)
                {
                    // Prompt for insertion rotation?		    


                    using (var tr2 = db.TransactionManager.StartTransaction())
                    {
                        // The highlight is applied in a short inner transaction, so the block is
                        // visibly selected while the jig runs.
                        br.Highlight();

                        tr2.Commit();
                    }

                    using (var bRotate = new MyBlockRotateJig(br))
                    {
                        // If the user completes the jig, the outer transaction is committed and
                        // the rotation is kept. If the user cancels, the outer transaction is
                        // aborted, which rolls back changes made within it.
                        if (bRotate.Rotate())
                        {
                            tr.Commit();
                        }
                        else
                        {
                            tr.Abort();

                        }
                    }

                }
                else
                {
                    // The stored value is in degrees and is converted, so 90 becomes about 1.5708
                    // radians.
                    br.Rotation = _commonUtils.DegreesToRadians(data.Rotation);
                    tr.Commit();
                }

            }


        }



        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public void RotateAttributes(Database db, Autodesk.AutoCAD.DatabaseServices.BlockReference br)
        {
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // The block's rotation is read once and copied to each attribute, so the attribute
                // text lines up with the block's angle.
                double origRotation = br.Rotation;

                // Rotation the Attributes back with a transform

                foreach (ObjectId attId in
                    br.AttributeCollection)
                {
                    // Each attribute is opened for write inside this transaction; the changes are
                    // kept only when it commits below.
                    AttributeReference attRef =
                        (AttributeReference)tr.GetObject(attId, OpenMode.ForWrite);
                    attRef.Rotation = origRotation;
                    attRef.Position.TransformBy(br.BlockTransform);

                }
                tr.Commit();

            }



        }




        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        private void ExplodeRecursively(Transaction tr, Autodesk.AutoCAD.DatabaseServices.BlockReference br, Database db, bool eraseAfter = false, bool addShowHistoryCommand = false)
        {


            // A "queue" of Block References to explode
            ObjectIdCollection toExplode = new ObjectIdCollection();

            // An event handler to monitor the database "node"
            // (or at least siginificants events effecting it)
            ObjectEventHandler breh =
              delegate (object s, ObjectEventArgs e) {
                  // Only block references are queued; other entities appended by the explode stay
                  // in the owner space as they are.
                  if (e.DBObject is BlockReference) toExplode.Add(e.DBObject.ObjectId);
              };

            // Hook it up before we explode
            db.ObjectAppended += breh;
            // The handler is attached just for this call, so only the objects this explode appends
            // to the database are queued. Detaching it before the recursion keeps nested explodes
            // from adding to this queue.
            br.ExplodeToOwnerSpace();
            db.ObjectAppended -= breh;

            // Now go through the "queue"...
            foreach (ObjectId subId in toExplode)
            {
                // (The explode handler recursively calls itself here)
                BlockReference subBr = tr.GetObject(subId, OpenMode.ForRead) as BlockReference;
                if (subBr != null)
                {
                    // Each nested reference created by the explode is exploded in turn, down to
                    // entities that are not blocks. eraseAfter is passed down, so nested
                    // references are also erased when requested.
                    ExplodeRecursively(tr, subBr, db, eraseAfter);
                }
            }

            // Done - erase the original BlockReference if requested...
            toExplode.Clear();

            // Without eraseAfter, the original reference stays in the drawing next to the entities
            // its explode produced.
            if (eraseAfter)
            {
                // The reference may be open for read, so it is upgraded for the erase and then
                // downgraded back.
                br.UpgradeOpen();
                br.Erase();
                br.DowngradeOpen();

            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        private string GetColorString(BlockReference br)
        {
            // The RGB channels are read from the block's own Color object, whatever method that
            // colour uses.
            AC.Color curr = br.Color;
            byte r = curr.Red;
            byte g = curr.Green;
            byte b = curr.Blue;


            // The channels are joined with a comma and a space, so red 255, green 128 and blue 0
            // give "255, 128, 0".
            return Convert.ToString(r) + ", " + Convert.ToString(g) + ", " + Convert.ToString(b);
        }




    }




}
