// Stand-in for the host layout library: a font's GSUB or GPOS table, read by Typography.OpenFont.
using System;
using System.Collections.Generic;
using Typography.OpenFont;
using Typography.OpenFont.Tables;

namespace iText.IO.Font.Otf {
    public class OpenTypeFontTableReader {
        internal readonly Typeface typeface;
        internal readonly GlyphShapingTableEntry table;
        private readonly IDictionary<int, int> unicodes;

        internal OpenTypeFontTableReader(Typeface typeface, GlyphShapingTableEntry table, IDictionary<int, int> unicodes) {
            this.typeface = typeface;
            this.table = table;
            this.unicodes = unicodes;
        }

        /// <summary>The glyph of the code with its advance width and the code point mapped to it (-1 where none).</summary>
        public virtual Glyph GetGlyph(int glyphCode) {
            int unicode;
            return new Glyph(glyphCode, typeface.GetAdvanceWidthFromGlyphIndex((ushort) glyphCode),
                unicodes.TryGetValue(glyphCode, out unicode) ? unicode : -1);
        }

        internal ScriptTable GetScript(String scriptTag) {
            foreach (ScriptTable script in table.ScriptList.Values) {
                if (script.ScriptTagName == scriptTag) {
                    return script;
                }
            }
            return null;
        }

        /// <summary>Adds the lookups of the script's default language features; false where the script is absent.</summary>
        internal bool AddFeatures(String scriptTag, IDictionary<String, IList<OpenTableLookup>> features) {
            ScriptTable script = GetScript(scriptTag);
            if (script == null) {
                return false;
            }
            if (script.defaultLang != null) {
                foreach (ushort i in script.defaultLang.featureIndexList) {
                    FeatureList.FeatureTable feature = table.FeatureList.featureTables[i];
                    IList<OpenTableLookup> lookups;
                    if (!features.TryGetValue(feature.TagName, out lookups)) {
                        lookups = new List<OpenTableLookup>();
                        features[feature.TagName] = lookups;
                    }
                    foreach (ushort lookup in feature.LookupListIndices) {
                        lookups.Add(new OpenTableLookup(this, lookup));
                    }
                }
            }
            return true;
        }
    }
}
