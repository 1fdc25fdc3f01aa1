// Stand-in for the host layout library: a line of glyphs with a working range, an index and actual texts.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace iText.IO.Font.Otf {
    public class GlyphLine {
        protected IList<Glyph> glyphs;
        // Parallel to glyphs (null until an actual text is set); one object per SetActualText call.
        private List<ActualText> actualText;
        private int start;
        private int end;
        private int idx;
        private static int ligatureIds;

        public GlyphLine() : this(new List<Glyph>()) {
        }

        public GlyphLine(IList<Glyph> glyphs) : this(glyphs, 0, glyphs.Count) {
        }

        public GlyphLine(IList<Glyph> glyphs, int start, int end) {
            this.glyphs = glyphs;
            this.start = start;
            this.end = end;
            this.idx = start;
        }

        /// <summary>Copies other[start, end) with its actual text into a line spanning all of it.</summary>
        protected GlyphLine(GlyphLine other, int start, int end) : this(new List<Glyph>()) {
            Append(other, start, end);
            this.end = glyphs.Count;
        }

        public int GetStart() {
            return start;
        }

        public void SetStart(int start) {
            this.start = start;
        }

        public int GetEnd() {
            return end;
        }

        public void SetEnd(int end) {
            this.end = end;
        }

        public int GetIdx() {
            return idx;
        }

        public void SetIdx(int idx) {
            this.idx = idx;
        }

        public int Size() {
            return glyphs.Count;
        }

        public virtual Glyph Get(int index) {
            return glyphs[index];
        }

        public void Set(int index, Glyph glyph) {
            glyphs[index] = glyph;
        }

        public void Add(Glyph glyph) {
            Add(glyphs.Count, glyph);
        }

        /// <summary>Inserts the glyph; end is not moved.</summary>
        public void Add(int index, Glyph glyph) {
            glyphs.Insert(index, glyph);
            if (actualText != null) {
                actualText.Insert(index, null);
            }
        }

        /// <summary>Appends the other line's [start, end) with its actual text.</summary>
        public void Add(GlyphLine other) {
            Append(other, other.start, other.end);
        }

        /// <summary>
        /// Unlike iText's GlyphLine, which always drops the actual text and resets start and end to
        /// the new list's bounds, this keeps the actual text when the count is unchanged and leaves
        /// start and end as they were.
        /// </summary>
        public void SetGlyphs(IList<Glyph> glyphs) {
            if (glyphs.Count != this.glyphs.Count) {
                actualText = null;
            }
            this.glyphs = new List<Glyph>(glyphs);
        }

        public void ReplaceContent(GlyphLine other) {
            glyphs = new List<Glyph>(other.glyphs);
            actualText = other.actualText == null ? null : new List<ActualText>(other.actualText);
            start = other.start;
            end = other.end;
            idx = other.idx;
        }

        /// <summary>A new line of [left, right) with its actual text, spanning all of it.</summary>
        public virtual GlyphLine Copy(int left, int right) {
            GlyphLine copy = new GlyphLine();
            copy.Append(this, left, right);
            copy.end = copy.Size();
            return copy;
        }

        public void SetActualText(int left, int right, String text) {
            if (actualText == null) {
                actualText = new List<ActualText>(new ActualText[glyphs.Count]);
            }
            ActualText value = text == null ? null : new ActualText(text);
            for (int i = left; i < right; i++) {
                actualText[i] = value;
            }
        }

        /// <summary>The text of [start, end): runs with actual text give that text, other glyphs their chars.</summary>
        public String ToUnicodeString(int start, int end) {
            StringBuilder text = new StringBuilder();
            ActualTextIterator iterator = new ActualTextIterator(this, start, end);
            while (iterator.HasNext()) {
                GlyphLinePart part = iterator.Next();
                if (part.GetActualText() != null) {
                    text.Append(part.GetActualText());
                    continue;
                }
                for (int i = part.GetStart(); i < part.GetEnd(); i++) {
                    text.Append(glyphs[i].GetChars());
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// At idx, the glyph there and the next rightPartLen glyphs that the lookup flag does not pass over become one
        /// glyph carrying their joined chars; the glyphs passed over stay, after it.
        /// </summary>
        public virtual void SubstituteManyToOne(OpenTypeFontTableReader tableReader, int lookupFlag, int rightPartLen,
            int substitutionGlyphIndex) {
            // The ligature ids and component numbers set here have no counterpart in iText's
            // GlyphLine, which only merges the glyphs and their chars.
            int ligatureId = Interlocked.Increment(ref ligatureIds);
            StringBuilder chars = new StringBuilder().Append(glyphs[idx].GetChars());
            List<int> components = new List<int>();
            for (int i = idx + 1; components.Count < rightPartLen; i++) {
                if (tableReader.gdef.IsSkip(glyphs[i].GetCode(), lookupFlag)) {
                    glyphs[i].ligatureId = ligatureId;
                    glyphs[i].ligatureComponent = components.Count + 1;
                } else {
                    chars.Append(glyphs[i].GetChars());
                    components.Add(i);
                }
            }
            glyphs[idx] = new Glyph(tableReader.GetGlyph(substitutionGlyphIndex),
                chars.Length == 0 ? null : chars.ToString().ToCharArray()) { ligatureId = ligatureId };
            for (int i = components.Count - 1; i >= 0; i--) {
                glyphs.RemoveAt(components[i]);
                if (actualText != null) {
                    actualText.RemoveAt(components[i]);
                }
            }
            end -= rightPartLen;
        }

        public virtual void SubstituteOneToOne(OpenTypeFontTableReader tableReader, int substitutionGlyphIndex) {
            glyphs[idx] = new Glyph(tableReader.GetGlyph(substitutionGlyphIndex), glyphs[idx].GetChars());
        }

        /// <summary>
        /// At idx, the glyph becomes n glyphs, the first keeping the old chars; idx is left on the last one.
        /// </summary>
        public virtual void SubstituteOneToMany(OpenTypeFontTableReader tableReader, int[] substGlyphIds) {
            glyphs[idx] = new Glyph(tableReader.GetGlyph(substGlyphIds[0]), glyphs[idx].GetChars());
            ActualText text = actualText == null ? null : actualText[idx];
            for (int i = 1; i < substGlyphIds.Length; i++) {
                Add(idx + i, new Glyph(tableReader.GetGlyph(substGlyphIds[i])));
                if (actualText != null) {
                    actualText[idx + i] = text;
                }
            }
            idx += substGlyphIds.Length - 1;
            end += substGlyphIds.Length - 1;
        }

        internal String GetActualText(int index) {
            return actualText == null || actualText[index] == null ? null : actualText[index].value;
        }

        /// <summary>True when both positions lie in the same actual text run.</summary>
        internal bool SameActualText(int index, int other) {
            return actualText == null || actualText[index] == actualText[other];
        }

        private void Append(GlyphLine other, int from, int to) {
            for (int i = from; i < to; i++) {
                Add(other.Get(i));
                if (other.actualText != null && other.actualText[i] != null) {
                    if (actualText == null) {
                        actualText = new List<ActualText>(new ActualText[glyphs.Count]);
                    }
                    actualText[glyphs.Count - 1] = other.actualText[i];
                }
            }
        }

        public override String ToString() {
            return ToUnicodeString(start, end);
        }

        public override bool Equals(Object obj) {
            if (obj == this) {
                return true;
            }
            if (obj == null || GetType() != obj.GetType()) {
                return false;
            }
            GlyphLine other = (GlyphLine) obj;
            if (start != other.start || end != other.end || glyphs.Count != other.glyphs.Count) {
                return false;
            }
            for (int i = 0; i < glyphs.Count; i++) {
                if (!Object.Equals(glyphs[i], other.glyphs[i]) || GetActualText(i) != other.GetActualText(i)
                    || i > 0 && SameActualText(i, i - 1) != other.SameActualText(i, i - 1)) {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode() {
            int hash = 31 * start + end;
            for (int i = 0; i < glyphs.Count; i++) {
                hash = 31 * hash + (glyphs[i] == null ? 0 : glyphs[i].GetHashCode());
                hash = 31 * hash + (GetActualText(i) == null ? 0 : GetActualText(i).GetHashCode());
            }
            return hash;
        }

        private sealed class ActualText {
            internal readonly String value;

            internal ActualText(String value) {
                this.value = value;
            }
        }

        public class GlyphLinePart {
            private readonly int start;
            private readonly int end;
            private readonly String actualText;

            internal GlyphLinePart(int start, int end, String actualText) {
                this.start = start;
                this.end = end;
                this.actualText = actualText;
            }

            public int GetStart() {
                return start;
            }

            public int GetEnd() {
                return end;
            }

            public String GetActualText() {
                return actualText;
            }
        }
    }
}
