// Stand-in for the host layout library: walks the runs of a glyph line that share one actual text.
namespace iText.IO.Font.Otf {
    public class ActualTextIterator {
        private readonly GlyphLine line;
        private readonly int end;
        private int pos;

        public ActualTextIterator(GlyphLine line) : this(line, line.GetStart(), line.GetEnd()) {
        }

        public ActualTextIterator(GlyphLine line, int start, int end) {
            this.line = line;
            this.pos = start;
            this.end = end;
        }

        public bool HasNext() {
            return pos < end;
        }

        /// <summary>The next run of positions sharing one actual text (null where none).</summary>
        public GlyphLine.GlyphLinePart Next() {
            int from = pos;
            while (++pos < end && line.SameActualText(pos, from)) {
            }
            return new GlyphLine.GlyphLinePart(from, pos, line.GetActualText(from));
        }
    }
}
