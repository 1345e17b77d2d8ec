/*
 * An internal static class in this namespace, declared with no members.
 */
namespace TELBEZO.Hive.Cms
{
    internal static class AuthKeys
    {
    }
}
