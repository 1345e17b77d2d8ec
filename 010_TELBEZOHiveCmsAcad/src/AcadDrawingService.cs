using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AcadDocument = Autodesk.AutoCAD.ApplicationServices.Document;
using TELBEZO.Hive.Cms.Acad.AcadCommonUtils;
using TELBEZO.Hive.Cms.Acad.Classes;
using TELBEZO.Hive.Cms.Acad.Extensions;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Utils;
using TELBEZO.Hive.Cms.SharedProps.Acad;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using CivilDb = Autodesk.Civil.DatabaseServices;

namespace TELBEZO.Hive.Cms.Acad
{
    /// <summary>
    /// Reads what HIVE CMS shows of a drawing: its version, layers, linetypes, plot styles, lineweights, blocks
    /// (with their insert data, dynamic properties and thumbnails), assemblies and styles. A drawing file is read
    /// into a side database that no document shows; the methods that take no file name read the active drawing.
    /// </summary>
    public class AcadDrawingService
    {
        private readonly IMyLayerTools layerTools;
        private readonly ICommonUtils util;

        public AcadDrawingService()
        {
            layerTools = new MyLayerTools();
            util = new CommonUtils();
        }

        /// <summary>
        /// The year of the file format of the drawing file (e.g. 2018); -1 when it cannot be read.
        /// </summary>
        public int GetDwgVersion(string filename)
        {
            return AcadApplicationExtensions.ReadDrawingFileVersion(filename);
        }

        /// <summary>
        /// The year of the file format of the active drawing's file (-1 for a drawing never saved).
        /// </summary>
        public int GetCurrentDwgVersion()
        {
            return Common.GetActiveDrawingReleaseYear();
        }

        /// <summary>
        /// The lists a drawing offers to insert content with, in one: its layers, linetypes, plot styles and
        /// lineweights, in that order (each as the route of its own gives it).
        /// </summary>
        public List<List<string>> GetProps(string filename)
        {
            return ReadDrawing(filename, (tr, db) => new List<List<string>>
            {
                ReadLayers(tr, db),
                util.GetLineTypes(tr, db),
                ReadPlotStyles(tr, db),
                ReadLineWeights(tr, db)
            });
        }

        /// <summary>
        /// The name, linetype, lineweight and colour of every layer of the drawing file.
        /// </summary>
        public List<CmsAcadLayerProps> GetLayerProps(string filename)
        {
            return ReadDrawing(filename, (tr, db) => layerTools.GetLayerProps(tr, db, filename));
        }

        /// <summary>
        /// The names of the layers of the drawing file.
        /// </summary>
        public List<string> GetLayers(string filename)
        {
            return ReadDrawing(filename, ReadLayers);
        }

        /// <summary>
        /// The names of the linetypes of the drawing file (ByBlock and ByLayer among them).
        /// </summary>
        public List<string> GetLinetypes(string filename)
        {
            return ReadDrawing(filename, (tr, db) => util.GetLineTypes(tr, db));
        }

        /// <summary>
        /// The names of the plot styles of the drawing file (its plot style name dictionary).
        /// </summary>
        public List<string> GetPlotStyles(string filename)
        {
            return ReadDrawing(filename, ReadPlotStyles);
        }

        /// <summary>
        /// The lineweights that the layers of the drawing file use, by name (e.g. "LineWeight025", "ByLineWeightDefault").
        /// </summary>
        public List<string> GetLineWeights(string filename)
        {
            return ReadDrawing(filename, ReadLineWeights);
        }

