// Stand-in for the host layout library: a font's GDEF glyph classes, read by Typography.OpenFont, and its mark
// attachment classes and mark glyph sets, read from the font's bytes.
using Typography.OpenFont;

namespace iText.IO.Font.Otf {
    public class OpenTypeGdefTableReader {
        private readonly GlyphClassTable glyphClassTable;
        private readonly FontData data;
        private readonly int markAttachClassDef;
        private readonly int markGlyphSets;

        internal OpenTypeGdefTableReader(Typeface typeface, FontData data) {
            glyphClassTable = new GlyphClassTable(typeface);
            this.data = data;
            int gdef = data.Table("GDEF");
            markAttachClassDef = gdef < 0 || data.U16(gdef + 10) == 0 ? -1 : gdef + data.U16(gdef + 10);
            markGlyphSets = gdef < 0 || data.U16(gdef + 2) < 2 || data.U16(gdef + 12) == 0 ? -1 : gdef + data.U16(gdef + 12);
        }

        public GlyphClassTable GetGlyphClassTable() {
            return glyphClassTable;
        }

        /// <summary>
        /// True where a lookup with the flag passes the glyph over; the bits above the flag's 16 carry the lookup's
        /// mark filtering set.
        /// </summary>
        internal bool IsSkip(int glyphCode, int lookupFlag) {
            GlyphClassKind kind = glyphClassTable.GetKind(glyphCode);
            if (kind == GlyphClassKind.Base) {
                return (lookupFlag & 2) != 0;
            }
            if (kind == GlyphClassKind.Ligature) {
                return (lookupFlag & 4) != 0;
            }
            if (kind != GlyphClassKind.Mark) {
                return false;
            }
            if ((lookupFlag & 8) != 0) {
                return true;
            }
            if ((lookupFlag & 0x10) != 0) {
                int set = lookupFlag >> 16;
                return markGlyphSets < 0 || set >= data.U16(markGlyphSets + 2)
                    || data.Coverage(markGlyphSets + data.U32(markGlyphSets + 4 + 4 * set), glyphCode) < 0;
            }
            int attachType = lookupFlag >> 8 & 0xFF;
            return attachType != 0 && (markAttachClassDef < 0 || data.ClassOf(markAttachClassDef, glyphCode) != attachType);
        }
    }

    public class GlyphClassTable {
        private readonly Typeface typeface;

        internal GlyphClassTable(Typeface typeface) {
            this.typeface = typeface;
        }

        public bool IsMarkOtfClass(int glyphCode) {
            return GetKind(glyphCode) == GlyphClassKind.Mark;
        }

        internal GlyphClassKind GetKind(int glyphCode) {
            return typeface.GetGlyph((ushort) glyphCode).GlyphClass;
        }
    }
}
