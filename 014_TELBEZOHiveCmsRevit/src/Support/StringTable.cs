// Stand-ins for the add-in's hidden-string table (018's string-table build). The product keeps these texts encrypted;
// they are not recovered here: every lookup answers the neutral placeholder "s<id>".
namespace StringResources
{
    internal static class StringTable
    {
        internal static string GetString(int id) => "s" + id;
    }

    /// <summary>
    /// The hash that a compiled string switch dispatches on (32-bit FNV-1a over the string's characters).
    /// </summary>
    internal static class StringHasher
    {
        internal static uint ComputeStringHash(string text)
        {
            uint hash = 2166136261u;
            foreach (char c in text ?? string.Empty)
            {
                hash = (c ^ hash) * 16777619u;
            }
            return hash;
        }
    }
}
