// Stand-in for the host layout library: collection helpers, called statically or as extensions.
using System.Collections.Generic;

namespace iText.Commons.Internal.Runtime {
    public static class CommonsRuntime {
        public static void AddAll<T>(ICollection<T> collection, IEnumerable<T> items) {
            foreach (T item in items) {
                collection.Add(item);
            }
        }

        /// <summary>The value of the key, default(V) where the key is missing.</summary>
        public static V Get<K, V>(this IDictionary<K, V> map, K key) {
            V value;
            map.TryGetValue(key, out value);
            return value;
        }

        public static void Put<K, V>(this IDictionary<K, V> map, K key, V value) {
            map[key] = value;
        }

        /// <summary>A new list with the items of [from, toExclusive).</summary>
        public static IList<T> SubList<T>(this IList<T> list, int from, int toExclusive) {
            List<T> result = new List<T>(toExclusive - from);
            for (int i = from; i < toExclusive; i++) {
                result.Add(list[i]);
            }
            return result;
        }
    }
}
