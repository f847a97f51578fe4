/*
 * Gives Dictionary an upsert: an existing key has its value overwritten, and a missing key is
 * added.
 */
using System.Collections.Generic;

namespace Plugin.App.Extensions
{
    public static class DictionaryExtension
    {
        public static void Update<TKey,TValue>(this Dictionary<TKey,TValue> dict, TKey key, TValue value)
        {
            if (dict.ContainsKey(key))
            {
                dict[key] = value;
                return;
            }
            dict.Add(key, value);
        }
    }
}
