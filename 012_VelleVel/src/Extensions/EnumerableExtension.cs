/*
 * Key-based DistinctBy, ExceptBy and IntersectBy, each built on LINQ's Where and a HashSet of keys
 * that the filter checks and updates as the source items stream through.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel
{
    /// <summary>The key-based set operations of newer frameworks' LINQ, which the features call.</summary>
    internal static class EnumerableExtension
    {
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> key)
        {
            var seen = new HashSet<TKey>();
            // HashSet.Add returns false for a key it already holds, so only the first item of each
            // key passes; keys 1, 2, 1 let the first two items through.
            return source.Where(x => seen.Add(key(x)));
        }

        public static IEnumerable<T> ExceptBy<T, TKey>(this IEnumerable<T> source, IEnumerable<TKey> keys, Func<T, TKey> key)
        {
            // The excluded keys are read in full here, when the method is called; the source is
            // read only when the result is enumerated.
            var seen = new HashSet<TKey>(keys);
            // Items whose key is in the seeded set fail. Add also records each key that passes, so
            // a later item with the same key is dropped as well.
            return source.Where(x => seen.Add(key(x)));
        }

        public static IEnumerable<T> IntersectBy<T, TKey>(this IEnumerable<T> source, IEnumerable<TKey> keys, Func<T, TKey> key)
        {
            var set = new HashSet<TKey>(keys);
            // Remove succeeds only once per key, so each key in keys lets through just its first
            // matching item.
            return source.Where(x => set.Remove(key(x)));
        }
    }
}
