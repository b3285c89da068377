#if NETFRAMEWORK
namespace Client
{
    using System.Collections.Generic;

    /// <summary>
    /// net48 build only: the collection members of .NET Core 2.0+ that the newer files of the client call
    /// (KeyValuePair deconstruction in foreach, Dictionary.TryAdd). In namespace Client, so every file of the client
    /// sees them.
    /// </summary>
    internal static class CollectionCompatibilityExtensions
    {
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }

        public static bool TryAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary.ContainsKey(key))
            {
                return false;
            }

            dictionary.Add(key, value);
            return true;
        }
    }
}
#endif
