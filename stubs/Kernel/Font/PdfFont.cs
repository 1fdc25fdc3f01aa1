// Stand-in for the host layout library: a font wrapping a font program.
using iText.IO.Font;
using iText.IO.Font.Otf;

namespace iText.Kernel.Font {
    public class PdfFont {
        private readonly FontProgram fontProgram;

        public PdfFont(FontProgram fontProgram) {
            this.fontProgram = fontProgram;
        }

        /// <summary>The font program's glyph for the code point.</summary>
        public Glyph GetGlyph(int unicode) {
            return fontProgram.GetGlyph(unicode);
        }
    }
}
