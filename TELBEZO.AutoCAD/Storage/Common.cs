using System.Linq;
using TELBEZO.AutoCAD.Storage.Models;

namespace TELBEZO.AutoCAD.Storage
{
    /// <summary>
    /// The TELBEZO Standards storage: where each standards document property is kept.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The keys of the standards document properties that the HIVE CMS add-in loads into drawings.
        /// </summary>
        private static readonly string[] Keys = { "TELBEZO_STANDARD_USER", "TELBEZO_STANDARD_COMPANY", "TELBEZO_STANDARD_PROJECT", "DPROJECT", "CPROJECT" };

        /// <summary>
        /// The storage bag of a standards document property, or null for a key the storage does not know.
        /// </summary>
        /// <remarks>
        /// The storage library is not in the repository and the names it gave its dictionaries and entries are unknown:
        /// here both are the key itself (the add-in's IsTELBEZODocumentActive looks for TELBEZO_STANDARD_USER in the
        /// named objects dictionary, which is where that bag's dictionary is made).
        /// </remarks>
        public static StorageBag GetStorageBag(string key)
        {
            if (!Keys.Contains(key)) { return null; }

            return new StorageBag { Key = key, HiveNod = key, Entry = key };
        }
    }
}
