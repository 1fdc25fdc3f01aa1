// Stand-in for the host layout library: a thread-safe map holding its keys weakly.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace iText.Commons.Datastructures {
    public class ConcurrentWeakMap<TKey, TValue> : IDictionary<TKey, TValue> where TKey : class where TValue : class {
        // The table is thread-safe itself; the lock only makes compound operations atomic.
        private readonly ConditionalWeakTable<TKey, TValue> table = new ConditionalWeakTable<TKey, TValue>();

        public TValue this[TKey key] {
            get {
                TValue value;
                if (!table.TryGetValue(key, out value)) {
                    throw new KeyNotFoundException();
                }
                return value;
            }
            set { table.AddOrUpdate(key, value); }
        }

        public ICollection<TKey> Keys {
            get { return Snapshot().Select(p => p.Key).ToList(); }
        }

        public ICollection<TValue> Values {
            get { return Snapshot().Select(p => p.Value).ToList(); }
        }

        public int Count {
            get { return Snapshot().Count; }
        }

        public bool IsReadOnly {
            get { return false; }
        }

        public void Add(TKey key, TValue value) {
            table.Add(key, value);
        }

        public void Add(KeyValuePair<TKey, TValue> item) {
            table.Add(item.Key, item.Value);
        }

        public void Clear() {
            table.Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item) {
            TValue value;
            return table.TryGetValue(item.Key, out value) && EqualityComparer<TValue>.Default.Equals(value, item.Value);
        }

        public bool ContainsKey(TKey key) {
            TValue value;
            return table.TryGetValue(key, out value);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
            Snapshot().CopyTo(array, arrayIndex);
        }

        public bool Remove(TKey key) {
            return table.Remove(key);
        }

        public bool Remove(KeyValuePair<TKey, TValue> item) {
            lock (table) {
                return Contains(item) && table.Remove(item.Key);
            }
        }

        public bool TryGetValue(TKey key, out TValue value) {
            return table.TryGetValue(key, out value);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
            return Snapshot().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        private List<KeyValuePair<TKey, TValue>> Snapshot() {
            return new List<KeyValuePair<TKey, TValue>>(table);
        }
    }
}
