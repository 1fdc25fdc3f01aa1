// Stand-in for the host layout library: a font's GSUB or GPOS table, read by Typography.OpenFont; its lookups are
// found in the font's bytes.
using System;
using System.Collections.Generic;
using Typography.OpenFont;
using Typography.OpenFont.Tables;

namespace iText.IO.Font.Otf {
    public class OpenTypeFontTableReader {
        internal readonly Typeface typeface;
        internal readonly GlyphShapingTableEntry table;
        private readonly IDictionary<int, int> unicodes;
        internal readonly FontData data;
        internal readonly OpenTypeGdefTableReader gdef;
        private readonly int lookupList;

        internal OpenTypeFontTableReader(Typeface typeface, GlyphShapingTableEntry table, IDictionary<int, int> unicodes,
            FontData data, OpenTypeGdefTableReader gdef) {
            this.typeface = typeface;
            this.table = table;
            this.unicodes = unicodes;
            this.data = data;
            this.gdef = gdef;
            int offset = data.Table(table is GSUB ? "GSUB" : "GPOS");
            lookupList = offset + data.U16(offset + 8);
        }

        /// <summary>The glyph of the code with its advance width and the code point mapped to it (-1 where none).</summary>
        public virtual Glyph GetGlyph(int glyphCode) {
            int unicode;
            return new Glyph(glyphCode, typeface.GetAdvanceWidthFromGlyphIndex((ushort) glyphCode),
                unicodes.TryGetValue(glyphCode, out unicode) ? unicode : -1);
        }

        /// <summary>The offset of the lookup in the font.</summary>
        internal int GetLookupOffset(int index) {
            return lookupList + data.U16(lookupList + 2 + 2 * index);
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
