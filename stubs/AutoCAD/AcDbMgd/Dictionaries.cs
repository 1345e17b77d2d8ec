// Stand-in for AutoCAD's dictionaries (AcDbMgd.dll), written for this project: a dictionary owns its entries and keeps
// each entry's key as a ref to it, so both are saved in the drawing file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// Objects by key (keys are compared without regard to case); enumerating it gives its entries by key.
    /// </summary>
    public class DBDictionary : DBObject, IEnumerable
    {
        private const string EntryPrefix = "Entry:";

        public int Count => Entries().Count();

        public bool Contains(string entryName) => !Find(entryName).IsNull;

        public ObjectId GetAt(string entryName)
        {
            var id = Find(entryName);
            if (id.IsNull) { throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, "No entry " + entryName); }
            return id;
        }

        /// <summary>
        /// Adds a new object under the key (the object there before is erased); the object gets its id.
        /// </summary>
        public ObjectId SetAt(string searchKey, DBObject newValue)
        {
            if (newValue == null) { throw new ArgumentNullException(nameof(newValue)); }
            if (string.IsNullOrEmpty(searchKey)) { throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "An entry needs a key."); }
            if (Database == null) { throw new Runtime.Exception(Runtime.ErrorStatus.NoDatabase, "The dictionary is not in a drawing."); }
            if (!newValue.ObjectId.IsNull) { throw new Runtime.Exception(Runtime.ErrorStatus.AlreadyInDb, "The object is in a drawing already."); }
            var old = KeyOf(searchKey);
            if (old != null)
            {
                Database.GetObjectOf(GetRef(EntryPrefix + old), true).Erase();
                Refs.Remove(EntryPrefix + old);
            }
            newValue.OwnerId = ObjectId;
            var id = Database.Add(newValue);
            SetEntry(searchKey, id);
            return id;
        }

        public IEnumerator GetEnumerator() => Entries().Select(e => new DBDictionaryEntry(e.Key, e.Value)).ToList().GetEnumerator();

        internal ObjectId Find(string key)
        {
            var found = KeyOf(key);
            return found == null ? ObjectId.Null : GetRef(EntryPrefix + found);
        }

        /// <summary>
        /// The key as the dictionary spells it, or null when there is no such entry.
        /// </summary>
        internal string KeyOf(string key) => key == null ? null : Entries().Select(e => e.Key).FirstOrDefault(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The key of the entry that is the object, or null.
        /// </summary>
        internal string KeyOf(ObjectId id) => Entries().Where(e => e.Value == id).Select(e => e.Key).FirstOrDefault();

        internal void SetEntry(string key, ObjectId id) => SetRef(EntryPrefix + key, id);

        private IEnumerable<KeyValuePair<string, ObjectId>> Entries()
        {
            var database = Database;
            if (database == null) { return Enumerable.Empty<KeyValuePair<string, ObjectId>>(); }
            return Refs.Where(r => r.Key.StartsWith(EntryPrefix, StringComparison.Ordinal) && database.Objects.TryGetValue(r.Value, out var o) && !o.IsErased)
                .Select(r => new KeyValuePair<string, ObjectId>(r.Key.Substring(EntryPrefix.Length), new ObjectId(database, r.Value)))
                .OrderBy(e => e.Key, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }
    }

    public struct DBDictionaryEntry
    {
        internal DBDictionaryEntry(string key, ObjectId value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }

        public ObjectId Value { get; }
    }

    /// <summary>
    /// An entry that only has its key (as the plot style names are).
    /// </summary>
    internal sealed class PlaceHolder : DBObject
    {
    }
}
