// Stand-in for the host layout library: a font's GSUB table with its scripts, features and lookups.
using System;
using System.Collections.Generic;
using Typography.OpenFont;
using Typography.OpenFont.Tables;

namespace iText.IO.Font.Otf {
    public class GlyphSubstitutionTableReader : OpenTypeFontTableReader {
        private readonly IList<FeatureRecord> featureRecords = new List<FeatureRecord>();

        internal GlyphSubstitutionTableReader(Typeface typeface, GSUB table, IDictionary<int, int> unicodes, FontData data,
            OpenTypeGdefTableReader gdef) : base(typeface, table, unicodes, data, gdef) {
            foreach (FeatureList.FeatureTable feature in table.FeatureList.featureTables) {
                featureRecords.Add(new FeatureRecord(feature.TagName, feature.LookupListIndices));
            }
        }

        /// <summary>The script's default language system, null where absent.</summary>
        public LanguageRecord GetLanguageRecord(String scriptTag) {
            ScriptTable script = GetScript(scriptTag);
            return script == null || script.defaultLang == null ? null : new LanguageRecord(script.defaultLang.featureIndexList);
        }

        public IList<FeatureRecord> GetFeatureRecords() {
            return featureRecords;
        }

        /// <summary>The lookups of the features, each once, in lookup-list order.</summary>
        public IList<OpenTableLookup> GetLookups(FeatureRecord[] features) {
            SortedSet<int> indices = new SortedSet<int>();
            foreach (FeatureRecord feature in features) {
                foreach (ushort index in feature.lookups) {
                    indices.Add(index);
                }
            }
            IList<OpenTableLookup> lookups = new List<OpenTableLookup>();
            foreach (int index in indices) {
                lookups.Add(new OpenTableLookup(this, index));
            }
            return lookups;
        }
    }
}
