using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.UI.Shared.Models
{
    public static class KeyValuePairExtensions
    {
        /// <summary>
        /// Lets "foreach (var (key, value) in dictionary)" work on .NET Framework, whose KeyValuePair has no Deconstruct.
        /// </summary>
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}
