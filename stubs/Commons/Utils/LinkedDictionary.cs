// Stand-in for the host layout library: a dictionary that keeps insertion order.
using System.Collections.Generic;

namespace iText.Commons.Utils {
    public class LinkedDictionary<K, V> : OrderedDictionary<K, V> {
        public LinkedDictionary() {
        }

        public LinkedDictionary(int capacity) : base(capacity) {
        }
    }
}
