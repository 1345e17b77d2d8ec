using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace TELBEZO.AutoCAD.Storage
{
    /// <summary>
    /// Writes TELBEZO Standards document properties into a drawing's dictionaries, in the caller's transaction (which
    /// the caller commits or aborts).
    /// </summary>
    public class StorageManager : IDisposable
    {
        private readonly Transaction m_transaction;

        /// <param name="key">The caller's key to the standards storage; what the storage library checked it against
        /// is unknown, so it is kept and not checked.</param>
        /// <param name="tr">The transaction the writes are made in.</param>
        /// <param name="dictionaryId">The dictionary the properties are kept under (the named objects dictionary).</param>
        public StorageManager(string key, Transaction tr, ObjectId dictionaryId)
        {
            Key = key;
            m_transaction = tr;
            DictionaryId = dictionaryId;
        }

        public string Key { get; }

        public ObjectId DictionaryId { get; }

        /// <summary>
        /// Writes a text value into the drawing: an xrecord named entry, holding the value, in the dictionary named
        /// hiveNod under the given dictionary (made when it is not there); a value written before under the same entry
        /// is replaced.
        /// </summary>
        public void WriteToDBDictionary(ObjectId dictionaryId, string hiveNod, string entry, string value)
        {
            var dictionary = (DBDictionary)m_transaction.GetObject(dictionaryId, OpenMode.ForWrite);
            DBDictionary hive;
            if (dictionary.Contains(hiveNod))
            {
                hive = (DBDictionary)m_transaction.GetObject(dictionary.GetAt(hiveNod), OpenMode.ForWrite);
            }
            else
            {
                hive = new DBDictionary();
                dictionary.SetAt(hiveNod, hive);
                m_transaction.AddNewlyCreatedDBObject(hive, true);
            }

            using (var data = new ResultBuffer(new TypedValue((int)DxfCode.Text, value)))
            {
                if (hive.Contains(entry) && m_transaction.GetObject(hive.GetAt(entry), OpenMode.ForWrite) is Xrecord written)
                {
                    written.Data = data;
                    return;
                }

                var record = new Xrecord { Data = data };
                hive.SetAt(entry, record);
                m_transaction.AddNewlyCreatedDBObject(record, true);
            }
        }

        /// <summary>
        /// Nothing to release: the transaction is the caller's.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
