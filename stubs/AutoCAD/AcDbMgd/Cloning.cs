// Stand-in for AutoCAD's object copying between drawings (AcDbMgd.dll), written for this project: copies get new
// handles, what an object owns is copied with it, and its refs are remapped to the copies or, for the layers,
// linetypes, blocks and dictionary entries it uses, to those of the same name in the other drawing (copied over when
// that drawing has none).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DuplicateRecordCloning
    {
        Ignore = 1,
        Replace = 2
    }

    public class ObjectIdCollection : IEnumerable
    {
        private readonly List<ObjectId> _ids = new List<ObjectId>();

        public ObjectIdCollection()
        {
        }

        public ObjectIdCollection(ObjectId[] values)
        {
            _ids.AddRange(values ?? throw new ArgumentNullException(nameof(values)));
        }

        public int Count => _ids.Count;

        public ObjectId this[int index] => _ids[index];

        public int Add(ObjectId value)
        {
            _ids.Add(value);
            return _ids.Count - 1;
        }

        public bool Contains(ObjectId value) => _ids.Contains(value);

        public void Clear() => _ids.Clear();

        public IEnumerator GetEnumerator() => _ids.ToList().GetEnumerator();
    }

    /// <summary>
    /// Which object of the source drawing became which of the destination drawing in a copy.
    /// </summary>
    public class IdMapping
    {
        internal readonly Dictionary<long, ObjectId> Map = new Dictionary<long, ObjectId>();
    }

    /// <summary>
    /// Copies objects (with what they own) from one drawing into another or the same one, then remaps their refs.
    /// </summary>
    internal sealed class ObjectCloner
    {
        private readonly Database _source;
        private readonly Database _destination;
        private readonly Dictionary<long, ObjectId> _map;
        private readonly List<KeyValuePair<DBObject, DBObject>> _copies = new List<KeyValuePair<DBObject, DBObject>>();

        internal ObjectCloner(Database source, Database destination, Dictionary<long, ObjectId> map = null)
        {
            _source = source;
            _destination = destination;
            _map = map ?? new Dictionary<long, ObjectId>();
        }

        /// <summary>
        /// A copy of the object and of what it owns, added to the destination under the owner; its refs still point
        /// into the source until Translate.
        /// </summary>
        internal DBObject Clone(DBObject source, ObjectId owner)
        {
            var copy = (DBObject)Activator.CreateInstance(source.GetType(), true);
            CopyData(source, copy);
            copy.OwnerId = owner;
            _destination.Add(copy);
            Copied(source, copy);
            return copy;
        }

        /// <summary>
        /// Makes an object of the destination the copy of a source object: its content and what it owns are replaced.
        /// </summary>
        internal void Replace(DBObject source, DBObject target)
        {
            foreach (var owned in target.Owned()) { owned.Erase(); }
            var owner = target.OwnerId;
            CopyData(source, target);
            target.Refs.Remove(nameof(DBObject.OwnerId));
            target.OwnerId = owner;
            Copied(source, target);
        }

        internal void MapTo(ObjectId source, ObjectId destination) => _map[source.HandleValue] = destination;

        /// <summary>
        /// The object of the destination that stands for a source object of the same name: a record of the same name
        /// in the corresponding table, an entry of the same key in the corresponding dictionary.
        /// </summary>
        internal ObjectId Counterpart(DBObject source, DBObject destinationOwner)
        {
            if (destinationOwner is SymbolTable table && source is SymbolTableRecord record) { return table.Find(record.Name); }
            if (destinationOwner is DBDictionary dictionary && !source.OwnerId.IsNull && _source.GetObjectOf(source.OwnerId, true) is DBDictionary sourceDictionary)
            {
                var key = sourceDictionary.KeyOf(source.ObjectId);
                return key == null ? ObjectId.Null : dictionary.Find(key);
            }
            return ObjectId.Null;
        }

        /// <summary>
        /// Points the copies' refs at the copies, or at the destination's objects that stand for the source's.
        /// </summary>
        internal void Translate()
        {
            for (int i = 0; i < _copies.Count; i++)
            {
                var copy = _copies[i].Value;
                foreach (var name in copy.Refs.Keys.Where(k => k != nameof(DBObject.OwnerId)).ToList())
                {
                    var mapped = Map(new ObjectId(_source, copy.Refs[name]));
                    if (mapped.IsNull) { copy.Refs.Remove(name); } else { copy.Refs[name] = mapped.HandleValue; }
                }
            }
        }

        private static void CopyData(DBObject source, DBObject copy)
        {
            copy.Values.Clear();
            foreach (var value in source.Values) { copy.Values[value.Key] = value.Value; }
            copy.Refs.Clear();
            foreach (var reference in source.Refs.Where(r => r.Key != nameof(DBObject.OwnerId))) { copy.Refs[reference.Key] = reference.Value; }
        }

        private void Copied(DBObject source, DBObject copy)
        {
            _map[source.ObjectId.HandleValue] = copy.ObjectId;
            _copies.Add(new KeyValuePair<DBObject, DBObject>(source, copy));
            foreach (var owned in source.Owned()) { Clone(owned, copy.ObjectId); }
        }

        private ObjectId Map(ObjectId source)
        {
            if (_map.TryGetValue(source.HandleValue, out var mapped)) { return mapped; }
            if (_source == _destination) { return source; }
            if (!_source.Objects.TryGetValue(source.HandleValue, out var sourceObject) || sourceObject.IsErased || sourceObject is DatabaseHeader) { return ObjectId.Null; }

            var root = _source.RootNameOf(source);
            if (root != null)
            {
                var destinationRoot = _destination.RootId(root);
                if (!destinationRoot.IsNull) { _map[source.HandleValue] = destinationRoot; }
                return destinationRoot;
            }

            var owner = sourceObject.OwnerId;
            var destinationOwnerId = owner.IsNull ? ObjectId.Null : Map(owner);
            if (destinationOwnerId.IsNull) { return ObjectId.Null; }
            var destinationOwner = _destination.GetObjectOf(destinationOwnerId, true);
            var counterpart = Counterpart(sourceObject, destinationOwner);
            if (!counterpart.IsNull)
            {
                _map[source.HandleValue] = counterpart;
                return counterpart;
            }
            var key = _source.GetObjectOf(owner, true) is DBDictionary sourceDictionary ? sourceDictionary.KeyOf(source) : null;
            var copy = Clone(sourceObject, destinationOwnerId);
            if (key != null && destinationOwner is DBDictionary destinationDictionary) { destinationDictionary.SetEntry(key, copy.ObjectId); }
            return copy.ObjectId;
        }
    }

    public partial class Database
    {
        /// <summary>
        /// Copies objects of this drawing into the owner (a table, block or dictionary) of another drawing. A record or
        /// entry of the same name there is kept (Ignore) or takes the copied content (Replace), so what uses it gets
        /// the copy.
        /// </summary>
        public void WblockCloneObjects(ObjectIdCollection identifiers, ObjectId id, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation)
        {
            if (identifiers == null) { throw new ArgumentNullException(nameof(identifiers)); }
            if (mapping == null) { throw new ArgumentNullException(nameof(mapping)); }
            if (id.IsNull) { throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectId, "No owner to copy into."); }
            var destination = id.Database;
            var owner = destination.GetObjectOf(id);
            var cloner = new ObjectCloner(this, destination, mapping.Map);
            foreach (ObjectId sourceId in identifiers)
            {
                if (sourceId.Database != this) { throw new Runtime.Exception(Runtime.ErrorStatus.WrongDatabase, "The object " + sourceId + " is not of the source drawing."); }
                var source = GetObjectOf(sourceId);
                var existing = cloner.Counterpart(source, owner);
                if (existing.IsNull)
                {
                    var key = !source.OwnerId.IsNull && GetObjectOf(source.OwnerId, true) is DBDictionary sourceDictionary ? sourceDictionary.KeyOf(sourceId) : null;
                    var copy = cloner.Clone(source, id);
                    if (key != null && owner is DBDictionary dictionary) { dictionary.SetEntry(key, copy.ObjectId); }
                }
                else if (cloning == DuplicateRecordCloning.Replace)
                {
                    cloner.Replace(source, destination.GetObjectOf(existing));
                }
                else
                {
                    cloner.MapTo(sourceId, existing);
                }
            }
            cloner.Translate();
        }

        /// <summary>
        /// Makes the model space of another drawing a block of this one (a block of that name is redefined), in the
        /// other drawing's units; the layers, linetypes and blocks it uses come along where this drawing lacks them.
        /// </summary>
        public ObjectId Insert(string blockName, Database dataBase, bool preserveSourceDatabase)
        {
            if (dataBase == null) { throw new ArgumentNullException(nameof(dataBase)); }
            if (dataBase == this) { throw new Runtime.Exception(Runtime.ErrorStatus.SelfReference, "A drawing cannot be inserted into itself."); }
            if (string.IsNullOrWhiteSpace(blockName)) { throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The block needs a name."); }
            if (BlockTableId.IsNull || dataBase.CurrentSpaceId.IsNull) { throw new Runtime.Exception(Runtime.ErrorStatus.NoDatabase, "A drawing without blocks."); }

            var table = (BlockTable)GetObjectOf(BlockTableId);
            var existing = table.Find(blockName);
            BlockTableRecord block;
            if (existing.IsNull)
            {
                block = new BlockTableRecord { Name = blockName };
                table.Add(block);
            }
            else
            {
                block = (BlockTableRecord)GetObjectOf(existing);
                if (block.IsLayout) { throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, blockName + " is a layout."); }
                foreach (var owned in block.Owned()) { owned.Erase(); }
            }
            block.Units = dataBase.Insunits;
            block.Annotative = dataBase.AnnotativeDwg ? AnnotativeStates.True : AnnotativeStates.False;

            var sourceSpace = (BlockTableRecord)dataBase.GetObjectOf(dataBase.CurrentSpaceId);
            var cloner = new ObjectCloner(dataBase, this);
            cloner.MapTo(sourceSpace.ObjectId, block.ObjectId);
            foreach (var entity in sourceSpace.Entities().ToList()) { cloner.Clone(entity, block.ObjectId); }
            cloner.Translate();
            return block.ObjectId;
        }
    }
}
