/*
 * A GlyphLine built by copying every glyph of the given line into a new list, not only the glyphs
 * between start and end, while keeping the same start and end. MemMove shifts runs of glyphs
 * within that list.
 */
using System.Collections.Generic;
using iText.IO.Font.Otf;

namespace iText.Typography.Ordering.Thai {
    public class ThaiCluster : GlyphLine {
        private static IList<Glyph> ConstructGlyphList(GlyphLine glyphLine) {
            IList<Glyph> glyphs = new List<Glyph>();
            for (int i = 0; i < glyphLine.Size(); i++) {
                glyphs.Add(glyphLine.Get(i));
            }

            return glyphs;
        }

        public ThaiCluster(GlyphLine glyphLine) : base(ConstructGlyphList(glyphLine), glyphLine.GetStart(),
            glyphLine.GetEnd()) {
        }

        public virtual void MemMove(int dest, int source, int count) {
            // The memcpy() operation is unsafe if compilers or linkers assume that source and destination are not aliased
            IList<Glyph> glyphsToShift = new List<Glyph>(count);
            for (int i = 0; i < count; i++) {
                glyphsToShift.Add(glyphs[source + i]);
            }

            for (int i = 0; i < count; i++) {
                glyphs[dest + i] = glyphsToShift[i];
            }
        }
    }
}
