// Stand-in for the host layout library: holds the glyph-with-renderer pairs of a line.
using iText.IO.Font.Otf;

namespace iText.Layout.Renderer {
    /// <summary>
    /// Unlike iText's LineRenderer, which lays out a line, this stub only nests RendererGlyph.
    /// </summary>
    public class LineRenderer {
        public class RendererGlyph {
            private Glyph glyph;
            private readonly AbstractRenderer renderer;

            public RendererGlyph(Glyph glyph, AbstractRenderer renderer) {
                this.glyph = glyph;
                this.renderer = renderer;
            }

            public Glyph GetGlyph() {
                return glyph;
            }

            public void SetGlyph(Glyph glyph) {
                this.glyph = glyph;
            }

            public AbstractRenderer GetRenderer() {
                return renderer;
            }
        }
    }
}
