// Stand-in for the host layout library: one GSUB or GPOS lookup applied to a glyph line as the OpenType spec says.
// Single, multiple and alternate substitutions and single adjustments are handed to Typography.OpenFont; the other
// subtables are read from the font's bytes (the positioning ones in OpenTableLookupPositioning.cs).
using System;
using Typography.OpenFont.Tables;

namespace iText.IO.Font.Otf {
    public partial class OpenTableLookup {
        private readonly OpenTypeFontTableReader reader;
        private readonly FontData data;
        private readonly int index;
        private readonly bool substitution;
        private readonly int type;
        // The lookup flag; where it says to use a mark filtering set, the set's index is in the bits above its 16.
        private readonly int flag;
        private readonly int[] subtables;

        internal OpenTableLookup(OpenTypeFontTableReader reader, int index) {
            this.reader = reader;
            this.index = index;
            data = reader.data;
            substitution = reader is GlyphSubstitutionTableReader;
            int lookup = reader.GetLookupOffset(index);
            type = data.U16(lookup);
            flag = data.U16(lookup + 2);
            subtables = new int[data.U16(lookup + 4)];
            if ((flag & 0x10) != 0) {
                flag |= data.U16(lookup + 6 + 2 * subtables.Length) << 16;
            }
            bool extension = type == (substitution ? 7 : 9);
            for (int i = 0; i < subtables.Length; i++) {
                subtables[i] = lookup + data.U16(lookup + 6 + 2 * i);
                // Extension subtables: the type and offset of the subtable they wrap.
                if (extension) {
                    int wrapper = subtables[i];
                    subtables[i] = wrapper + data.U32(wrapper + 4);
                    type = data.U16(wrapper + 2);
                }
            }
        }

        public int GetIndexInLookupList() {
            return index;
        }

        /// <summary>Applies the lookup at idx, whatever the lookup flag says of that glyph, and moves idx past it.</summary>
        public bool TransformOne(GlyphLine line) {
            int pos = line.GetIdx();
            int next = pos < line.GetEnd() ? Apply(line, pos) : -1;
            line.SetIdx(next < 0 ? pos + 1 : next);
            return next >= 0;
        }

        /// <summary>Applies the lookup at each position of [start, end) that the lookup flag does not pass over.</summary>
        public bool TransformLine(GlyphLine line) {
            bool changed = false;
            int pos = line.GetStart();
            while (pos < line.GetEnd()) {
                int next = ApplyIfNotSkipped(line, pos);
                changed |= next >= 0;
                pos = next < 0 ? pos + 1 : next;
            }
            line.SetIdx(pos);
            return changed;
        }

        private int ApplyIfNotSkipped(GlyphLine line, int pos) {
            return IsSkip(line, pos, flag) ? -1 : Apply(line, pos);
        }

        /// <summary>Applies the first subtable that matches at pos; the position after what it produced, -1 where none.</summary>
        private int Apply(GlyphLine line, int pos) {
            for (int i = 0; i < subtables.Length; i++) {
                int next = substitution ? Substitute(line, pos, i) : Position(line, pos, i);
                if (next >= 0) {
                    return Math.Max(next, pos + 1);
                }
            }
            return -1;
        }

        private int Substitute(GlyphLine line, int pos, int subtable) {
            switch (type) {
                case 1:
                case 2:
                case 3: {
                    Substitutions substitutions = new Substitutions(line, reader);
                    ((GSUB) reader.table).LookupList[index].SubTables[subtable]
                        .DoSubstitutionAt(substitutions, pos, line.GetEnd() - pos);
                    return substitutions.next;
                }
                case 4:
                    return Ligature(line, pos, subtables[subtable]);
                case 5:
                case 6:
                    return Context(line, pos, subtables[subtable], type == 6);
                default:
                    return -1;
            }
        }

