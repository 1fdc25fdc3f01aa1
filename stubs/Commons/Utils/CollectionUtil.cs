// Stand-in for the host layout library: collection checks.
using System.Collections.Generic;

namespace iText.Commons.Utils {
    public static class CollectionUtil {
        public static bool IsEmpty<T>(ICollection<T> collection) {
            return collection == null || collection.Count == 0;
        }
    }
}
