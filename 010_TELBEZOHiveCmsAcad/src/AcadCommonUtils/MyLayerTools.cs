using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.SharedProps.Acad;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Acap = Autodesk.AutoCAD.ApplicationServices.Application;
using Acad = Autodesk.AutoCAD;
using aRx = Autodesk.AutoCAD.Runtime;
using AcGe = Autodesk.AutoCAD.Geometry;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;
using AcGs = Autodesk.AutoCAD.DatabaseServices;
using AcDb = Autodesk.AutoCAD.DatabaseServices;

namespace TELBEZO.Hive.Cms.Acad.AcadCommonUtils
{
    /// <summary>
    /// Layer-related helpers for the AutoCAD database.
    /// </summary>
    public class MyLayerTools : IMyLayerTools
    {
        /// <summary>
        /// Boolean check if a provided layer name exists in the current AutoCAD database
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="db"></param>
        /// <param name="layerName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasLayer(Transaction tr, Database db, string layerName)
        {
            bool Output = false;

            // Opening the layer table only for read is enough for Has; this method never changes
            // the table.
            LayerTable acLyrTbl = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
            // LayerTable.Has compares names without regard to case, so "WALLS" and "walls" give
            // the same answer.
            Output = acLyrTbl.Has(layerName);

            return Output;
        }

        /// <summary>
        /// Returns the Current Layer that is open in the AutoCAD Database
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LayerTableRecord GetCurrentLayer(Transaction tr, Database db)
        {
            LayerTableRecord Output;
            {
                // The current layer record comes back open for write, so the caller's transaction
                // can change its properties directly.
                LayerTableRecord acLyrTblRec = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForWrite);
                Output = acLyrTblRec;
            }
            return Output;
        }
                  
        /// <summary>
        /// Add a layer to the Acad database if it does not currently exist
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="layerName"></param>
        /// <param name="color"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddLayerIfMissing(Transaction tr, string layerName, Color color)
        {
            bool Output = false;

            // Get the current document and database
            Document acDoc = Acap.DocumentManager.MdiActiveDocument;
            // The database is always that of the active document, not one passed in, so the
            // transaction must belong to that document.
            Database acCurDb = acDoc.Database;

            // The document lock is needed because this writes to the active document's database;
            // any commit must happen inside the lock or the lock must still cover the transaction.
            using (acDoc.LockDocument())
            {
                // Open the Block table record Model space for write
                BlockTable acBlkTbl;
                acBlkTbl = tr.GetObject(acCurDb.BlockTableId,
                    OpenMode.ForRead) as BlockTable;

                BlockTableRecord acBlkTblRec;
                acBlkTblRec = tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                    OpenMode.ForWrite) as BlockTableRecord;

                // Open the Layer table for write
                LayerTable acLyrTbl;
                acLyrTbl = tr.GetObject(acCurDb.LayerTableId,
                    OpenMode.ForWrite) as LayerTable;

                // An existing layer is left untouched, even if its colour differs from the one
                // given.
                if (acLyrTbl.Has(layerName) == false)
                {
                    using (LayerTableRecord acLyrTblRec = new LayerTableRecord())
                    {
                        // Assign the layer the given color and a name
                        acLyrTblRec.Name = layerName;
                        acLyrTblRec.Color = color;

                        // Append the new layer to the Layer table and the transaction
                        acLyrTbl.Add(acLyrTblRec);
                        // The new record must be added to the layer table before it is registered
                        // with the transaction; reversing the two steps fails because the object
                        // has no owner yet.
                        tr.AddNewlyCreatedDBObject(acLyrTblRec, true);
                    }
                }

                // True is returned whether the layer was created or already existed; only an
                // exception stops it.
                Output = true;
            }

