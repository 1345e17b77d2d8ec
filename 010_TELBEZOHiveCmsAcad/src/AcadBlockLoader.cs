/*
 * Inserts a block reference into the active AutoCAD drawing. When the block definition is missing
 * from the block table, it is brought in first, either by inserting a whole DWG file as a block or
 * by cloning one named definition out of an external DWG. LoadBlock(request) sends preview
 * requests to LoadBlockForPreview and all others to the full LoadBlock overload. Inside one
 * transaction, both paths load the definition, create the reference, and apply units, scale,
 * dynamic properties, rotation, layer and attributes. The full path also applies auxiliary
 * scaling, runs an insertion jig, and can explode, erase or refresh dependent definitions, while
 * the preview path zooms to the new reference. Both queue the exit command string on every way
 * out, and return null on failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AcadRuntime = Autodesk.AutoCAD.Runtime;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Acad.AcadCommonUtils;
using TELBEZO.Hive.Cms.Acad.Extensions;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;

namespace TELBEZO.Hive.Cms.Acad
{
    /// <summary>
    /// Loads block definitions and places references in a document. Each public loading method
    /// works on the document it is given or on the active one, and opens its own transaction, so no
    /// drawing objects are held between calls.
    /// </summary>
    public class AcadBlockLoader
    {
        /// <summary>
        /// Supplies the default insertion point, scale building, degree-to-radian conversion and
        /// the model-space-or-viewport check used while building each reference.
        /// </summary>
        ICommonUtils util;
        /// <summary>
        /// Assigns a new reference to the requested layer, called only when the insertion data
        /// carries a non-blank layer name.
        /// </summary>
        IMyBlockTools blockTools;
        IMyLayerTools layerTools;

        /// <summary>
        /// Each loader builds its own helper instances here; the loading methods use them without
        /// further setup.
        /// </summary>
        public AcadBlockLoader()
        {
            util = new CommonUtils();
            layerTools = new MyLayerTools();
            blockTools = new MyBlockTools();
        }

        /// <summary>
        /// Takes the active document from the document manager at call time, so the request applies
        /// to whichever drawing is active when it runs. The copyBlock flag only reaches the full
        /// overload, because LoadBlockForPreview has no copy or reload handling.
        /// </summary>
        public ActiveAcadDocumentData LoadBlock(LoadAcadBlockRequest request, bool copyBlock = false)
        {
            //if we are creating this for copyBlock
            //it is a different request type
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            if (request.CreatingPreview)
            {
                return LoadBlockForPreview(doc, request.BlockInsertInstructions, request.BlockName, request.BlockFilePath);
            } else
            {
                // CreatingPreview is always false on this branch, so the full overload takes its
                // interactive path: auxiliary scaling, jig, explode and dependent-block refresh.
                return LoadBlock(doc, request.BlockInsertInstructions, request.BlockName, request.BlockFilePath, request.CreatingPreview, request.ReloadBlock, copyBlock);
            }
            
        }

        /// <summary>
        /// Full insertion path. Returns null when the definition cannot be loaded, when the jig is
        /// cancelled or when an exception escapes. Otherwise it returns the data from
        /// GetActiveDocumentData with Handle and IsAnnotative set. When copyBlock is set and the
        /// definition already exists, it returns right after the optional dependent-block refresh,
        /// without creating any reference.
        /// </summary>
        public ActiveAcadDocumentData LoadBlock(Autodesk.AutoCAD.ApplicationServices.Document doc, BlockInsertData insertionData, 
            string blockName, string blockFilePath, bool creatingPreview, bool reloadBlock = false, bool copyBlock = false)
        {
            bool success = false;
            // The result is fetched before any work, so the early copy return hands back the
            // document data with no handle filled in.
            ActiveAcadDocumentData result = AcadApplicationExtensions.GetActiveDocumentData();
            Database db = doc.Database;
            Editor ed = doc.Editor;
            string layerName = String.Empty;
            // Starts at unit scale. It takes the request's factors only when the editor is in
            // model space or an open viewport; elsewhere only the unit and auxiliary conversion
            // below changes it.
            var blockScale = new Scale3d(1, 1, 1);
            bool isAnnotative = false;

            try
            {
                BlockReference br = null;
                BlockTableRecord btr = null;
                ObjectIdCollection idCol = new ObjectIdCollection();
                Transaction tr = default;
                BlockTable blktb = default;
                // The block table is searched by the name with the DWG extension constant removed,
                // so a file name and the block it creates share one key. Names without that
                // extension are used unchanged.
                string newTargetDwgPath = blockName.Replace(CoreConstants.DWG_FILE_EXTENSION, "");

                // One outer transaction covers loading, the reference, dynamic properties and
                // attributes. Any return before Commit leaves it to be disposed without
                // committing, which discards the new reference.
                tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    blktb = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    //if the block is already in the drawing don't bother
                    if (!blktb.Has(newTargetDwgPath))
                    {
                        // A name ending in the DWG extension, compared in lower case, makes the
                        // whole file become the block. Any other name is taken as a definition to
                        // copy out of the file at blockFilePath.
                        if (blockName.ToLower().EndsWith(CoreConstants.DWG_FILE_EXTENSION))
                        {
                            // The helper opens its own transaction on the same database, nested
                            // inside the one started above.
                            success = TryInsertDwgAsBlock(doc, db, ed, insertionData, newTargetDwgPath, blockFilePath, out isAnnotative);
                        }
                        else
                        {
                            var blkColl = GetBlockCollectionFromExternalDwg(doc, db, insertionData, newTargetDwgPath, blockFilePath, out isAnnotative);
                            // The clone helper returns an empty collection when no record of that
                            // name was found or the file could not be read, and that counts as
                            // failure.
                            if (blkColl.Count > 0)
                            {
                                success = true;
                            }
                        }
                    } else
                    {
                        //it is already in the blocktable
                        success = true;

                        //if block already present then allow block reload for dependant blocks for testing
                        if (!string.IsNullOrWhiteSpace(blockFilePath) && reloadBlock && copyBlock)
                        {                           
                            // The file's other definitions are replaced here only when the
                            // definition already exists, a file path is given, and both reload and
                            // copy are requested. Reload without copy is handled later, after the
                            // reference has been created.
                            AddDependantBlocks(blockFilePath, doc);
                        }

                        //if we are copying this block, we don't need anything else just return
                        if (copyBlock)
                        {
                            // Committing keeps any definitions replaced just above. The copy case
                            // needs only the definition, so no reference is made.
                            tr.Commit();
                            return result;
                        }
                    }
                    // On failure the transaction is aborted explicitly and the stripped name is
                    // printed before null is returned.
                    if (!success)
                    {
                        ed.WriteMessage("\ncannot insert the block of \"" + newTargetDwgPath + "\"");
                        tr.Abort();
                        return null;
                    }
                    
                    // The result records the flag reported by the load step. The definition's own
                    // Annotative state, read below, only decides whether an annotation scale
                    // context is attached to the reference.
                    result.IsAnnotative = isAnnotative;

                    if (util.IsInModelSpaceOrOpenVP(db, ed))
                    {
                        blockScale = util.ToScaleFactor3d(insertionData.ScaleFactor, insertionData.ScaleFactorY, insertionData.ScaleFactorZ);
                    }
                    // The reference is created at the point util.ToPoint3d() returns and pointed
                    // at the definition stored under the stripped name. On the interactive path
                    // the jig moves it afterwards.
                    br = new BlockReference(util.ToPoint3d(), blktb[newTargetDwgPath]);
                    btr = (BlockTableRecord)tr.GetObject(blktb[newTargetDwgPath], OpenMode.ForRead);

                    if (btr.Annotative == AnnotativeStates.True)
                    {
                        isAnnotative = true;
                    }

                    //lock the document
                    using (doc.LockDocument())
                    {
                        if (isAnnotative)
                        {
                            // An annotative definition gets the drawing's current annotation scale
                            // attached to the reference, taken from the annotation scales context
                            // collection, before the reference is appended.
                            var coll = db.ObjectContextManager.GetContextCollection("ACDB_ANNOTATIONSCALES");
                            Autodesk.AutoCAD.Internal.ObjectContexts.AddContext(br, coll.CurrentContext);
                        }

                        // The reference goes into whichever space is current, model or a layout.
                        // Opening that space for write is done under the document lock above.
                        BlockTableRecord blockSpace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                        blockSpace.AppendEntity(br);

                        try
                        {
                            // InsertUnits is cast straight to the units enum. If the setter
                            // rejects the value and throws, the unit falls back to Undefined,
                            // which turns off the unit conversion below.
                            br.BlockUnit = (Autodesk.AutoCAD.DatabaseServices.UnitsValue)insertionData.InsertUnits;
                        }
                        catch
                        {
                            br.BlockUnit = Autodesk.AutoCAD.DatabaseServices.UnitsValue.Undefined;
                        }

                        // The reference is appended to the space first and only then handed to the
                        // transaction, the order the database needs for a new entity.
                        tr.AddNewlyCreatedDBObject(br, true);

                        double unitConversionFactor = 1;
                        // Conversion applies only when both the reference and the drawing have
                        // known units. For example, a block in inches placed in a millimetre
                        // drawing gives 25.4, while Undefined on either side keeps 1.
                        if (br.BlockUnit != Autodesk.AutoCAD.DatabaseServices.UnitsValue.Undefined && db.Insunits != Autodesk.AutoCAD.DatabaseServices.UnitsValue.Undefined)
                        {
                            unitConversionFactor = UnitsConverter.GetConversionFactor((Autodesk.AutoCAD.DatabaseServices.UnitsValue)br.BlockUnit, db.Insunits);
                        }

                        double conversionFromFeetInches = 1;

                        // Auxiliary scaling is skipped when previewing. AuxilliaryScale 1 takes
                        // the feet-and-inches factor, 2 takes the current context size factor read
                        // through this transaction, and any other value keeps 1.
                        if (!creatingPreview)
                        {
                            //if we've got an xref or image, then we'll try to set it to be inserted in the same units as the current drawing space
                            if (insertionData.AuxilliaryScale == 1)  //xrefs are annotative by default, then we need to scale them according to the cannonical media equivalent
                            {
                                conversionFromFeetInches = AcadApplicationExtensions.GetConversionFactorFromFeetInches();
                            }
                            else if (insertionData.AuxilliaryScale == 2)  //xrefs are annotative by default, then we need to scale them according to the cannonical media equivalent
                            {
                                conversionFromFeetInches = AcadApplicationExtensions.GetCurrentContextSizeConversionFactor(tr, doc);
                            }
                        }

                        // Both factors multiply into one, e.g. 25.4 from units and 0.5 from the
                        // auxiliary step gives 12.7. The same combined value is folded into
                        // blockScale and also passed to the jig below.
                        unitConversionFactor = unitConversionFactor * conversionFromFeetInches;
                        blockScale = util.ScaleFactorUnitConversion(blockScale, unitConversionFactor);

                        try
                        {
                            // Dynamic properties are matched by exact name against the request's
                            // list; read-only properties and those with no entry keep their
                            // defaults. A null DynamicProperties list makes the Where call throw,
                            // which the outer catch takes, and the insert then goes on with the
                            // remaining properties unset.
                            if (btr.IsDynamicBlock)
                            {
                                foreach (DynamicBlockReferenceProperty prop in br.DynamicBlockReferencePropertyCollection)
                                {
                                    if (!prop.ReadOnly)
                                    {
                                        var name = prop.PropertyName;
                                        //get the actual property Code
                                        //for now do not handle conversions - some might need it, not sure
                                        var propPropertyTypeCode = prop.PropertyTypeCode;
                                        var pBag = insertionData.DynamicProperties.Where(ep => ep.Name == name).FirstOrDefault();

                                        try
                                        {
                                            if (pBag != null)
                                            {
                                                // When the property offers a fixed list, the request
                                                // text is matched against each allowed value's
                                                // string form, and the allowed object itself is
                                                // assigned so its own type is kept. With no match
                                                // the value is null, and any exception from the
                                                // assignment is caught for this property alone.
                                                var allowedValues = prop.GetAllowedValues();
                                                object currValue = pBag.Value;

                                                //value must be set using alloweValues if present
                                                if (allowedValues != null && allowedValues.Count() > 0)
                                                {
                                                    //need to find the value in allowed values and set it to the actual value - a crappy way to do this exists
                                                    currValue = GetAllowedValueNonConvert(allowedValues, pBag.Value);
                                                    prop.Value = currValue;
                                                }
                                                else
                                                {
                                                    //some values will require conversions to be done properly
                                                    //double, int, long, string, Point3D
                                                    switch (propPropertyTypeCode)
                                                    {
                                                        case (short)DwgDataType.Real:
                                                            {
                                                                double dv;
                                                                var isDouble = double.TryParse(currValue.ToString(), out dv);
                                                                if (!isDouble) continue;
                                                                prop.Value = dv;
                                                                break;
                                                            }
                                                        case (short)DwgDataType.Int32:
                                                            {
                                                                int intv;
                                                                var isInt = int.TryParse(currValue.ToString(), out intv);
                                                                if (!isInt) continue;
                                                                prop.Value = intv;
                                                                break;
                                                            }
                                                        case (short)DwgDataType.Int16:
                                                            {
                                                                short sintv;
                                                                var isInt = short.TryParse(currValue.ToString(), out sintv);
                                                                if (!isInt) continue;
                                                                prop.Value = sintv;
                                                                break;
                                                            }
                                                        case (short)DwgDataType.Int8:
                                                            {
                                                                sbyte sbintv;
                                                                var isInt = sbyte.TryParse(currValue.ToString(), out sbintv);
                                                                if (!isInt) continue;
                                                                prop.Value = sbintv;
                                                                break;
                                                            }
                                                        case (short)DwgDataType.Text:
                                                            prop.Value = currValue.ToString();
                                                            break;
                                                        case (short)DwgDataType.Dwg3Real:
                                                            {
                                                                double dv;
                                                                var isDouble = double.TryParse(currValue.ToString(), out dv);
                                                                if (!isDouble) continue;
                                                                prop.Value = new Point3d(dv, dv, dv);
                                                                break;
                                                            }
                                                        case (short)DwgDataType.Int64:
                                                            {
                                                                long lng;
                                                                var isInt = long.TryParse(currValue.ToString(), out lng);
                                                                if (!isInt) continue;
                                                                prop.Value = lng;
                                                                break;
                                                            }
                                                        case (short)DwgDataType.Handle:
                                                            {
                                                                long lng;
                                                                var isInt = long.TryParse(currValue.ToString(), out lng);
                                                                if (!isInt) continue;
                                                                prop.Value = lng;
                                                                break;
                                                            }
                                                        // Type codes not listed above receive the raw string
                                                        // from the request.
                                                        default:  //directly set the value to a string value????
                                                            prop.Value = currValue.ToString();
                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            var msg = ex.Message;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception exd)
                        {
                            var msg = exd.Message;
                        }

                        // The scale is applied only now, after the unit and auxiliary factors have
                        // been folded into blockScale.
                        br.ScaleFactors = blockScale;
                        // A fixed rotation is used only when the user is not asked for one and the
                        // angle is positive, e.g. 90 degrees passed through DegreesToRadians.
                        // Other angles leave the reference at its default rotation.
                        if (insertionData.PromptForRotation == 0 && insertionData.Rotation > 0)
                        {
                            br.Rotation = util.DegreesToRadians(insertionData.Rotation);
                        }

                        //capture the new blockreference's handle
                        result.Handle = br.Handle.ToString();
                        // The handle above is read after AppendEntity, when the reference has one
                        // in the database. PromptForRotation 1 tells the jig to ask for a rotation
                        // point.
                        var forcePointSelectForRotation = false;
                        if (insertionData.PromptForRotation == 1)
                        {
                            forcePointSelectForRotation = true;
                        }

                        if (!String.IsNullOrWhiteSpace(insertionData.LayerName))
                        {
                            // Layer assignment is delegated to the block tools using the
                            // transaction and the full insertion data. Without a layer name, the
                            // reference keeps its default layer.
                            blockTools.SetLayer(tr, db, br, insertionData);                            
                        }

                        if (!String.IsNullOrWhiteSpace(blockFilePath) && reloadBlock && !copyBlock)
                        {
                            // This refresh covers a definition just loaded, or one already present
                            // when no copy is requested. It replaces same-named definitions from
                            // the file while the reference is already in the space.
                            AddDependantBlocks(blockFilePath, doc);
                        }

                        #region BlockOrImageinsertionJig
                        //Duplicating BlockReference
                        //https://forums.autodesk.com/t5/net/duplicating-blockreference/m-p/1351234#M9591
                        if (!creatingPreview && !copyBlock)
                        {
                            bool promptForScale = false;

                            if (insertionData.PromptForScale == 1)
                            {
                                promptForScale = true;
                            }

                            // The jig drags the reference using the request's base scale, the
                            // rotation and scale prompt choices, and the combined conversion
                            // factor. Cancelling prints a message and returns null from inside the
                            // transaction, which is then disposed without Commit, so the reference
                            // does not stay in the drawing.
                            using (var myEntJig = new MyBlockInsertJig(br, insertionData.ScaleFactor, forcePointSelectForRotation, promptForScale, unitConversionFactor))
                            {
                                if (!myEntJig.DragMe())
                                {
                                    ed.WriteMessage("Block insertion was cancelled");
                                    return null;
                                }                                                                
                            }
                        }
                        #endregion


                        //attribute handling


                        if (btr.HasAttributeDefinitions)
                        {
                            // Attribute references are created after the jig because
                            // SetAttributeFromBlock places each one through the reference's
                            // BlockTransform, which only then holds the final position, scale and
                            // rotation. Each AttributeDefinition in the definition yields one
                            // attribute reference; other entities are passed over.
                            foreach (ObjectId id in btr)
                            {
                                DBObject obj = (DBObject)tr.GetObject(id, OpenMode.ForRead);
                                if (obj != null)
                                {
                                    AttributeDefinition attDef = obj as AttributeDefinition;
                                    if (attDef != null)
                                    {
                                        using (AttributeReference ar = new AttributeReference())
                                        {
                                            ar.SetAttributeFromBlock(attDef, br.BlockTransform);
                                            br.AttributeCollection.AppendAttribute(ar);
                                            tr.AddNewlyCreatedDBObject(ar, true);
                                        }
                                    }
                                }
                            }
                        }

                        if (!creatingPreview)
                        {
                            // ExplodeOnInsert 1 copies the reference's exploded entities into the
                            // space that owns it, then erases the reference itself. This step is
                            // skipped when previewing.
                            if (insertionData.ExplodeOnInsert == 1)
                            {
                                br.ExplodeToOwnerSpace();
                                br.Erase();
                            }
                        }

                        //if copy we don't need to keep this
                        //at this point it should already be added to the blocktable from the initial load
                        if (copyBlock)
                        {
                            // For a copy, the reference only served to load the definition.
                            // Erasing it keeps the definition in the block table after the commit.
                            br.Erase();
                        }

                        tr.Commit();

                        // creatingPreview is true here only when this overload is called directly,
                        // since LoadBlock(request) sends previews elsewhere. The zoom runs after
                        // Commit, under a nested lock of the same document.
                        if (creatingPreview)
                        {
                            //zoom extents doesn't work very well for preview  thumbnails where there is no context
                            //instead get the extents object and ensure that we are zoomed into the object's extents
                            using (doc.LockDocument())
                            {
                                ZoomToObject(doc, br);
                            }
                        }
                    }
                }
                return result;
            }
            catch (AcadRuntime.Exception ex)
            {
                // AutoCAD runtime errors and all other exceptions print the same message to the
                // editor and return null; any work not yet committed is dropped.
                ed.WriteMessage("\nProblem inserting block! {0}.", ex.Message);
                return null;
            }
            catch (Exception ex)
            {
                ed.WriteMessage("\nProblem inserting block! {0}.", ex.Message);
                return null;
            }
            finally
            {
                // Runs on every exit, including null returns and the early copy return. It queues
                // the exit command string with the document activated and echoed, so it executes
                // after this code has finished.
                doc.SendStringToExecute(CoreConstants.COMMAND_EXIT, true, false, true);
            }
        }

        #region private_helper_methods

        /// <summary>
        /// Copies every named block definition of a DWG file into the document's block table,
        /// replacing definitions of the same name. A missing file returns without a message; read
        /// or clone errors print one to the editor.
        /// </summary>
        private void AddDependantBlocks(string filePath, Autodesk.AutoCAD.ApplicationServices.Document doc)
        {        
            if(!File.Exists(filePath))
            {
                return;
            }

            Database localDb = doc.Database;
            Editor localEd = doc.Editor;

            try
            {
                ObjectIdCollection idCol = new ObjectIdCollection();

                if (!string.IsNullOrWhiteSpace(filePath))
                    {
                    using (doc.LockDocument())
                    {
                        // The side database is created without a default drawing and without a
                        // document. It reads the file in shared mode, so the file can stay open in
                        // other sessions.
                        using (Database db = new Database(false, true))
                        {
                            db.ReadDwgFile(filePath, FileOpenMode.OpenForReadAndAllShare, true, "");
                            using (Transaction tr = db.TransactionManager.StartTransaction())
                            {
                                foreach (ObjectId btrId in (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))
                                {
                                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead);
                                    // Anonymous records and layouts, including model and paper
                                    // space, are left out, so only named block definitions are
                                    // cloned.
                                    if (!btr.IsAnonymous && !btr.IsLayout)
                                    {
                                        idCol.Add(btrId);
                                    }
                                    btr.Dispose();
                                }
                            }
                            IdMapping iMap = new IdMapping();
                            // Cloning runs after the read transaction has closed, using the
                            // collected ids. DuplicateRecordCloning.Replace overwrites existing
                            // definitions of the same name in the current drawing, so changes made
                            // to those definitions there are lost.
                            db.WblockCloneObjects(idCol, localDb.BlockTableId, iMap, DuplicateRecordCloning.Replace, false);

                            localEd.WriteMessage("Updated dependent blocks."); 

                        }
                    }
                }               
                
            }
            catch (Exception ex)
            {
                localEd.WriteMessage("Failed to insert dependent blocks {0}", ex.Message);
            }
        }

        /// <summary>
        /// Preview variant of the insert. It runs the same loading, scale, unit, dynamic property,
        /// rotation, layer and attribute steps, with no auxiliary scaling, jig, explode,
        /// dependent-block refresh or annotation scale context. It always zooms to the new
        /// reference. The block name is the table key as given, without removing the DWG extension.
        /// </summary>
        public ActiveAcadDocumentData LoadBlockForPreview(Autodesk.AutoCAD.ApplicationServices.Document doc, BlockInsertData insertionData,
            string blockName, string blockFilePath)
        {
            bool success = false;
            ActiveAcadDocumentData result = AcadApplicationExtensions.GetActiveDocumentData();
            Database db = doc.Database;
            Editor ed = doc.Editor;
            string layerName = String.Empty;
            var blockScale = new Scale3d(1, 1, 1);
            bool isAnnotative = false;

            try
            {
                BlockReference br = null;
                BlockTableRecord btr = null;
                ObjectIdCollection idCol = new ObjectIdCollection();
                Transaction tr = default;
                BlockTable blktb = default;

                tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    blktb = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    //if the block is already in the drawing don't bother
                    if (!blktb.Has(blockName))
                    {
                        if (blockName.ToLower().EndsWith(CoreConstants.DWG_FILE_EXTENSION))
                        {
                            success = TryInsertDwgAsBlock(doc, db, ed, insertionData, blockName, blockFilePath, out isAnnotative);
                        }
                        else
                        {
                            var blkColl = GetBlockCollectionFromExternalDwg(doc, db, insertionData, blockName, blockFilePath, out isAnnotative);
                            if (blkColl.Count > 0)
                            {
                                success = true;
                            }
                        }
                    } else
                    {
                        //it is already in the blocktable
                        success = true;
                    }
                    if (!success)
                    {
                        ed.WriteMessage("\ncannot insert the block of \"" + blockName + "\"");
                        tr.Abort();
                        return null;
                    }

                    result.IsAnnotative = isAnnotative;

                    if (util.IsInModelSpaceOrOpenVP(db, ed))
                    {
                        // Zero Y or Z factors are replaced by ScaleFactor, and the change is
                        // written back into the caller's insertion data. For example, ScaleFactor
                        // 2 with Y 0 and Z 0 becomes 2, 2, 2.
                        if(insertionData.ScaleFactorY == 0)
                        {
                            insertionData.ScaleFactorY = insertionData.ScaleFactor;
                        }
                        if (insertionData.ScaleFactorZ == 0)
                        {
                            insertionData.ScaleFactorZ = insertionData.ScaleFactor;
                        }
                        blockScale = util.ToScaleFactor3d(insertionData.ScaleFactor, insertionData.ScaleFactorY, insertionData.ScaleFactorZ);
                    }
                    br = new BlockReference(util.ToPoint3d(), blktb[blockName]);
                    btr = (BlockTableRecord)tr.GetObject(blktb[blockName], OpenMode.ForRead);

                    if (btr.Annotative == AnnotativeStates.True)
                    {
                        isAnnotative = true;
                    }

                    //lock the document
                    using (doc.LockDocument())
                    {
                        // The reference is appended to the current space before it is added to the
                        // transaction.
                        BlockTableRecord blockSpace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                        blockSpace.AppendEntity(br);

                        try
                        {
                            br.BlockUnit = (Autodesk.AutoCAD.DatabaseServices.UnitsValue)insertionData.InsertUnits;
                        }
                        catch
                        {
                            br.BlockUnit = Autodesk.AutoCAD.DatabaseServices.UnitsValue.Undefined;
                        }

                        tr.AddNewlyCreatedDBObject(br, true);

                        // Only the unit conversion adjusts the scale here, e.g. a block in feet
                        // placed in an inch drawing gives a factor of 12.
                        if (br.BlockUnit != Autodesk.AutoCAD.DatabaseServices.UnitsValue.Undefined && db.Insunits != Autodesk.AutoCAD.DatabaseServices.UnitsValue.Undefined)
                        {
                            double unitConversionFactor = UnitsConverter.GetConversionFactor((Autodesk.AutoCAD.DatabaseServices.UnitsValue)br.BlockUnit, db.Insunits);
                            blockScale = util.ScaleFactorUnitConversion(blockScale, unitConversionFactor);
                        }

                        try
                        {
                            if (btr.IsDynamicBlock)
                            {
                                foreach (DynamicBlockReferenceProperty prop in br.DynamicBlockReferencePropertyCollection)
                                {
                                    if (!prop.ReadOnly)
                                    {
                                        var name = prop.PropertyName;
                                        //get the actual property Code
                                        //for now do not handle conversions - some might need it, not sure
                                        var propPropertyTypeCode = prop.PropertyTypeCode;
                                        var pBag = insertionData.DynamicProperties.Where(ep => ep.Name == name).FirstOrDefault();

                                        try
                                        {
                                            if (pBag != null)
                                            {
                                                var allowedValues = prop.GetAllowedValues();
                                                object currValue = pBag.Value;

                                                //value must be set using alloweValues if present
                                                if (allowedValues != null && allowedValues.Count() > 0)
                                                {
                                                    //need to find the value in allowed values and set it to the actual value - a crappy way to do this exists
                                                    currValue = GetAllowedValueNonConvert(allowedValues, pBag.Value);
                                                    prop.Value = currValue;
                                                }
                                                else
                                                {
                                                    //some values will require conversions to be done properly
                                                    //double, int, long, string, Point3D
                                                    switch (propPropertyTypeCode)
                                                    {
                                                        case (short)DwgDataType.Real:
                                                            {
                                                                double dv;
                                                                var isDouble = double.TryParse(currValue.ToString(), out dv);
                                                                if (!isDouble) continue;
                                                                prop.Value = dv;
                                                                break;
                                                            }
                                                        case (short)DwgDataType.Int32:
                                                            {
                                                                int intv;
                                                                var isInt = int.TryParse(currValue.ToString(), out intv);
                                                                if (!isInt) continue;
                                                                prop.Value = intv;
                                                                break;
                                                            }
                                                        case (short)DwgDataType.Int16:
                                                            {
                                                                short sintv;
                                                                var isInt = short.TryParse(currValue.ToString(), out sintv);
                                                                if (!isInt) continue;
                                                                prop.Value = sintv;
                                                                break;
                                                            }
                                                        case (short)DwgDataType.Int8:
                                                            {
                                                                sbyte sbintv;
                                                                var isInt = sbyte.TryParse(currValue.ToString(), out sbintv);
                                                                if (!isInt) continue;
                                                                prop.Value = sbintv;
                                                                break;
                                                            }
                                                        case (short)DwgDataType.Text:
                                                            prop.Value = currValue.ToString();
                                                            break;
                                                        case (short)DwgDataType.Dwg3Real:
                                                            {
                                                                double dv;
                                                                var isDouble = double.TryParse(currValue.ToString(), out dv);
                                                                if (!isDouble) continue;
                                                                prop.Value = new Point3d(dv, dv, dv);
                                                                break;
                                                            }
                                                        case (short)DwgDataType.Int64:
                                                            {
                                                                long lng;
                                                                var isInt = long.TryParse(currValue.ToString(), out lng);
                                                                if (!isInt) continue;
                                                                prop.Value = lng;
                                                                break;
                                                            }
                                                        case (short)DwgDataType.Handle:
                                                            {
                                                                long lng;
                                                                var isInt = long.TryParse(currValue.ToString(), out lng);
                                                                if (!isInt) continue;
                                                                prop.Value = lng;
                                                                break;
                                                            }
                                                        default:  //directly set the value to a string value????
                                                            prop.Value = currValue.ToString();
                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            var msg = ex.Message;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception exd)
                        {
                            var msg = exd.Message;
                        }

                        br.ScaleFactors = blockScale;
                        // Rotation, handle capture and layer follow the same rules as the full
                        // path, with no prompts since no jig runs.
                        if (insertionData.PromptForRotation == 0 && insertionData.Rotation > 0)
                        {
                            br.Rotation = util.DegreesToRadians(insertionData.Rotation);
                        }

                        //capture the new blockreference's handle
                        result.Handle = br.Handle.ToString();

                        if (!String.IsNullOrWhiteSpace(insertionData.LayerName))
                        {
                            blockTools.SetLayer(tr, db, br, insertionData);
                        }

                        //attribute handling
                        if (btr.HasAttributeDefinitions)
                        {
                            // Here the attributes take the BlockTransform of the reference as
                            // created and scaled, since nothing moves it afterwards.
                            foreach (ObjectId id in btr)
                            {
                                DBObject obj = (DBObject)tr.GetObject(id, OpenMode.ForRead);
                                if (obj != null)
                                {
                                    AttributeDefinition attDef = obj as AttributeDefinition;
                                    if (attDef != null)
                                    {
                                        using (AttributeReference ar = new AttributeReference())
                                        {
                                            ar.SetAttributeFromBlock(attDef, br.BlockTransform);
                                            br.AttributeCollection.AppendAttribute(ar);
                                            tr.AddNewlyCreatedDBObject(ar, true);
                                        }
                                    }
                                }
                            }
                        }

                        // The transaction commits before the zoom, so the reference and its
                        // attributes are stored even if zooming falls back to zoom extents.
                        tr.Commit();
                        using (doc.LockDocument())
                        {
                            ZoomToObject(doc, br);
                        }
                    }
                }
                return result;
            }
            catch (AcadRuntime.Exception ex)
            {
                ed.WriteMessage("\nProblem inserting block! {0}.", ex.Message);
                return null;
            }
            catch (Exception ex)
            {
                ed.WriteMessage("\nProblem inserting block! {0}.", ex.Message);
                return null;
            }
            finally
            {
                doc.SendStringToExecute(CoreConstants.COMMAND_EXIT, true, false, true);
            }
        }

        /// <summary>
        /// Returns the first allowed value whose ToString text equals the given text exactly,
        /// keeping the allowed object's own type. Comparison is case-sensitive. Returns null when
        /// none matches, e.g. allowed values 0.5 and 1 with text "2".
        /// </summary>
        private object GetAllowedValueNonConvert(object[] allowedValues, string value)
        {
            foreach (var temp in allowedValues.ToList())
            {
                if (temp.ToString() == value)
                {
                    return temp;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the current view to a square window around the reference's geometric extents, as
        /// seen along the current view direction. Any exception while computing or setting the view
        /// falls back to zoom extents.
        /// </summary>
        private void ZoomToObject(Autodesk.AutoCAD.ApplicationServices.Document doc, BlockReference obj)
        {
            Editor ed = doc.Editor;

            try
            {
                using (ViewTableRecord view = ed.GetCurrentView())
                {
                    // The matrix is first built as view-to-world: the plane of the view direction,
                    // moved to the view target, turned by minus the view twist. It is then
                    // inverted, so world extents map into display coordinates.
                    Matrix3d wcsToDcs = Matrix3d.PlaneToWorld(view.ViewDirection);
                    wcsToDcs = Matrix3d.Displacement(view.Target - Point3d.Origin) * wcsToDcs;
                    wcsToDcs = Matrix3d.Rotation(-view.ViewTwist, view.ViewDirection, view.Target) * wcsToDcs;
                    wcsToDcs = wcsToDcs.Inverse();

                    Extents3d objectExtents = obj.GeometricExtents;

                    objectExtents.TransformBy(wcsToDcs);

                    // Width and height are taken in display coordinates, and the larger becomes
                    // both view height and width. For example, a box from (0, 0) to (10, 4) gives
                    // a 10 by 10 window centred on (5, 2).
                    double objectWidth = objectExtents.MaxPoint.X - objectExtents.MinPoint.X;
                    double objectHeight = objectExtents.MaxPoint.Y - objectExtents.MinPoint.Y;

                    double newHeight = objectHeight;
                    if (objectWidth > objectHeight)
                    {
                        newHeight = objectWidth;

                    }

                    Point2d objectCenter = new Point2d(
                        (objectExtents.MaxPoint.X + objectExtents.MinPoint.X) / 2.0,
                        (objectExtents.MaxPoint.Y + objectExtents.MinPoint.Y) / 2.0);

                    view.CenterPoint = objectCenter;
                    view.Height = newHeight;
                    view.Width = newHeight;

                    // Setting the edited record back as the current view is what changes the
                    // display.
                    ed.SetCurrentView(view);
                }
            } catch (Exception e)
            {
                ed.ZoomExtents();
            }            
        }

        /// <summary>
        /// Copies the file at BlockFilePath to CopyToFilePath, deleting an existing destination
        /// first because File.Copy without overwrite throws when the target exists. Returns the
        /// active document data in every case; an IO error leaves the destination deleted or
        /// unchanged, with no message.
        /// </summary>
        public ActiveAcadDocumentData CopyBlock(LoadAcadBlockRequest request)
        {
            ActiveAcadDocumentData result = AcadApplicationExtensions.GetActiveDocumentData();

            try
            {
                if (File.Exists(request.CopyToFilePath))
                {
                    File.Delete(request.CopyToFilePath);
                }

                File.Copy(request.BlockFilePath, request.CopyToFilePath);

            } catch (Exception ex)
            {
            }
            return result;
        }

        /// <summary>
        /// Inserts an entire DWG as a block definition named targetInDwgName, in its own
        /// transaction on the target database. Returns true only when the file was read and
        /// inserted. A name already in the table returns false without work, and a runtime error
        /// prints a message and aborts.
        /// </summary>
        private bool TryInsertDwgAsBlock(Autodesk.AutoCAD.ApplicationServices.Document doc, Database insertIntoDb, Editor ed, BlockInsertData insertionData, 
            string targetInDwgName, string rootFilePath, out bool isAnnotative)
        {
            bool success = false;
            isAnnotative = false;

            try
            {
                using (Transaction tr = insertIntoDb.TransactionManager.StartTransaction())
                {
                    var blkTbl = (BlockTable)tr.GetObject(insertIntoDb.BlockTableId, OpenMode.ForRead);
                    if (!blkTbl.Has(targetInDwgName))
                    {
                        try
                        {                            
                            //Lock the document to avoid locked layer errors
                            using (doc.LockDocument())
                            {
                                //first look in the drawing root directory for custom symbols
                                //then look in user base path for custom symbols
                                //then look in user preferences path

                                //if filepath provided directly use that
                                //if root file path print the file filename to root filepath
                                //if file name is simply a filename, call host application findfile to resolve the filename using the host app resolution system
                                string sFile = string.Empty;
                                // File lookup order: an existing rootFilePath is used as is. A
                                // blank one lets the host application search its support paths for
                                // the block name. A non-blank path that does not exist fails with
                                // a message.
                                if(File.Exists(rootFilePath))
                                {
                                    sFile = rootFilePath;
                                } else if (string.IsNullOrWhiteSpace(rootFilePath))
                                {
                                    sFile = HostApplicationServices.Current.FindFile(targetInDwgName, insertIntoDb, FindFileHint.Default);
                                } else
                                {
                                    ed.WriteMessage("\nNo block filepath was provided. Cannot insert the block of \"" + targetInDwgName + "\" ");
                                    return false;
                                }

                                using (Database sourceDb = new Database(false, true))
                                {
                                    sourceDb.ReadDwgFile(sFile, FileOpenMode.OpenForReadAndAllShare, true, "");
                                    // Database.Insert turns the source drawing's model space into
                                    // a block definition. Passing false allows the call to alter
                                    // the source database, which is disposed right after.
                                    insertIntoDb.Insert(targetInDwgName, sourceDb, false);                                    
                                    // The flag is read from the receiving database's AnnotativeDwg
                                    // after the insert.
                                    isAnnotative = insertIntoDb.AnnotativeDwg;
                                }

                                // This commits the helper's transaction, which is nested inside
                                // the caller's open transaction on the same database, so the
                                // caller's commit or abort still decides the outcome.
                                tr.Commit();
                                success = true;
                            }
                        }
                        catch (AcadRuntime.Exception ex)
                        {
                            ed.WriteMessage("\nProblem inserting block \"{0}\"! file not found.", ex.Message);
                            tr.Abort();
                        }
                    }
                }
                return success;
            }
            catch (Exception ex)
            {
                ed.WriteMessage("\nProblem inserting block! {0}.", ex.Message);
                return false;
            }
            finally
            {
                ed.WriteMessage("\nInserted block");
            }
        }

        /// <summary>
        /// Clones one block definition, matched by name ignoring case, from the DWG at filePath
        /// into the target database's block table, replacing a same-named definition. Returns the
        /// id of the matched source record, so an empty collection means no match or an unreadable
        /// file. isAnnotative reports whether that source record is annotative.
        /// </summary>
        private ObjectIdCollection GetBlockCollectionFromExternalDwg(Autodesk.AutoCAD.ApplicationServices.Document doc, Database insertIntoDb, BlockInsertData insertionData,
            string targetBlockName, string filePath, out bool isAnnotative)
        {
            isAnnotative = false;
            ObjectIdCollection idCol = new ObjectIdCollection();

            try
            {
                using (Database sourceDb = new Database(false, true))
                {
                    // Open all block layers for read
                    sourceDb.ReadDwgFile(filePath, FileOpenMode.OpenForReadAndAllShare, true, "");

                    using (Transaction txRoot = sourceDb.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            using (doc.LockDocument())
                            {
                                foreach (ObjectId btrId in (BlockTable)txRoot.GetObject(sourceDb.BlockTableId, OpenMode.ForRead, false))
                                {
                                    using (BlockTableRecord btr = (BlockTableRecord)txRoot.GetObject(btrId, OpenMode.ForRead, false))
                                    {
                                        if(btr.Name.ToLower() == targetBlockName.ToLower())
                                        {
                                            idCol.Add(btrId);
                                            //annotative will cause Invalid Matrix Exceptions https://forums.autodesk.com/t5/net-forum/autocad-2012-fails-to-allow-wblockcloneobjects-field-of-annotation/td-p/9921533
                                            //if we find that the blocktable record is annotative, just set the flag to true
                                            if (btr.Annotative == AnnotativeStates.True)
                                            {
                                                isAnnotative = true;
                                            }
                                        }
                                        // The check runs after each record, so the scan ends as
                                        // soon as the match has been added.
                                        if (idCol.Count > 0) break;
                                    }
                                }

                                IdMapping iMap = new IdMapping();
                                // The clone happens while the source transaction and the document
                                // lock are still held. An exception in this block aborts the
                                // source transaction, and the collection is still returned as it
                                // stands.
                                sourceDb.WblockCloneObjects(idCol, insertIntoDb.BlockTableId, iMap, DuplicateRecordCloning.Replace, false);
                                txRoot.Commit();
                            }
                        } catch
                        {
                            txRoot.Abort();
                        }
                    }
                }
            }
            catch
            { }

            return idCol;
        }

        /// <summary>
        /// Lists every block reference placed directly in model space of the drawing active at call
        /// time. References in layouts or nested inside other definitions are not included.
        /// </summary>
        public List<BlockReference> GetBlockRefs()
        {
            Database db = AcadApp.DocumentManager.MdiActiveDocument.Database;
            List<BlockReference> progressBlocks = new List<BlockReference>();
            //start a transaction
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // The block table is opened only to find the model space record through its fixed
                // name.
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

                //check each object id in the modelspace for blockreferences
                foreach (ObjectId id in tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord)
                {
                    DBObject obj = tr.GetObject(id, OpenMode.ForRead);
                    if (obj is BlockReference)
                    {
                        // The objects stay open only inside a transaction of the caller, which
                        // takes them over when this one commits (as MyBlockTools.GetBlockNames
                        // reads its list).
                        progressBlocks.Add((BlockReference)obj);
                    }
                }

                tr.Commit();
            }
            return progressBlocks;
        }
        #endregion
    }
}