        /// <summary>
        /// Every element of the drawing file that HIVE CMS can take: its blocks (with their insert data), its
        /// Civil 3D assemblies and its Civil 3D styles. A block or assembly that cannot be read is reported in
        /// ErrorResponses instead.
        /// </summary>
        public AcadElementsFromDwg GetElements(string filename)
        {
            var elements = new AcadElementsFromDwg();

            int version = GetDwgVersion(filename);
            int measurement = AcadApplicationExtensions.ReadDrawingMeasurementSystem(filename);

            ReadDrawing(filename, (tr, db) =>
            {
                foreach (BlockTableRecord btr in ReadBlocks(tr, db))
                {
                    try
                    {
                        BlockInsertData block = ReadBlockInsertData(tr, db, btr, filename);
                        block.Version = version;
                        block.SystemMeasure = measurement;
                        elements.AddBlocks(new Tuple<BlockInsertData, Response>(block, null));
                    }
                    catch (Exception ex)
                    {
                        elements.AddBlocks(new Tuple<BlockInsertData, Response>(null, new Response()
                        {
                            Type = ResponseType.Failure,
                            Message = $"Block {btr.Name} of {filename} cannot be read: {ex.Message}"
                        }));
                    }
                }

                CivilDocument civilDoc = CivilDocument.GetCivilDocument(db);
                foreach (ObjectId assemblyId in civilDoc.AssemblyCollection)
                {
                    CivilDb.Assembly assembly = tr.GetObject(assemblyId, OpenMode.ForRead) as CivilDb.Assembly;
                    try
                    {
                        AssemblyInsertData assemblyData = ReadAssemblyInsertData(tr, assembly, filename);
                        assemblyData.Version = version;
                        elements.AddAssemblies(new Tuple<AssemblyInsertData, Response>(assemblyData, null));
                    }
                    catch (Exception ex)
                    {
                        elements.AddAssemblies(new Tuple<AssemblyInsertData, Response>(null, new Response()
                        {
                            Type = ResponseType.Failure,
                            Message = $"Assembly {assembly?.Name} of {filename} cannot be read: {ex.Message}"
                        }));
                    }
                }

                elements.AddStyles(Civil3DStyleBuilder.GetC3DStyleDetails(tr, civilDoc));

                return elements;
            });

            return elements;
        }

        /// <summary>
        /// The insert data of a block of the drawing file, as an instance of it has it (the first reference to
        /// it in a layout, else a new reference with the drawing's defaults); null when the drawing has no such
        /// block.
        /// </summary>
        public BlockInsertData GetBlockInsertDataFromInstance(string blockname, string filename)
        {
            BlockInsertData data = ReadDrawing(filename, (tr, db) => ReadBlockInsertData(tr, db, blockname, filename));
            if (data != null)
            {
                data.Version = GetDwgVersion(filename);
                data.SystemMeasure = AcadApplicationExtensions.ReadDrawingMeasurementSystem(filename);
            }

            return data;
        }

        /// <summary>
        /// The insert data of a block of the active drawing, as an instance of it has it; null when there is no
        /// active drawing or it has no such block.
        /// </summary>
        public BlockInsertData GetBlockInsertDataFromInstance(string blockname)
        {
            AcadDocument doc = AcadApp.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return null;
            }

            BlockInsertData data = ReadActiveDrawing(doc, (tr, db) => ReadBlockInsertData(tr, db, blockname, doc.Name));
            if (data != null)
            {
                // No file path means the active drawing.
                data.Version = GetCurrentDwgVersion();
                data.SystemMeasure = AcadApplicationExtensions.ReadDrawingMeasurementSystem(null);
            }

            return data;
        }

        /// <summary>
        /// The insert data of the drawing file as a whole, inserted as a block named after the file: its
        /// version, measurement system, units and thumbnail.
        /// </summary>
        public BlockInsertData GetBlockInsertDataFromDrawing(string filename)
        {
            var data = new BlockInsertData();
            data.Name = FileUtils.GetNameOnlyWithoutExtension(filename);
            data.BlockName = data.Name;
            data.SourceFile = filename;
            data.Version = GetDwgVersion(filename);
            data.SystemMeasure = AcadApplicationExtensions.ReadDrawingMeasurementSystem(filename);
            // Insert units come from the source drawing. Undefined units give 0.
            data.InsertUnits = AcadApplicationExtensions.GetBlockInsertUnits(filename);
            data.PreviewImage = ReadDrawing(filename, (tr, db) => ToBmpBytes(db.ThumbnailBitmap));

            return data;
        }

        /// <summary>
        /// The thumbnails (preview icons) of the blocks of the drawing file, one item a block (its ImageBytes
        /// null when the block has no preview icon).
        /// </summary>
        public List<AcadElementData> GetThumbNails(string filename)
        {
            return ReadDrawing(filename, (tr, db) => ReadBlocks(tr, db).Select(btr => ToThumbnail(btr, filename)).ToList());
        }