        private int Ligature(GlyphLine line, int pos, int subtable) {
            int coverage = data.Coverage(subtable + data.U16(subtable + 2), line.Get(pos).GetCode());
            if (coverage < 0) {
                return -1;
            }
            int set = subtable + data.U16(subtable + 6 + 2 * coverage);
            for (int i = 0; i < data.U16(set); i++) {
                int ligature = set + data.U16(set + 2 + 2 * i);
                int components = data.U16(ligature + 2);
                int matched = pos;
                for (int k = 1; k < components && matched >= 0; k++) {
                    matched = Next(line, matched, 1, flag);
                    if (matched >= 0 && line.Get(matched).GetCode() != data.U16(ligature + 2 + 2 * k)) {
                        matched = -1;
                    }
                }
                if (matched >= 0) {
                    line.SetIdx(pos);
                    line.SubstituteManyToOne(reader, flag, components - 1, data.U16(ligature));
                    return pos + 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Context (chained where so) substitution or positioning in formats 1, 2 and 3: where a rule matches at pos,
        /// its lookups are applied at the matched positions; the position after the matched input, -1 where none.
        /// </summary>
        private int Context(GlyphLine line, int pos, int subtable, bool chained) {
            int format = data.U16(subtable);
            int glyph = line.Get(pos).GetCode();
            if (format == 3) {
                RuleTest covered = (code, value, part) => data.Coverage(subtable + value, code) >= 0;
                if (!chained) {
                    int count = data.U16(subtable + 2);
                    return count == 0 || !covered(glyph, data.U16(subtable + 6), 1) ? -1
                        : Rule(line, pos, covered, 0, count, subtable + 6, 0, subtable + 4, subtable + 6 + 2 * count);
                }
                int input = subtable + 4 + 2 * data.U16(subtable + 2);
                int lookahead = input + 2 + 2 * data.U16(input);
                int records = lookahead + 2 + 2 * data.U16(lookahead);
                return data.U16(input) == 0 || !covered(glyph, data.U16(input + 2), 1) ? -1
                    : Rule(line, pos, covered, subtable + 2, data.U16(input), input + 2, lookahead, records, records + 2);
            }
            int setIndex = data.Coverage(subtable + data.U16(subtable + 2), glyph);
            if (setIndex < 0) {
                return -1;
            }
            RuleTest test = (code, value, part) => code == value;
            int sets = subtable + 4;
            if (format == 2) {
                // Class definitions of backtrack, input and lookahead; glyphs they do not list are of class 0.
                int[] classDefs = chained
                    ? new[] { data.U16(subtable + 4), data.U16(subtable + 6), data.U16(subtable + 8) }
                    : new[] { 0, data.U16(subtable + 4), 0 };
                test = (code, value, part) => (classDefs[part] == 0 ? 0 : data.ClassOf(subtable + classDefs[part], code)) == value;
                setIndex = data.ClassOf(subtable + classDefs[1], glyph);
                sets = subtable + (chained ? 10 : 6);
            }
            if (setIndex >= data.U16(sets) || data.U16(sets + 2 + 2 * setIndex) == 0) {
                return -1;
            }
            int set = subtable + data.U16(sets + 2 + 2 * setIndex);
            for (int i = 0; i < data.U16(set); i++) {
                int at = set + data.U16(set + 2 + 2 * i);
                int next;
                if (chained) {
                    int input = at + 2 + 2 * data.U16(at);
                    int lookahead = input + 2 * data.U16(input);
                    int records = lookahead + 2 + 2 * data.U16(lookahead);
                    next = Rule(line, pos, test, at, data.U16(input), input, lookahead, records, records + 2);
                } else {
                    next = Rule(line, pos, test, 0, data.U16(at), at + 2, 0, at + 2, at + 2 + 2 * data.U16(at));
                }
                if (next >= 0) {
                    return next;
                }
            }
            return -1;
        }

        /// <summary>Tests a glyph against a rule's value; part is 0 for backtrack, 1 for input, 2 for lookahead.</summary>
        private delegate bool RuleTest(int code, int value, int part);

        /// <summary>
        /// One rule whose first input glyph matched at pos. Backtrack and lookahead are a count followed by the values
        /// (0: none); the value of input glyph k stands at inputValues + 2k; recordCount is the offset of the count of
        /// the sequence lookup records that stand from records on.
        /// </summary>
        private int Rule(GlyphLine line, int pos, RuleTest test, int backtrack, int inputCount, int inputValues,
            int lookahead, int recordCount, int records) {
            int[] positions = new int[inputCount];
            positions[0] = pos;
            for (int k = 1; k < inputCount; k++) {
                positions[k] = Next(line, positions[k - 1], 1, flag);
                if (positions[k] < 0 || !test(line.Get(positions[k]).GetCode(), data.U16(inputValues + 2 * k), 1)) {
                    return -1;
                }
            }
            if (!Matches(line, pos, -1, test, backtrack, 0) || !Matches(line, positions[^1], 1, test, lookahead, 2)) {
                return -1;
            }
            for (int i = 0; i < data.U16(recordCount); i++) {
                int sequenceIndex = data.U16(records + 4 * i);
                if (sequenceIndex >= inputCount) {
                    continue;
                }
                int end = line.GetEnd();
                new OpenTableLookup(reader, data.U16(records + 2 + 4 * i)).ApplyIfNotSkipped(line, positions[sequenceIndex]);
                for (int k = sequenceIndex + 1; k < inputCount; k++) {
                    positions[k] += line.GetEnd() - end;
                }
            }
            return positions[^1] + 1;
        }

        /// <summary>The glyphs from pos in the direction match the sequence at offset (0: none).</summary>
        private bool Matches(GlyphLine line, int pos, int direction, RuleTest test, int sequence, int part) {
            for (int k = 0; sequence != 0 && k < data.U16(sequence); k++) {
                pos = Next(line, pos, direction, flag);
                if (pos < 0 || !test(line.Get(pos).GetCode(), data.U16(sequence + 2 + 2 * k), part)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The nearest glyph from pos in the direction, within [start, end), that the flag does not pass over.</summary>
        private int Next(GlyphLine line, int pos, int direction, int lookupFlag) {
            for (pos += direction; pos >= line.GetStart() && pos < line.GetEnd(); pos += direction) {
                if (!IsSkip(line, pos, lookupFlag)) {
                    return pos;
                }
            }
            return -1;
        }

        private bool IsSkip(GlyphLine line, int pos, int lookupFlag) {
            return reader.gdef.IsSkip(line.Get(pos).GetCode(), lookupFlag);
        }

        /// <summary>The line's glyph codes up to its end; replacements go through the line's substitute methods.</summary>
        private sealed class Substitutions : IGlyphIndexList {
            private readonly GlyphLine line;
            private readonly OpenTypeFontTableReader reader;
            // The position after the replacement, -1 until one is made.
            internal int next = -1;

            internal Substitutions(GlyphLine line, OpenTypeFontTableReader reader) {
                this.line = line;
                this.reader = reader;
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
                next = index + 1;
            }

            /// <summary>Ligatures are never handed to the package: Ligature applies them.</summary>
            public void Replace(int index, int removeLen, ushort code) {
                throw new NotSupportedException();
            }

            public void Replace(int index, ushort[] codes) {
                line.SetIdx(index);
                line.SubstituteOneToMany(reader, Array.ConvertAll(codes, code => (int) code));
                next = index + codes.Length;
            }
        }
    }
}
