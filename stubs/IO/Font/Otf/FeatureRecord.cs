// Stand-in for the host layout library: a GSUB feature, its tag and lookup indices.
using System;

namespace iText.IO.Font.Otf {
    public class FeatureRecord {
        private readonly String tag;
        internal readonly ushort[] lookups;

        internal FeatureRecord(String tag, ushort[] lookups) {
            this.tag = tag;
            this.lookups = lookups;
        }

        public String GetTag() {
            return tag;
        }
    }
}
