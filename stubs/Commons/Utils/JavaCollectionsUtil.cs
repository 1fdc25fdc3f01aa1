// Stand-in for the host layout library: read-only views, singletons and a stable sort.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using iText.Commons.Internal.Runtime;

namespace iText.Commons.Utils {
    public static class JavaCollectionsUtil {
        public static IList<T> UnmodifiableList<T>(IList<T> list) {
            return new ReadOnlyCollection<T>(list);
        }

        public static ISet<T> UnmodifiableSet<T>(ISet<T> set) {
            return new ReadOnlySet<T>(set);
        }

        public static ISet<T> Singleton<T>(T item) {
            return new ReadOnlySet<T>(new HashSet<T> { item });
        }

        public static IList<T> SingletonList<T>(T item) {
            return new ReadOnlyCollection<T>(new T[] { item });
        }

        /// <summary>Stable: equal items keep their order.</summary>
        public static void Sort<T>(IList<T> list, IComparer<T> comparer) {
            List<T> sorted = list.OrderBy(item => item, comparer).ToList();
            for (int i = 0; i < sorted.Count; i++) {
                list[i] = sorted[i];
            }
        }

        public static void AddAll<T>(ICollection<T> collection, IEnumerable<T> items) {
            CommonsRuntime.AddAll(collection, items);
        }
    }
}
