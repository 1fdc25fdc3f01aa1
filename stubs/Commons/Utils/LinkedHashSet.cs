// Stand-in for the host layout library: a set that keeps insertion order.
using System.Collections;
using System.Collections.Generic;

namespace iText.Commons.Utils {
    public class LinkedHashSet<T> : ICollection<T> {
        private readonly HashSet<T> set = new HashSet<T>();
        private readonly List<T> order = new List<T>();

        public int Count {
            get { return order.Count; }
        }

        public bool IsReadOnly {
            get { return false; }
        }

        public void Add(T item) {
            if (set.Add(item)) {
                order.Add(item);
            }
        }

        public void Clear() {
            set.Clear();
            order.Clear();
        }

        public bool Contains(T item) {
            return set.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex) {
            order.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item) {
            return set.Remove(item) && order.Remove(item);
        }

        public IEnumerator<T> GetEnumerator() {
            return order.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
