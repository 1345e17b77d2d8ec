using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace TELBEZO.HIVE.PAL.Revit
{
    /// <summary>
    /// Hash utility
    /// </summary>
    public class HashUtils
    {
        /// <summary>
        /// Gets the hash for the list of links
        /// </summary>
        /// <param name="links">list of links</param>
        /// <returns>hash value</returns>
        public static string ComputeLinksHash(List<TELBEZO.PAL.Shared.LogLinkObj> links)
        {
            string strHash = string.Empty;

            // Sorting by path makes the hash independent of list order; entries with equal paths
            // keep their input order.
            foreach (TELBEZO.PAL.Shared.LogLinkObj entry in links.OrderBy(p => p.LinkPath))
            {
                // Fields are joined with no separator, so different field splits that give the
                // same text give the same hash.
                strHash += entry.DocSessionId.ToString() + entry.LinkPath + entry.LinkStatus + entry.LinkType;
            }

            // ASCII encoding maps every non-ASCII character to '?', so names differing only in
            // such characters hash alike.
            byte[] data = System.Text.Encoding.ASCII.GetBytes(strHash);
            // MD5 gives 16 bytes, so the result is always 32 uppercase hex characters; an empty
            // list hashes the empty string.
            return ByteArrayToString(new MD5CryptoServiceProvider().ComputeHash(data));
        }

        /// <summary>
        /// Gets the hash for the list of warnings
        /// </summary>
        /// <param name="warnings">list of warnings</param>
        /// <returns>hash value</returns>
        public static string ComputeWarningsHash(List<TELBEZO.PAL.Shared.LogWarningObj> warnings)
        {
            string strHash = string.Empty;

            // Ordered by element id so the same warnings in a different order give the same hash.
            foreach (TELBEZO.PAL.Shared.LogWarningObj w in warnings.OrderBy(p => p.ElementId))
            {
                strHash += w.DocSessionId.ToString() + w.ElementId.ToString() + w.ElementName + w.LevelName + w.Workset;
            }

            byte[] data = System.Text.Encoding.ASCII.GetBytes(strHash);
            return ByteArrayToString(new MD5CryptoServiceProvider().ComputeHash(data));
        }

        /// <summary>
        /// Gets the hash for a warning
        /// </summary>
        /// <param name="warn">the warning</param>
        /// <returns>hash</returns>
        public static string ComputeWarningHash(TELBEZO.PAL.Shared.LogWarningObj warn)
        {
            string strHash = string.Empty;

            // Same field order as the list hash, so one warning hashes the same as a one-item list
            // holding it.
            strHash += warn.DocSessionId.ToString() + warn.ElementId.ToString() + warn.ElementName + warn.LevelName + warn.Workset;

            byte[] data = System.Text.Encoding.ASCII.GetBytes(strHash);
            return ByteArrayToString(new MD5CryptoServiceProvider().ComputeHash(data));
        }

        /// <summary>
        /// Gets the hash value for list of views
        /// </summary>
        /// <param name="views">the list of views</param>
        /// <returns>the hash</returns>
        public static string ComputeViewsHash(List<TELBEZO.PAL.Shared.LogViewTypeObj> views)
        {
            string strHash = string.Empty;

            foreach (TELBEZO.PAL.Shared.LogViewTypeObj v in views.OrderBy(p => p.ViewTypeName))
            {
                // Name and count are joined directly, so "A1"+"2" and "A"+"12" produce the same
                // text.
                strHash += v.ViewTypeName.ToString() + v.ViewCt.ToString();
            }

            byte[] data = System.Text.Encoding.ASCII.GetBytes(strHash);
            return ByteArrayToString(new MD5CryptoServiceProvider().ComputeHash(data));
        }

        /// <summary>
        /// Gets the hash of the LogViewTypeObj
        /// </summary>
        /// <param name="view">the LogViewTypeObj</param>
        /// <returns>the hash</returns>
        private static string ComputeViewHash(TELBEZO.PAL.Shared.LogViewTypeObj view)
        {
            string strHash = string.Empty;

            strHash += view.ViewTypeName.ToString() + view.ViewCt.ToString();

            byte[] data = System.Text.Encoding.ASCII.GetBytes(strHash);
            return ByteArrayToString(new MD5CryptoServiceProvider().ComputeHash(data));
        }

        /// <summary>
        /// Converts the byte array to a hash string
        /// </summary>
        /// <param name="Input">byte array of hash</param>
        /// <returns>string hash</returns>
        private static string ByteArrayToString(byte[] Input)
        {
            int i;
            // Capacity is a starting size only; the builder grows to two characters per byte.
            StringBuilder sb = new StringBuilder(Input.Length);
            for (i = 0; i < Input.Length; i++)
            {
                // "X2" pads each byte to two uppercase hex digits, e.g. 10 becomes "0A".
                sb.Append(Input[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