            return Output;
        }

        /// <summary>
        /// Returns the properties of every layer in the database
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="db"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CmsAcadLayerProps> GetLayerProps(Transaction tr, Database db, string filename)
        {
            List<CmsAcadLayerProps> ret = new List<CmsAcadLayerProps>();

            LayerTable acLyrTbl = tr.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;

            foreach (ObjectId acObjId in acLyrTbl)
            {
                var layerOut = new CmsAcadLayerProps();

                layerOut.SourceFile = filename;

                LayerTableRecord acLyrTblRec = tr.GetObject(acObjId, OpenMode.ForRead) as LayerTableRecord;
                layerOut.Name = acLyrTblRec.Name;

                ObjectId lineTyId = acLyrTblRec.LinetypeObjectId;
                LinetypeTableRecord lineTyRec = tr.GetObject(lineTyId, OpenMode.ForRead) as LinetypeTableRecord;
                layerOut.LinetypeName = lineTyRec.Name;

                // Line weight values without a named enum member print as text containing
                // "Unrecognized", so they are all reported under that single name.
                if(acLyrTblRec.LineWeight.ToString().Contains("Unrecognized"))
                {
                    layerOut.LineWeightName = "Unrecognized";
                }
                else
                {
                    layerOut.LineWeightName = acLyrTblRec.LineWeight.ToString();
                }


                var color1 = acLyrTblRec.Color;
                // Colour index 256 means the colour follows the layer (ByLayer); any other index
                // is reported as its number, so true-colour layers show their nearest index.
                if(color1.ColorIndex ==256)
                {
                    layerOut.ColorName = InsertColorEnum.ByLayer.ToString();
                }
                else
                {
                    layerOut.ColorName = color1.ColorIndex.ToString();
                }

                ret.Add(layerOut);
            }
          

            return ret;
        }

        /// <summary>
        /// Returns the Color Index Name value for a specified Layer Name
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="db"></param>
        /// <param name="layerName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetLayerColorName(Transaction tr, Database db, string layerName)
        {
            // Returned unchanged when no layer matches, so a missing layer reads as index 256.
            string Output = "256";

            // Open the Block table record Model space for write
            BlockTable acBlkTbl;
            acBlkTbl = tr.GetObject(db.BlockTableId,
                OpenMode.ForRead) as BlockTable;

            BlockTableRecord acBlkTblRec;
            acBlkTblRec = tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                OpenMode.ForWrite) as BlockTableRecord;

            LayerTable acLyrTbl;
            acLyrTbl = tr.GetObject(db.LayerTableId,
                OpenMode.ForWrite) as LayerTable;

            foreach (ObjectId acObjId in acLyrTbl)
            {
                LayerTableRecord acLyrTblRec;
                acLyrTblRec = tr.GetObject(acObjId,
                    OpenMode.ForRead) as LayerTableRecord;

                // Names are matched ignoring case, and the first match wins because of the break.
                if (acLyrTblRec.Name.Equals(layerName, StringComparison.InvariantCultureIgnoreCase))
                {
                    var color1 = acLyrTblRec.Color;
                    if(color1.ColorIndex ==256)
                    {
                        Output = InsertColorEnum.ByLayer.ToString();
                    }
                    else
                    {
                        Output = color1.ColorIndex.ToString();
                    }
                    
                    break;
                }
            }
            return Output;
        }

        /// <summary>
        /// Returns the Linetype for a specified Layer Name
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="db"></param>
        /// <param name="layerName"></param>
        /// <returns></returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetLayerLinetype(Transaction tr, Database db, string layerName)
        {
            // An empty string is returned when no layer has the given name.
            string Output = string.Empty;

            // Get the current document
            Document acDoc = Acap.DocumentManager.MdiActiveDocument;

            // Open the Block table record Model space for write
            BlockTable acBlkTbl;
            acBlkTbl = tr.GetObject(db.BlockTableId,
                OpenMode.ForRead) as BlockTable;

            BlockTableRecord acBlkTblRec;
            acBlkTblRec = tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                OpenMode.ForWrite) as BlockTableRecord;

            LayerTable acLyrTbl;
            acLyrTbl = tr.GetObject(db.LayerTableId,
                OpenMode.ForWrite) as LayerTable;

            foreach (ObjectId acObjId in acLyrTbl)
            {
                LayerTableRecord acLyrTblRec;
                acLyrTblRec = tr.GetObject(acObjId,
                    OpenMode.ForRead) as LayerTableRecord;

                if (acLyrTblRec.Name.Equals(layerName, StringComparison.InvariantCultureIgnoreCase))
                {
                    ObjectId lineTyId = acLyrTblRec.LinetypeObjectId;
                    LinetypeTableRecord lineTyRec = tr.GetObject(lineTyId, OpenMode.ForRead) as LinetypeTableRecord;
                    Output = lineTyRec.Name;
                    break;
                }
            }

            return Output;
        }

        /// <summary>
        /// Returns the LineWeight for a specified Layer Name
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="db"></param>
        /// <param name="layerName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetLayerLineWeight(Transaction tr, Database db, string layerName)
        {
            // An empty string is returned when no layer has the given name.
            string Output = string.Empty;

            // Get the current document
            Document acDoc = Acap.DocumentManager.MdiActiveDocument;

            // Open the Block table record Model space for write
            BlockTable acBlkTbl;
            acBlkTbl = tr.GetObject(db.BlockTableId,
                OpenMode.ForRead) as BlockTable;

            BlockTableRecord acBlkTblRec;
            acBlkTblRec = tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                OpenMode.ForWrite) as BlockTableRecord;

            LayerTable acLyrTbl;
            acLyrTbl = tr.GetObject(db.LayerTableId,
                OpenMode.ForWrite) as LayerTable;

            foreach (ObjectId acObjId in acLyrTbl)
            {
                LayerTableRecord acLyrTblRec;
                acLyrTblRec = tr.GetObject(acObjId,
                    OpenMode.ForRead) as LayerTableRecord;

                if (acLyrTblRec.Name.Equals(layerName, StringComparison.InvariantCultureIgnoreCase))
                {
                    Output = acLyrTblRec.LineWeight.ToString();
                    // Collapses any unnamed line weight value to the single word "Unrecognized",
                    // as GetLayerProps does.
                    if (Output.Contains("Unrecognized"))
                    {
                        Output = "Unrecognized";
                    }
                    break;
                }
            }
            return Output;
        }

        /// <summary>
        /// Add a layer to the Acad database if it does not currently exist
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="layerName"></param>
        /// <param name="color"></param>
        /// <param name="linetypeId"></param>
        /// <param name="lweight"></param>
        /// <param name="plotStyleId"></param>
        /// <param name="transparency"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddLayerIfMissing(Transaction tr, string layerName, Color color, ObjectId? linetypeId, LineWeight? lweight, ObjectId? plotStyleId, string transparency)
        {
            bool Output = false;

            // Get the current document and database
            Document acDoc = Acap.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;

            using (acDoc.LockDocument())
            {
                // Open the Block table record Model space for write
                BlockTable acBlkTbl;
                acBlkTbl = tr.GetObject(acCurDb.BlockTableId,
                    OpenMode.ForRead) as BlockTable;

                BlockTableRecord acBlkTblRec;
                acBlkTblRec = tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                    OpenMode.ForWrite) as BlockTableRecord;

                // Open the Layer table for write
                LayerTable acLyrTbl;
                acLyrTbl = tr.GetObject(acCurDb.LayerTableId,
                    OpenMode.ForWrite) as LayerTable;

                // Only a missing layer is created; the linetype, line weight, plot style and
                // transparency of an existing layer are not updated.
                if (acLyrTbl.Has(layerName) == false)
                {
                    using (LayerTableRecord acLyrTblRec = new LayerTableRecord())
                    {
                        // Assign the layer the given color and a name
                        acLyrTblRec.Name = layerName;
                        acLyrTblRec.Color = color;

                        // Each optional property is applied only when a value is supplied;
                        // otherwise the new record keeps its default.
                        if (linetypeId.HasValue) { acLyrTblRec.LinetypeObjectId = linetypeId.Value; }
                        if (lweight.HasValue) { acLyrTblRec.LineWeight = lweight.Value; }
                        if(plotStyleId.HasValue) { acLyrTblRec.PlotStyleNameId = plotStyleId.Value; }


                        // Append the new layer to the Layer table and the transaction
                        acLyrTbl.Add(acLyrTblRec);
                        tr.AddNewlyCreatedDBObject(acLyrTblRec, true);

                        // Transparency is set after the record joins the database, while it is
                        // still open inside the using block.
                        int transInput;
                        if(int.TryParse(transparency, out transInput))
                        {
                            // Only whole percentages from 1 to 90 are applied; zero, out-of-range
                            // or non-numeric text leaves the layer opaque by default.
                            if(transInput >0 && transInput <= 90)
                            {
                                acLyrTblRec.Transparency = new Transparency(ConvertInsertTransparency(transInput));
                            }
                        }
                    }
                }

                Output = true;
            }

            return Output;
        }

        /// <summary>
        /// Turns a transparency percentage into an alpha byte with 255 as opaque. Integer
        /// arithmetic runs before the cast, so 30 gives 255*70/100 = 178 (178.5 truncated) and 90
        /// gives 25.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte ConvertInsertTransparency(int b) => Convert.ToByte(Math.Floor((decimal)(255 * (100 - b) / 100)));
    }
}
