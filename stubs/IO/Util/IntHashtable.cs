// Stand-in for the host layout library: a map from int to int.
using System.Collections.Generic;

namespace iText.IO.Util {
    public class IntHashtable {
        private readonly Dictionary<int, int> map = new Dictionary<int, int>();

        public virtual void Put(int key, int value) {
            map[key] = value;
        }

        /// <summary>0 when the key is missing.</summary>
        public virtual int Get(int key) {
            int value;
            return map.TryGetValue(key, out value) ? value : 0;
        }

        public virtual bool ContainsKey(int key) {
            return map.ContainsKey(key);
        }
    }
}
