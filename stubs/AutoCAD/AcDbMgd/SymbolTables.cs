// Stand-in for AutoCAD's symbol tables (AcDbMgd.dll), written for this project: a table's records are the objects it
// owns, found by name without regard to case.
using System;
using System.Collections;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A table of named records; enumerating it gives the records' ids.
    /// </summary>
    public abstract class SymbolTable : DBObject, IEnumerable
    {
        public ObjectId this[string key]
        {
            get
            {
                var id = Find(key);
                if (id.IsNull) { throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, "No record named " + key); }
                return id;
            }
        }

        public bool Has(string key) => !Find(key).IsNull;

        /// <summary>
        /// Adds a new record, which gets its id; a record of the same name must not be there already.
        /// </summary>
        public ObjectId Add(SymbolTableRecord value)
        {
            if (value == null) { throw new ArgumentNullException(nameof(value)); }
            if (Database == null) { throw new Runtime.Exception(Runtime.ErrorStatus.NoDatabase, "The table is not in a drawing."); }
            if (!value.ObjectId.IsNull) { throw new Runtime.Exception(Runtime.ErrorStatus.AlreadyInDb, "The record is in a drawing already."); }
            if (!Accepts(value)) { throw new Runtime.Exception(Runtime.ErrorStatus.WrongObjectType, value.GetType().Name + " is not a record of " + GetType().Name); }
            if (string.IsNullOrWhiteSpace(value.Name)) { throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "A record needs a name."); }
            if (Has(value.Name)) { throw new Runtime.Exception(Runtime.ErrorStatus.DuplicateRecordName, "There is a record named " + value.Name + " already."); }
            value.OwnerId = ObjectId;
            var id = Database.Add(value);
            value.Added();
            return id;
        }

        public IEnumerator GetEnumerator() => Records().Select(r => r.ObjectId).ToList().GetEnumerator();

        internal ObjectId Find(string key) =>
            Records().FirstOrDefault(r => string.Equals(r.Name, key, StringComparison.OrdinalIgnoreCase))?.ObjectId ?? ObjectId.Null;

        internal System.Collections.Generic.IEnumerable<SymbolTableRecord> Records() => Owned().OfType<SymbolTableRecord>();

        internal abstract bool Accepts(SymbolTableRecord record);
    }

    /// <summary>
    /// A named record of a symbol table.
    /// </summary>
    public abstract class SymbolTableRecord : DBObject
    {
        public string Name
        {
            get { return Get(nameof(Name), string.Empty); }
            set
            {
                if (string.IsNullOrWhiteSpace(value)) { throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "A record needs a name."); }
                var owner = OwnerId;
                if (!owner.IsNull && owner.Database.GetObjectOf(owner, true) is SymbolTable table)
                {
                    var other = table.Find(value);
                    if (!other.IsNull && other != ObjectId) { throw new Runtime.Exception(Runtime.ErrorStatus.DuplicateRecordName, "There is a record named " + value + " already."); }
                }
                Set(nameof(Name), value);
            }
        }

        /// <summary>
        /// Called once the record is in its table (to give it the drawing's defaults).
        /// </summary>
        internal virtual void Added()
        {
        }
    }

    public class LinetypeTable : SymbolTable
    {
        internal override bool Accepts(SymbolTableRecord record) => record is LinetypeTableRecord;
    }

    public class LinetypeTableRecord : SymbolTableRecord
    {
        internal const string ByLayerName = "ByLayer";
        internal const string ByBlockName = "ByBlock";
        internal const string ContinuousName = "Continuous";
    }

    public class LayerTable : SymbolTable
    {
        internal override bool Accepts(SymbolTableRecord record) => record is LayerTableRecord;
    }

    /// <summary>
    /// A layer: white, Continuous and the default lineweight unless set otherwise.
    /// </summary>
    public class LayerTableRecord : SymbolTableRecord
    {
        public Color Color
        {
            get { return Get(nameof(Color), Color.FromColorIndex(ColorMethod.ByAci, 7)); }
            set { Set(nameof(Color), value ?? throw new ArgumentNullException(nameof(value))); }
        }

        public ObjectId LinetypeObjectId
        {
            get { return GetRef(nameof(LinetypeObjectId)); }
            set { SetRef(nameof(LinetypeObjectId), value); }
        }

        public LineWeight LineWeight
        {
            get { return Get(nameof(LineWeight), LineWeight.ByLineWeightDefault); }
            set { Set(nameof(LineWeight), value); }
        }

        public ObjectId PlotStyleNameId
        {
            get { return GetRef(nameof(PlotStyleNameId)); }
            set { SetRef(nameof(PlotStyleNameId), value); }
        }

        public Transparency Transparency
        {
            get { return Get(nameof(Transparency), new Transparency(255)); }
            set { Set(nameof(Transparency), value); }
        }

        internal override void Added()
        {
            if (LinetypeObjectId.IsNull && !Database.LinetypeTableId.IsNull)
            {
                var continuous = ((LinetypeTable)Database.GetObjectOf(Database.LinetypeTableId)).Find(LinetypeTableRecord.ContinuousName);
                if (!continuous.IsNull) { LinetypeObjectId = continuous; }
            }
        }
    }

    public class BlockTable : SymbolTable
    {
        internal override bool Accepts(SymbolTableRecord record) => record is BlockTableRecord;
    }

    /// <summary>
    /// A block definition (or model or paper space): its entities, in the order they were appended.
    /// </summary>
    public partial class BlockTableRecord : SymbolTableRecord, IEnumerable
    {
        public static string ModelSpace => "*Model_Space";

        public static string PaperSpace => "*Paper_Space";

        public bool IsLayout => string.Equals(Name, ModelSpace, StringComparison.OrdinalIgnoreCase) || Name.StartsWith(PaperSpace, StringComparison.OrdinalIgnoreCase);

        public bool IsAnonymous => Name.StartsWith("*", StringComparison.Ordinal) && !IsLayout;

        /// <summary>
        /// Layouts are NotApplicable; other blocks are not annotative unless made so.
        /// </summary>
        public AnnotativeStates Annotative
        {
            get { return Get(nameof(Annotative), IsLayout ? AnnotativeStates.NotApplicable : AnnotativeStates.False); }
            set { Set(nameof(Annotative), value); }
        }

        /// <summary>
        /// A block with dynamic parameters (only drawings read from files have them: the stand-in cannot author them).
        /// </summary>
        public bool IsDynamicBlock => Owned().OfType<DynamicBlockParameter>().Any();

        public bool HasAttributeDefinitions => Owned().OfType<AttributeDefinition>().Any();

        /// <summary>
        /// The units the block was drawn in (the source drawing's units for a drawing inserted as a block).
        /// </summary>
        internal UnitsValue Units
        {
            get { return Get(nameof(Units), UnitsValue.Undefined); }
            set { Set(nameof(Units), value); }
        }

        /// <summary>
        /// Adds an entity to the block; it gets its id and the drawing's current layer, color, linetype and
        /// lineweight where it has none of its own.
        /// </summary>
        public ObjectId AppendEntity(Entity entity)
        {
            if (entity == null) { throw new ArgumentNullException(nameof(entity)); }
            if (Database == null) { throw new Runtime.Exception(Runtime.ErrorStatus.NoDatabase, "The block is not in a drawing."); }
            if (!entity.ObjectId.IsNull) { throw new Runtime.Exception(Runtime.ErrorStatus.AlreadyInDb, "The entity is in a drawing already."); }
            entity.OwnerId = ObjectId;
            entity.SetDatabaseDefaults(Database);
            var id = Database.Add(entity);
            entity.Appended();
            return id;
        }

        public IEnumerator GetEnumerator() => Entities().Select(e => e.ObjectId).ToList().GetEnumerator();

        internal System.Collections.Generic.IEnumerable<Entity> Entities() => Owned().OfType<Entity>();

        internal System.Collections.Generic.IEnumerable<DynamicBlockParameter> Parameters() => Owned().OfType<DynamicBlockParameter>();
    }

    /// <summary>
    /// A view: what the editor shows (kept in memory; the stand-in has no view table).
    /// </summary>
    public class ViewTableRecord : SymbolTableRecord
    {
        public Vector3d ViewDirection { get; set; } = Vector3d.ZAxis;

        public Point3d Target { get; set; } = Point3d.Origin;

        public double ViewTwist { get; set; }

        public Point2d CenterPoint { get; set; } = Point2d.Origin;

        public double Height { get; set; } = 1;

        public double Width { get; set; } = 1;
    }
}
