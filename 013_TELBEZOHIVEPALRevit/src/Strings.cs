// Stand-ins for the add-in's hidden-string tables. The product keeps these texts encrypted; they are not recovered
// here: every lookup answers the neutral placeholder "s<id>".
namespace fSxStKlmqHyEdGRUYu
{
    internal static class m4bpguG5abU260W8Ln
    {
        internal static string KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(int id) => "s" + id;
    }
}

namespace TELBEZO.HIVE.PAL.Revit
{
    internal static class EncryptedStrings
    {
        internal static string Get(int id) => "s" + id;
    }
}
