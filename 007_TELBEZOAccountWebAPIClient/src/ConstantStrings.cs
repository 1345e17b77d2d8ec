namespace TELBEZO.Account.WebAPI.Client
{
    /// <summary>
    /// Stand-in for the missing hidden-string table: it returns a neutral placeholder built from the id
    /// (e.g. "s1022"), never the original text. The route segments built from it are these placeholders.
    /// </summary>
    internal static class ConstantStrings
    {
        internal static class Lookup
        {
            internal static string Get(int id)
            {
                return "s" + id;
            }
        }
    }
}