        /// <summary>
        /// The thumbnail (preview icon) of a block of the drawing file; null when the drawing has no such block.
        /// </summary>
        public AcadElementData GetThumbNail(string filename, string blockname)
        {
            return ReadDrawing(filename, (tr, db) =>
            {
                BlockTableRecord btr = FindBlock(tr, db, blockname);
                return btr == null ? null : ToThumbnail(btr, filename);
            });
        }

        /// <summary>
        /// The dynamic properties of a block of the drawing file, with the values of an instance of it (the
        /// first reference to it in a layout, else a new reference with the block's defaults); empty for a block
        /// that is not dynamic, null when the drawing has no such block.
        /// </summary>
        public IList<AcadPropertyBag> GetDynamicPropertiesFromInstance(string filename, string blockname)
        {
            return ReadDrawing(filename, (tr, db) => ReadDynamicProperties(tr, db, blockname));
        }

        /// <summary>
        /// The dynamic properties of a block of the active drawing, with the values of an instance of it; null
        /// when there is no active drawing or it has no such block.
        /// </summary>
        public IList<AcadPropertyBag> GetDynamicPropertiesFromInstance(string blockname)
        {
            AcadDocument doc = AcadApp.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return null;
            }

            return ReadActiveDrawing(doc, (tr, db) => ReadDynamicProperties(tr, db, blockname));
        }

        /// <summary>
        /// If the drawing file references itself when it is inserted as a block: it has a block of its own
        /// file's name, so the block the insert makes would contain itself.
        /// </summary>
        public bool CheckIfSelfReferencedDwg(string filename)
        {
            string blockname = FileUtils.GetNameOnlyWithoutExtension(filename);

            return ReadDrawing(filename, (tr, db) => FindBlock(tr, db, blockname) != null);
        }

        #region Reading

        /// <summary>
        /// Reads the drawing file into a side database and reads it in a transaction. The transaction is
        /// aborted, so what the reading added (a temporary block reference) is dropped with the database.
        /// </summary>
        private static T ReadDrawing<T>(string filename, Func<Transaction, Database, T> read)
        {
            using (Database db = new Database(false, true))
            {
                db.ReadDwgFile(filename, FileOpenMode.OpenForReadAndAllShare, false, null);

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    T result = read(tr, db);
                    tr.Abort();
                    return result;
                }
            }
        }

        /// <summary>
        /// Reads the active drawing in a transaction that is aborted, so the drawing is left as it was (the
        /// document is locked, as a temporary block reference may be added while reading).
        /// </summary>
        private static T ReadActiveDrawing<T>(AcadDocument doc, Func<Transaction, Database, T> read)
        {
            using (doc.LockDocument())
            {
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    T result = read(tr, doc.Database);
                    tr.Abort();
                    return result;
                }
            }
        }

        private static List<string> ReadLayers(Transaction tr, Database db)
        {
            List<string> ret = new List<string>();

            LayerTable acLyrTbl = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
            foreach (ObjectId acObjId in acLyrTbl)
            {
                LayerTableRecord acLyrTblRec = tr.GetObject(acObjId, OpenMode.ForRead) as LayerTableRecord;
                ret.Add(acLyrTblRec.Name);
            }

            return ret;
        }

        private static List<string> ReadPlotStyles(Transaction tr, Database db)
        {
            List<string> ret = new List<string>();

            DBDictionary psDict = tr.GetObject(db.PlotStyleNameDictionaryId, OpenMode.ForRead) as DBDictionary;
            foreach (DBDictionaryEntry entry in psDict)
            {
                ret.Add(entry.Key);
            }

            return ret;
        }

        /// <summary>
        /// The lineweights the layers use, each once, from the thinnest (ByLineWeightDefault, ByBlock and ByLayer
        /// come first).
        /// </summary>
        private static List<string> ReadLineWeights(Transaction tr, Database db)
        {
            List<LineWeight> lineWeights = new List<LineWeight>();

            LayerTable acLyrTbl = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
            foreach (ObjectId acObjId in acLyrTbl)
            {
                LayerTableRecord acLyrTblRec = tr.GetObject(acObjId, OpenMode.ForRead) as LayerTableRecord;
                if (!lineWeights.Contains(acLyrTblRec.LineWeight))
                {
                    lineWeights.Add(acLyrTblRec.LineWeight);
                }
            }

            return lineWeights.OrderBy(lw => (int)lw).Select(lw => lw.ToString()).ToList();
        }

        /// <summary>
        /// The blocks of the drawing that can be inserted: not model or paper space, not anonymous.
        /// </summary>
        private static List<BlockTableRecord> ReadBlocks(Transaction tr, Database db)
        {
            List<BlockTableRecord> blocks = new List<BlockTableRecord>();

            BlockTable blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            foreach (ObjectId btrId in blockTable)
            {
                BlockTableRecord btr = tr.GetObject(btrId, OpenMode.ForRead) as BlockTableRecord;
                if (!btr.IsLayout && !btr.IsAnonymous)
                {
                    blocks.Add(btr);
                }
            }

            return blocks;
        }

        /// <summary>
        /// The block of that name (ignoring case), or null.
        /// </summary>
        private static BlockTableRecord FindBlock(Transaction tr, Database db, string blockname)
        {
            if (string.IsNullOrWhiteSpace(blockname))
            {
                return null;
            }

            BlockTable blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            if (!blockTable.Has(blockname))
            {
                return null;
            }

            return tr.GetObject(blockTable[blockname], OpenMode.ForRead) as BlockTableRecord;
        }

        /// <summary>
        /// An instance of the block: the first reference to it (or, for a dynamic block, to a copy of it) in model
        /// space or a paper space layout; else a new reference at the origin appended to model space, which the
        /// caller's aborted transaction drops again.
        /// </summary>
        private static BlockReference GetInstance(Transaction tr, Database db, BlockTableRecord btr)
        {
            BlockTable blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            foreach (ObjectId spaceId in blockTable)
            {
                BlockTableRecord space = tr.GetObject(spaceId, OpenMode.ForRead) as BlockTableRecord;
                if (!space.IsLayout)
                {
                    continue;
                }

                foreach (ObjectId objId in space)
                {
                    // A reference whose dynamic properties were changed is to an anonymous copy of the
                    // block; DynamicBlockTableRecord gives the block it was made from.
                    BlockReference br = tr.GetObject(objId, OpenMode.ForRead) as BlockReference;
                    if (br != null && br.DynamicBlockTableRecord == btr.ObjectId)
                    {
                        return br;
                    }
                }
            }

            BlockTableRecord modelSpace = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
            BlockReference instance = new BlockReference(Point3d.Origin, btr.ObjectId);
            modelSpace.AppendEntity(instance);
            tr.AddNewlyCreatedDBObject(instance, true);

            return instance;
        }

        private BlockInsertData ReadBlockInsertData(Transaction tr, Database db, string blockname, string sourceFile)
        {
            BlockTableRecord btr = FindBlock(tr, db, blockname);

            return btr == null ? null : ReadBlockInsertData(tr, db, btr, sourceFile);
        }

        /// <summary>
        /// The insert data of a block as an instance of it has it: its scale, rotation (in degrees), units,
        /// layer, colour, linetype, lineweight, plot style and dynamic property values, with the block's preview
        /// icon.
        /// </summary>
        private BlockInsertData ReadBlockInsertData(Transaction tr, Database db, BlockTableRecord btr, string sourceFile)
        {
            BlockReference br = GetInstance(tr, db, btr);

            var data = new BlockInsertData();
            data.Name = btr.Name;
            data.BlockName = btr.Name;
            data.SourceFile = sourceFile;
            data.ScaleFactor = br.ScaleFactors.X;
            data.ScaleFactorY = br.ScaleFactors.Y;
            data.ScaleFactorZ = br.ScaleFactors.Z;
            data.Rotation = br.Rotation * 180.0 / Math.PI;
            data.InsertUnits = (int)br.BlockUnit;
            data.LayerName = br.Layer;
            data.ColorName = CommonUtils.ToColorName(br.Color);
            data.LineTypeName = br.Linetype;
            data.LineWeightName = br.LineWeight.ToString();
            data.PlotStyle = br.PlotStyleName;
            data.DynamicProperties = ReadDynamicProperties(br);
            data.PreviewImage = ToBmpBytes(btr.PreviewIcon);

            return data;
        }

        private static List<AcadPropertyBag> ReadDynamicProperties(Transaction tr, Database db, string blockname)
        {
            BlockTableRecord btr = FindBlock(tr, db, blockname);

            return btr == null ? null : ReadDynamicProperties(GetInstance(tr, db, btr));
        }

        /// <summary>
        /// The dynamic properties of a block reference that can be set (read-only ones, such as a block's
        /// origin, are left out), with the reference's values as text and the values each allows.
        /// </summary>
        private static List<AcadPropertyBag> ReadDynamicProperties(BlockReference br)
        {
            List<AcadPropertyBag> bags = new List<AcadPropertyBag>();
            if (!br.IsDynamicBlock)
            {
                return bags;
            }

            int index = 0;
            foreach (DynamicBlockReferenceProperty prop in br.DynamicBlockReferencePropertyCollection)
            {
                if (prop.ReadOnly)
                {
                    continue;
                }

                object[] allowedValues = prop.GetAllowedValues();

                bags.Add(new AcadPropertyBag()
                {
                    Name = prop.PropertyName,
                    Index = index++,
                    Value = Convert.ToString(prop.Value),
                    ValueType = ToGroupCode(prop.PropertyTypeCode),
                    Options = (allowedValues != null && allowedValues.Length > 0) ? allowedValues.Select(v => Convert.ToString(v)).ToList() : null
                });
            }

            return bags;
        }

        /// <summary>
        /// The DXF group code of the values of a kind (a DwgDataType), as the property bags read from palette
        /// tools carry it: 1 text, 10 point, 40 real, 70 16-bit, 90 32-bit, 160 64-bit, 280 8-bit integer, 320
        /// handle; 0 for none.
        /// </summary>
        private static int ToGroupCode(short propertyTypeCode)
        {
            switch ((DwgDataType)propertyTypeCode)
            {
                case DwgDataType.Text:
                    return 1;
                case DwgDataType.Dwg3Real:
                    return 10;
                case DwgDataType.Real:
                    return 40;
                case DwgDataType.Int16:
                    return 70;
                case DwgDataType.Int32:
                    return 90;
                case DwgDataType.Int64:
                    return 160;
                case DwgDataType.Int8:
                    return 280;
                case DwgDataType.Handle:
                    return 320;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The Civil 3D assembly as HIVE CMS inserts it: its name, type and subassemblies (as "group|subassembly").
        /// </summary>
        private static AssemblyInsertData ReadAssemblyInsertData(Transaction tr, CivilDb.Assembly assembly, string sourceFile)
        {
            var data = new AssemblyInsertData();
            data.Name = assembly.Name;
            data.SourceFile = sourceFile;
            data.Type = assembly.Type.ToString();

            foreach (CivilDb.AssemblyGroup group in assembly.Groups)
            {
                foreach (ObjectId subassemblyId in group.GetSubassemblyIds())
                {
                    if (!subassemblyId.IsEffectivelyErased && !subassemblyId.IsErased && subassemblyId.IsValid)
                    {
                        CivilDb.Subassembly sub = tr.GetObject(subassemblyId, OpenMode.ForRead) as CivilDb.Subassembly;
                        if (sub != null)
                        {
                            data.Subassemblies.Add(group.Name + "|" + ((CivilDb.Entity)sub).Name);
                        }
                    }
                }
            }

            return data;
        }

        private static AcadElementData ToThumbnail(BlockTableRecord btr, string filename)
        {
            return new AcadElementData()
            {
                Name = btr.Name,
                Path = filename,
                ImageBytes = ToBmpBytes(btr.PreviewIcon)
            };
        }

        /// <summary>
        /// The image as a BMP, as the thumbnails of drawings are given; null for no image.
        /// </summary>
        private static byte[] ToBmpBytes(Bitmap image)
        {
            if (image == null)
            {
                return null;
            }

            using (image)
            {
                using (var memoryStream = new MemoryStream())
                {
                    image.Save(memoryStream, ImageFormat.Bmp);
                    return memoryStream.ToArray();
                }
            }
        }

        #endregion
    }
}
