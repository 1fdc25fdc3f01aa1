// Stand-in for the host layout library: a GPOS lookup's subtables applied to a glyph line. Placements are offsets from
// the glyph's own pen position in logical order, the pen moving by the glyph's width plus its x advance.
using System;
using System.Numerics;
using Typography.OpenFont;
using Typography.OpenFont.Tables;

namespace iText.IO.Font.Otf {
    public partial class OpenTableLookup {
        private int Position(GlyphLine line, int pos, int subtable) {
            switch (type) {
                case 1: {
                    Positions positions = new Positions(line, pos, reader.typeface);
                    ((GPOS) reader.table).LookupList[index].SubTables[subtable].DoGlyphPosition(positions, 0, 1);
                    return positions.changed ? pos + 1 : -1;
                }
                case 2:
                    return Pair(line, pos, subtables[subtable]);
                case 3:
                    return Cursive(line, pos, subtables[subtable]);
                case 4:
                case 5:
                case 6:
                    return Attach(line, pos, subtables[subtable]);
                case 7:
                case 8:
                    return Context(line, pos, subtables[subtable], type == 8);
                default:
                    return -1;
            }
        }

        private int Pair(GlyphLine line, int pos, int subtable) {
            int coverage = data.Coverage(subtable + data.U16(subtable + 2), line.Get(pos).GetCode());
            int second = coverage < 0 ? -1 : Next(line, pos, 1, flag);
            if (second < 0) {
                return -1;
            }
            int format1 = data.U16(subtable + 4);
            int format2 = data.U16(subtable + 6);
            int size1 = 2 * BitOperations.PopCount((uint) format1);
            int size2 = 2 * BitOperations.PopCount((uint) format2);
            int code = line.Get(second).GetCode();
            int record = -1;
            if (data.U16(subtable) == 1) {
                int set = subtable + data.U16(subtable + 10 + 2 * coverage);
                for (int i = 0; i < data.U16(set) && record < 0; i++) {
                    int at = set + 2 + i * (2 + size1 + size2);
                    record = data.U16(at) == code ? at + 2 : -1;
                }
            } else {
                int class1 = data.ClassOf(subtable + data.U16(subtable + 8), line.Get(pos).GetCode());
                int class2 = data.ClassOf(subtable + data.U16(subtable + 10), code);
                if (class1 < data.U16(subtable + 12) && class2 < data.U16(subtable + 14)) {
                    record = subtable + 16 + (class1 * data.U16(subtable + 14) + class2) * (size1 + size2);
                }
            }
            if (record < 0) {
                return -1;
            }
            AddValue(line.Get(pos), record, format1);
            AddValue(line.Get(second), record + size1, format2);
            return format2 == 0 ? second : second + 1;
        }

        /// <summary>Adds the value record's placements and advances (device tables left out) to the glyph.</summary>
        private void AddValue(Glyph glyph, int record, int format) {
            short[] values = new short[4];
            for (int bit = 0; bit < 4; bit++) {
                if ((format & 1 << bit) != 0) {
                    values[bit] = data.S16(record);
                    record += 2;
                }
            }
            glyph.SetXPlacement((short) (glyph.GetXPlacement() + values[0]));
            glyph.SetYPlacement((short) (glyph.GetYPlacement() + values[1]));
            glyph.SetXAdvance((short) (glyph.GetXAdvance() + values[2]));
            glyph.SetYAdvance((short) (glyph.GetYAdvance() + values[3]));
        }

        /// <summary>Joins the glyph's entry anchor to the exit anchor of the glyph before it.</summary>
        private int Cursive(GlyphLine line, int pos, int subtable) {
            int coverage = subtable + data.U16(subtable + 2);
            int entry = data.Coverage(coverage, line.Get(pos).GetCode());
            int previous = entry < 0 ? -1 : Next(line, pos, -1, flag);
            int exit = previous < 0 ? -1 : data.Coverage(coverage, line.Get(previous).GetCode());
            if (exit < 0 || data.U16(subtable + 6 + 4 * entry) == 0 || data.U16(subtable + 8 + 4 * exit) == 0) {
                return -1;
            }
            int entryAnchor = subtable + data.U16(subtable + 6 + 4 * entry);
            int exitAnchor = subtable + data.U16(subtable + 8 + 4 * exit);
            Glyph glyph = line.Get(pos);
            Glyph before = line.Get(previous);
            before.SetXAdvance((short) (data.S16(exitAnchor + 2) + before.GetXPlacement() - before.GetWidth()));
            int shift = data.S16(entryAnchor + 2) + glyph.GetXPlacement();
            glyph.SetXAdvance((short) (glyph.GetXAdvance() - shift));
            glyph.SetXPlacement((short) (glyph.GetXPlacement() - shift));
            glyph.SetYPlacement((short) (before.GetYPlacement() + data.S16(exitAnchor + 4) - data.S16(entryAnchor + 4)));
            return pos + 1;
        }

