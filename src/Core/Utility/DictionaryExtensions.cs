using System;
using System.Collections.Generic;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Helpers for dictionaries used as caches.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The value stored for the key; when there is none, the value made by the factory, which is stored first.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> factory)
        {
            if (!dictionary.TryGetValue(key, out TValue value))
            {
                value = factory(key);
                dictionary[key] = value;
            }
            return value;
        }
    }
}
