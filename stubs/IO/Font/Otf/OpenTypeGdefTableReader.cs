// Stand-in for the host layout library: a font's GDEF glyph classes, read by Typography.OpenFont.
using Typography.OpenFont;

namespace iText.IO.Font.Otf {
    public class OpenTypeGdefTableReader {
        private readonly GlyphClassTable glyphClassTable;

        internal OpenTypeGdefTableReader(Typeface typeface) {
            glyphClassTable = new GlyphClassTable(typeface);
        }

        public GlyphClassTable GetGlyphClassTable() {
            return glyphClassTable;
        }
    }

    public class GlyphClassTable {
        private readonly Typeface typeface;

        internal GlyphClassTable(Typeface typeface) {
            this.typeface = typeface;
        }

        public bool IsMarkOtfClass(int glyphCode) {
            return typeface.GetGlyph((ushort) glyphCode).GlyphClass == GlyphClassKind.Mark;
        }
    }
}