        /// <summary>
        /// Mark-to-base, mark-to-ligature and mark-to-mark attachment: the mark is placed so that its anchor meets the
        /// anchor of the closest preceding glyph that is not a mark (of the ligature's component that the mark followed
        /// when the ligature formed, else of its last one), or of the preceding mark.
        /// </summary>
        private int Attach(GlyphLine line, int pos, int subtable) {
            Glyph mark = line.Get(pos);
            int markIndex = data.Coverage(subtable + data.U16(subtable + 2), mark.GetCode());
            int target = pos;
            if (markIndex >= 0 && type == 6) {
                // Mark-to-mark passes over only the marks that the flag's mark filter leaves out.
                target = Next(line, pos, -1, flag & ~0xE);
                target = target >= 0 && reader.gdef.GetGlyphClassTable().IsMarkOtfClass(line.Get(target).GetCode()) ? target : -1;
            } else if (markIndex >= 0) {
                target = Next(line, pos, -1, 8);
            }
            int baseIndex = markIndex < 0 || target < 0 ? -1 : data.Coverage(subtable + data.U16(subtable + 4), line.Get(target).GetCode());
            if (baseIndex < 0) {
                return -1;
            }
            Glyph attachedTo = line.Get(target);
            int classCount = data.U16(subtable + 6);
            int markArray = subtable + data.U16(subtable + 8);
            int anchors = subtable + data.U16(subtable + 10);
            int markClass = data.U16(markArray + 2 + 4 * markIndex);
            int markAnchor = markArray + data.U16(markArray + 4 + 4 * markIndex);
            int record = baseIndex;
            if (type == 5) {
                anchors += data.U16(anchors + 2 + 2 * baseIndex);
                int components = data.U16(anchors);
                bool onComponent = attachedTo.ligatureId != 0 && attachedTo.ligatureId == mark.ligatureId
                    && mark.ligatureComponent > 0;
                record = onComponent ? Math.Min(components, mark.ligatureComponent) - 1 : components - 1;
            }
            int anchorOffset = record < 0 ? 0 : data.U16(anchors + 2 + 2 * (record * classCount + markClass));
            if (anchorOffset == 0) {
                return -1;
            }
            int anchor = anchors + anchorOffset;
            int x = attachedTo.GetXPlacement() + data.S16(anchor + 2) - data.S16(markAnchor + 2);
            for (int i = target; i < pos; i++) {
                x -= line.Get(i).GetWidth() + line.Get(i).GetXAdvance();
            }
            mark.SetXPlacement((short) x);
            mark.SetYPlacement((short) (attachedTo.GetYPlacement() + data.S16(anchor + 4) - data.S16(markAnchor + 4)));
            return pos + 1;
        }

        /// <summary>One glyph of the line for Typography.OpenFont's single adjustment; adjustments change it in place.</summary>
        private sealed class Positions : IGlyphPositions {
            private readonly GlyphLine line;
            private readonly int pos;
            private readonly Typeface typeface;
            internal bool changed;

            internal Positions(GlyphLine line, int pos, Typeface typeface) {
                this.line = line;
                this.pos = pos;
                this.typeface = typeface;
            }

            public int Count {
                get { return 1; }
            }

            public GlyphClassKind GetGlyphClassKind(int index) {
                return typeface.GetGlyph((ushort) line.Get(pos + index).GetCode()).GlyphClass;
            }

            public void AppendGlyphOffset(int index, short x, short y) {
                Glyph glyph = line.Get(pos + index);
                glyph.SetXPlacement((short) (glyph.GetXPlacement() + x));
                glyph.SetYPlacement((short) (glyph.GetYPlacement() + y));
                changed |= x != 0 || y != 0;
            }

            public void AppendGlyphAdvance(int index, short x, short y) {
                Glyph glyph = line.Get(pos + index);
                glyph.SetXAdvance((short) (glyph.GetXAdvance() + x));
                glyph.SetYAdvance((short) (glyph.GetYAdvance() + y));
                changed |= x != 0 || y != 0;
            }

            public ushort GetGlyph(int index, out short advance) {
                Glyph glyph = line.Get(pos + index);
                advance = (short) (glyph.GetWidth() + glyph.GetXAdvance());
                return (ushort) glyph.GetCode();
            }

            public ushort GetGlyph(int index, out ushort inputOffset, out short x, out short y, out short advance) {
                inputOffset = (ushort) index;
                GetOffset(index, out x, out y);
                return GetGlyph(index, out advance);
            }

            public void GetOffset(int index, out short x, out short y) {
                Glyph glyph = line.Get(pos + index);
                x = glyph.GetXPlacement();
                y = glyph.GetYPlacement();
            }
        }
    }
}
