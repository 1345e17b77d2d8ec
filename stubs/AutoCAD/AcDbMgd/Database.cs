// Stand-in for AutoCAD's drawing database (AcDbMgd.dll), written for this project: a drawing is a set of objects
// kept in memory, each of a stand-in class with named values (its properties) and the ids it refers to; it is read
// from and saved to the stand-in's own file format (DatabaseFile.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode
    {
        ForRead = 0,
        ForWrite = 1,
        ForNotify = 2
    }

    public struct Handle : IEquatable<Handle>
    {
        public Handle(long value)
        {
            Value = value;
        }

        public long Value { get; }

        public bool Equals(Handle other) => Value == other.Value;

        public override bool Equals(object obj) => obj is Handle other && Equals(other);

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => Value.ToString("X");
    }

    /// <summary>
    /// An object of a database: its handle within that database.
    /// </summary>
    public struct ObjectId : IEquatable<ObjectId>
    {
        internal ObjectId(Database database, long handle)
        {
            Database = database;
            HandleValue = handle;
        }

        internal long HandleValue { get; }

        public static ObjectId Null => default(ObjectId);

        public Database Database { get; }

        public bool IsNull => Database == null;

        public Handle Handle => new Handle(HandleValue);

        public bool IsValid => !IsNull && Database.Objects.ContainsKey(HandleValue);

        public bool IsErased => IsNull || !Database.Objects.TryGetValue(HandleValue, out var o) || o.IsErased;

        public bool IsEffectivelyErased => IsErased;

        public DBObject GetObject(OpenMode mode) => Database.GetObjectOf(this);

        public bool Equals(ObjectId other) => Database == other.Database && HandleValue == other.HandleValue;

        public override bool Equals(object obj) => obj is ObjectId other && Equals(other);

        public override int GetHashCode() => HandleValue.GetHashCode();

        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);

        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);

        public override string ToString() => "(" + HandleValue + ")";
    }

    /// <summary>
    /// A database object: its values by name and the ids it refers to by name.
    /// </summary>
    public class DBObject : IDisposable
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        internal readonly Dictionary<string, long> Refs = new Dictionary<string, long>();

        public ObjectId ObjectId { get; internal set; }

        public Database Database => ObjectId.Database;

        public Handle Handle => ObjectId.Handle;

        public ObjectId OwnerId
        {
            get { return GetRef(nameof(OwnerId)); }
            internal set { SetRef(nameof(OwnerId), value); }
        }

        public bool IsErased { get; internal set; }

        public bool IsWriteEnabled { get; internal set; } = true;

        public void UpgradeOpen() => IsWriteEnabled = true;

        public void DowngradeOpen() => IsWriteEnabled = false;

        public void Erase() => Erase(true);

        /// <summary>
        /// Erases (or unerases) the object; what it owns is erased with it.
        /// </summary>
        public virtual void Erase(bool erasing)
        {
            if (erasing) { foreach (var owned in Owned()) { owned.Erase(true); } }
            IsErased = erasing;
        }

        public void Dispose()
        {
        }

        internal T Get<T>(string name, T otherwise = default(T)) => Values.TryGetValue(name, out var value) && value is T typed ? typed : otherwise;

        internal void Set(string name, object value) => Values[name] = value;

        internal ObjectId GetRef(string name) => Refs.TryGetValue(name, out var handle) && HomeDatabase != null ? new ObjectId(HomeDatabase, handle) : ObjectId.Null;

        internal void SetRef(string name, ObjectId id)
        {
            if (id.IsNull) { Refs.Remove(name); return; }
            if (HomeDatabase == null) { RefDatabase = id.Database; }
            else if (HomeDatabase != id.Database) { throw new Runtime.Exception(Runtime.ErrorStatus.WrongDatabase, "The object and the id are not of the same drawing."); }
            Refs[name] = id.HandleValue;
        }

        /// <summary>
        /// The drawing an object not yet added refers into (set by its first ref), so its refs can be read before it is added.
        /// </summary>
        internal Database RefDatabase { get; set; }

        /// <summary>
        /// The drawing the object is in, or the one it refers into while it is not added yet.
        /// </summary>
        internal Database HomeDatabase => ObjectId.Database ?? RefDatabase;

        /// <summary>
        /// The objects this one owns (whose OwnerId is this object), not erased, in handle order.
        /// </summary>
        internal IEnumerable<DBObject> Owned()
        {
            var database = Database;
            if (database == null) { return Enumerable.Empty<DBObject>(); }
            long handle = ObjectId.HandleValue;
            return database.Objects.Values.Where(o => !o.IsErased && o.Refs.TryGetValue(nameof(OwnerId), out var owner) && owner == handle).ToList();
        }
    }

    /// <summary>
    /// A drawing: its objects by handle, read from a drawing file or made new.
    /// </summary>
    public partial class Database : IDisposable
    {
        internal readonly SortedDictionary<long, DBObject> Objects = new SortedDictionary<long, DBObject>();
        internal long LastHandle = 0x10;

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            if (buildDefaultDrawing) { BuildDefaultDrawing(); }
        }

        public string Filename { get; internal set; } = string.Empty;

        public TransactionManager TransactionManager { get; }

        /// <summary>
        /// Adds an object to the drawing (its id is its new handle).
        /// </summary>
        internal ObjectId Add(DBObject dbObject)
        {
            if (dbObject.RefDatabase != null && dbObject.RefDatabase != this)
            {
                throw new Runtime.Exception(Runtime.ErrorStatus.WrongDatabase, "The object refers to another drawing.");
            }
            var id = new ObjectId(this, ++LastHandle);
            dbObject.ObjectId = id;
            dbObject.RefDatabase = null;
            Objects[id.HandleValue] = dbObject;
            ObjectAppended?.Invoke(this, new ObjectEventArgs(dbObject));
            return id;
        }

        internal DBObject GetObjectOf(ObjectId id) => GetObjectOf(id, false);

        internal DBObject GetObjectOf(ObjectId id, bool openErased)
        {
            if (id.Database != this || !Objects.TryGetValue(id.HandleValue, out var dbObject))
            {
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The object is not in the drawing.");
            }
            if (dbObject.IsErased && !openErased) { throw new Runtime.Exception(Runtime.ErrorStatus.WasErased); }
            return dbObject;
        }

        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int reserved) =>
            Objects.ContainsKey(objHandle.Value) ? new ObjectId(this, objHandle.Value) : ObjectId.Null;

        partial void BuildDefaultDrawing();

        public void Dispose()
        {
        }
    }

    public class TransactionManager
    {
        private readonly Database _database;

        internal TransactionManager(Database database)
        {
            _database = database;
        }

        internal Transaction Top { get; set; }

        public Transaction StartTransaction() => Top = new Transaction(_database, Top);
    }

    /// <summary>
    /// Objects are got and changed inside a transaction; Abort (or Dispose without Commit) restores the drawing as it
    /// was when the transaction started.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly Database _database;
        private readonly Transaction _outer;
        private readonly System.Xml.Linq.XElement _snapshot;
        private bool _ended;

        internal Transaction(Database database, Transaction outer)
        {
            _database = database;
            _outer = outer;
            _snapshot = DatabaseFile.ToXml(database);
        }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false);

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            if (id.IsNull) { throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectId); }
            var dbObject = id.Database.GetObjectOf(id, openErased);
            dbObject.IsWriteEnabled = mode == OpenMode.ForWrite;
            return dbObject;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
        }

        public void Commit()
        {
            End();
        }

        public void Abort()
        {
            End();
            DatabaseFile.Load(_database, _snapshot);
        }

        private void End()
        {
            if (_ended) { return; }
            _ended = true;
            _database.TransactionManager.Top = _outer;
        }

        public void Dispose()
        {
            if (!_ended) { Abort(); }
        }
    }
}
