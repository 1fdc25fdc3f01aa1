// Stand-in for the host layout library: a font program giving glyphs and pair kerning.
using iText.IO.Font.Otf;

namespace iText.IO.Font {
    public abstract class FontProgram {
        /// <summary>The glyph of the code point, null where the font has none.</summary>
        public abstract Glyph GetGlyph(int unicode);

        public abstract int GetKerning(Glyph first, Glyph second);
    }
}
