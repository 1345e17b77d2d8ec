// Stand-in for the obfuscator's runtime that the code calls but the sources do not hold: its string tables are not
// known here; every lookup answers the neutral placeholder "s<id>", and its start-up call does nothing.
namespace XI7o9RRkw1I6Plj98o
{
    internal static class aiaawKLbNOQOxRpMCf
    {
        internal static void CDIILKOLAPEGKLBFLLICEPMINKJJGAOCLGOO()
        {
        }
    }
}

namespace fSxStKlmqHyEdGRUYu
{
    internal static class m4bpguG5abU260W8Ln
    {
        internal static string KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(int id) => "s" + id;
    }
}

namespace MonkeysOnHex
{
    internal static class HeadJ
    {
        internal static string RaceOrex(int id) => "s" + id;
    }
}
