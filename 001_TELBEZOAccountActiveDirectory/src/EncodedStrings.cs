// Stand-ins for the control's hidden strings and the protection runtime that came with them. The product
// keeps the control's texts encoded; they are not recovered here: every lookup answers the neutral
// placeholder "s<id>", and the runtime has nothing to set up.
namespace TELBEZO.Account.ActiveDirectory.EncodedStrings
{
    internal static class Decoder
    {
        internal static string Get(int id) => "s" + id;
    }
}

namespace TELBEZO.Account.ActiveDirectory.ProtectionRuntime
{
    internal static class Loader
    {
        internal static void Initialize()
        {
        }
    }
}
