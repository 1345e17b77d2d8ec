using System.Collections.Generic;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Lets "foreach (var (key, value) in dictionary)" work on .NET Framework, whose KeyValuePair has
    /// no Deconstruct of its own.
    /// </summary>
    internal static class KeyValuePairExtensions
    {
        internal static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}
