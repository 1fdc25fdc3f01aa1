// Stand-in for the host layout library: a language system, the indices of its GSUB features.
using System;

namespace iText.IO.Font.Otf {
    public class LanguageRecord {
        private readonly int[] features;

        internal LanguageRecord(ushort[] features) {
            this.features = Array.ConvertAll(features, feature => (int) feature);
        }

        public int[] GetFeatures() {
            return features;
        }
    }
}
