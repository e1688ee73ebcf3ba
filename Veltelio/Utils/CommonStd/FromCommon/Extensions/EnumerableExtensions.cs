using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltelio.Utils.CommonStd.FromCommon.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Removes any items within the collection that match the predicate
        /// </summary>
        public static ICollection<T> RemoveAll<T>(this ICollection<T> collection, Func<T, bool> predicate)
        {
            // Walks backwards so removals do not shift the positions still to visit. ElementAt
            // makes each step linear for non-list collections.
            for (var i = collection.Count - 1; i >= 0; i--)
            {
                var item = collection.ElementAt(i);
                if (predicate(item))
                {
                    // Remove takes out the first equal item, which for duplicates may not be the
                    // one at position i.
                    collection.Remove(item);
                }
            }
            return collection;
        }

        /// <summary>
        /// Removes all matching elements from the Dictionary collection and trigger 
        /// the callback Action if its not null
        /// </summary>
        public static int RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> dict, Func<KeyValuePair<TKey, TValue>, bool> predicate, Action<TKey> callback = null)
        {
            var count = 0;
            // Keys are copied to a list first, because removing while enumerating the dictionary
            // would throw.
            foreach (var k in dict.Where(predicate).Select(v => v.Key).ToList())
            {
                if (dict.Remove(k) && callback != null)
                {
                    callback(k);
                }

                // Counts every matched key, even when Remove returns false.
                count++;
            }

            return count;
        }
    }
}
