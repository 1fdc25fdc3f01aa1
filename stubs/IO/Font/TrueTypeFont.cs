// Stand-in for the host layout library: an OpenType font read by Typography.OpenFont, in design units.
using System;
using System.Collections.Generic;
using System.IO;
using iText.IO.Font.Otf;
using Typography.OpenFont;
using Glyph = iText.IO.Font.Otf.Glyph;

namespace iText.IO.Font {
    public class TrueTypeFont : FontProgram {
        private readonly Typeface typeface;
        private readonly OpenTypeGdefTableReader gdef;
        private readonly GlyphSubstitutionTableReader gsub;
        private readonly OpenTypeFontTableReader gpos;
        private readonly bool hasKern;

        public TrueTypeFont(byte[] fontBytes) {
            typeface = new OpenFontReader().Read(new MemoryStream(fontBytes), 0, ReadFlags.Full);
            FontData data = new FontData(fontBytes);
            // The package's GetKernDistance throws where the font has no kern table: look it up in the table directory.
            hasKern = data.Table("kern") >= 0;
            List<uint> codePoints = new List<uint>();
            typeface.CollectUnicode(codePoints);
            codePoints.Sort();
            // Glyph code -> the lowest code point the cmap maps to it.
            Dictionary<int, int> unicodes = new Dictionary<int, int>();
            foreach (uint codePoint in codePoints) {
                unicodes.TryAdd(typeface.GetGlyphIndex((int) codePoint), (int) codePoint);
            }
            gdef = new OpenTypeGdefTableReader(typeface, data);
            gsub = typeface.GSUBTable == null ? null
                : new GlyphSubstitutionTableReader(typeface, typeface.GSUBTable, unicodes, data, gdef);
            gpos = typeface.GPOSTable == null ? null
                : new OpenTypeFontTableReader(typeface, typeface.GPOSTable, unicodes, data, gdef);
        }

        public override Glyph GetGlyph(int unicode) {
            ushort code = typeface.GetGlyphIndex(unicode);
            return code == 0 ? null : new Glyph(code, typeface.GetAdvanceWidthFromGlyphIndex(code), unicode);
        }

        /// <summary>The pair kerning of the font's kern table.</summary>
        public override int GetKerning(Glyph first, Glyph second) {
            return hasKern ? typeface.GetKernDistance((ushort) first.GetCode(), (ushort) second.GetCode()) : 0;
        }

        public OpenTypeGdefTableReader GetGdefTable() {
            return gdef;
        }

        public GlyphSubstitutionTableReader GetGsubTable() {
            return gsub;
        }

        public OpenTypeFontTableReader GetGposTable() {
            return gpos;
        }

        /// <summary>
        /// Adds the default language features (GSUB and GPOS lookups) of the first script tag the font holds and
        /// returns that tag; null where none matches.
        /// </summary>
        public String ExtractFeatures(ICollection<String> scriptTags, IDictionary<String, IList<OpenTableLookup>> features) {
            if (scriptTags != null) {
                foreach (String tag in scriptTags) {
                    if ((gsub != null && gsub.AddFeatures(tag, features)) | (gpos != null && gpos.AddFeatures(tag, features))) {
                        return tag;
                    }
                }
            }
            return null;
        }
    }
}
