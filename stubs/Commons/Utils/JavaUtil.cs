// Stand-in for the host layout library: small array, map and number helpers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace iText.Commons.Utils {
    public static class JavaUtil {
        /// <summary>A fixed-size list over the array itself.</summary>
        public static IList<T> ArraysAsList<T>(params T[] items) {
            return items;
        }

        public static V GetValueOrDefault<K, V>(IDictionary<K, V> map, K key) {
            V value;
            map.TryGetValue(key, out value);
            return value;
        }

        public static bool IsValidCodePoint(int codePoint) {
            return codePoint >= 0 && codePoint <= 0x10FFFF;
        }

        /// <summary>The index of the key, or -(insertion point) - 1 where it is missing.</summary>
        public static int ArraysBinarySearch(int[] array, int key) {
            return Array.BinarySearch(array, key);
        }

        public static int IntegerCompare(int x, int y) {
            return x.CompareTo(y);
        }

        public static bool ArraysEquals(bool[] a, bool[] b) {
            return a == b || a != null && b != null && a.SequenceEqual(b);
        }
    }
}
