// Stand-in for the host layout library: one GSUB or GPOS lookup applied to a glyph line by Typography.OpenFont.
using System;
using Typography.OpenFont;
using Typography.OpenFont.Tables;

namespace iText.IO.Font.Otf {
    public class OpenTableLookup {
        private readonly OpenTypeFontTableReader reader;
        private readonly int index;

        internal OpenTableLookup(OpenTypeFontTableReader reader, int index) {
            this.reader = reader;
            this.index = index;
        }

        public int GetIndexInLookupList() {
            return index;
        }

        /// <summary>Applies the lookup at idx and moves idx past what it produced.</summary>
        public bool TransformOne(GlyphLine line) {
            return Transform(line, line.GetIdx(), true);
        }

        /// <summary>Applies the lookup at each position of [start, end).</summary>
        public bool TransformLine(GlyphLine line) {
            return Transform(line, line.GetStart(), false);
        }

        private bool Transform(GlyphLine line, int pos, bool one) {
            GSUB gsub = reader.table as GSUB;
            if (gsub == null) {
                // The package's positioning ignores the range it is given, so it sees only the window.
                int to = one && pos < line.GetEnd() ? pos + 1 : Math.Max(pos, line.GetEnd());
                Positions positions = new Positions(line, pos, to, reader.typeface);
                ((GPOS) reader.table).LookupList[index].DoGlyphPosition(positions, 0, positions.Count);
                line.SetIdx(pos + positions.Count);
                return positions.changed;
            }
            GSUB.LookupTable lookup = gsub.LookupList[index];
            Substitutions substitutions = new Substitutions(line, reader, lookup.lookupFlags);
            do {
                substitutions.next = pos + 1;
                if (pos < line.GetEnd()) {
                    lookup.DoSubstitutionAt(substitutions, pos, line.GetEnd() - pos);
                }
                pos = substitutions.next;
            } while (!one && pos < line.GetEnd());
            line.SetIdx(pos);
            return substitutions.changed;
        }

        /// <summary>The line's glyph codes up to its end; replacements go through the line's substitute methods.</summary>
        private sealed class Substitutions : IGlyphIndexList {
            private readonly GlyphLine line;
            private readonly OpenTypeFontTableReader reader;
            private readonly int lookupFlag;
            internal int next;
            internal bool changed;

            internal Substitutions(GlyphLine line, OpenTypeFontTableReader reader, int lookupFlag) {
                this.line = line;
                this.reader = reader;
                this.lookupFlag = lookupFlag;
            }

            public int Count {
                get { return line.GetEnd(); }
            }

            public ushort this[int index] {
                get { return (ushort) line.Get(index).GetCode(); }
            }

            public void Replace(int index, ushort code) {
                line.SetIdx(index);
                line.SubstituteOneToOne(reader, code);
                Produced(index + 1);
            }

            public void Replace(int index, int removeLen, ushort code) {
                line.SetIdx(index);
                line.SubstituteManyToOne(reader, lookupFlag, removeLen - 1, code);
                Produced(index + 1);
            }

            public void Replace(int index, ushort[] codes) {
                line.SetIdx(index);
                line.SubstituteOneToMany(reader, Array.ConvertAll(codes, code => (int) code));
                Produced(index + codes.Length);
            }

            private void Produced(int end) {
                next = Math.Max(next, end);
                changed = true;
            }
        }

        /// <summary>The line's glyphs [from, to) as positions 0..; adjustments change the glyphs in place.</summary>
        private sealed class Positions : IGlyphPositions {
            private readonly GlyphLine line;
            private readonly int from;
            private readonly int to;
            private readonly Typeface typeface;
            internal bool changed;

            internal Positions(GlyphLine line, int from, int to, Typeface typeface) {
                this.line = line;
                this.from = from;
                this.to = to;
                this.typeface = typeface;
            }

            public int Count {
                get { return to - from; }
            }

            public GlyphClassKind GetGlyphClassKind(int index) {
                return typeface.GetGlyph((ushort) line.Get(from + index).GetCode()).GlyphClass;
            }

            public void AppendGlyphOffset(int index, short x, short y) {
                Glyph glyph = line.Get(from + index);
                glyph.SetXPlacement((short) (glyph.GetXPlacement() + x));
                glyph.SetYPlacement((short) (glyph.GetYPlacement() + y));
                changed |= x != 0 || y != 0;
            }

            public void AppendGlyphAdvance(int index, short x, short y) {
                Glyph glyph = line.Get(from + index);
                glyph.SetXAdvance((short) (glyph.GetXAdvance() + x));
                glyph.SetYAdvance((short) (glyph.GetYAdvance() + y));
                changed |= x != 0 || y != 0;
            }

            public ushort GetGlyph(int index, out short advance) {
                Glyph glyph = line.Get(from + index);
                advance = (short) (glyph.GetWidth() + glyph.GetXAdvance());
                return (ushort) glyph.GetCode();
            }

            public ushort GetGlyph(int index, out ushort inputOffset, out short x, out short y, out short advance) {
                inputOffset = (ushort) index;
                GetOffset(index, out x, out y);
                return GetGlyph(index, out advance);
            }

            public void GetOffset(int index, out short x, out short y) {
                Glyph glyph = line.Get(from + index);
                x = glyph.GetXPlacement();
                y = glyph.GetYPlacement();
            }
        }
    }
}
