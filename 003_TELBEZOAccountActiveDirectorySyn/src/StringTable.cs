// Stand-in for the synchronizer's hidden-string table and the protection runtime that came with it. The
// program keeps its texts encoded; they are not recovered here: every lookup answers the neutral placeholder
// "s<id>", and the runtime has nothing to set up. The two ids that Common reads as the accounts servers'
// address (0: the sign-in server, 316: the accounts web API) come from the program's settings (app.config
// appSettings "s0" and "s316"), so that a run points them at this machine.
using System.Configuration;

namespace StringTable
{
    internal static class StringResolver
    {
        // The one id that the window's designer code parses as a Guid (the control's user id) gets a placeholder
        // of that form, made from the id.
        internal static string GetString(int id) => id == 6032 ? new System.Guid(id, 0, 0, new byte[8]).ToString() : "s" + id;

        internal static string GetStringConstant(int id)
        {
            if (id == 0 || id == 316)
            {
                return ConfigurationManager.AppSettings["s" + id] ?? "s" + id;
            }

            return "s" + id;
        }
    }
}

namespace Startup
{
    internal static class Bootstrapper
    {
        internal static void Initialize()
        {
        }
    }
}
