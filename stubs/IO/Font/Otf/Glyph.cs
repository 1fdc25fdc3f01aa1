// Stand-in for the host layout library: a glyph of a font with its text and positioning.
using System;
using System.Linq;
using iText.IO.Util;

namespace iText.IO.Font.Otf {
    public class Glyph {
        private readonly int code;
        private readonly int width;
        private readonly int unicode;
        private readonly char[] chars;
        private short xPlacement;
        private short yPlacement;
        private short xAdvance;
        private short yAdvance;
        private short anchorDelta;
        // Set by a ligature substitution: the ligature's id on it and on the marks it passed over, and on those marks
        // the number of components before them. Mark-to-ligature positioning reads them; equality leaves them out.
        internal int ligatureId;
        internal int ligatureComponent;

        /// <summary>The chars come from unicode when it is valid, else they are null.</summary>
        public Glyph(int code, int width, int unicode) {
            this.code = code;
            this.width = width;
            this.unicode = unicode;
            this.chars = unicode > -1 && unicode <= 0x10FFFF ? TextUtil.ConvertFromUtf32(unicode) : null;
        }

        public Glyph(Glyph glyph) {
            code = glyph.code;
            width = glyph.width;
            unicode = glyph.unicode;
            chars = glyph.chars;
            xPlacement = glyph.xPlacement;
            yPlacement = glyph.yPlacement;
            xAdvance = glyph.xAdvance;
            yAdvance = glyph.yAdvance;
            anchorDelta = glyph.anchorDelta;
            ligatureId = glyph.ligatureId;
            ligatureComponent = glyph.ligatureComponent;
        }

        public Glyph(Glyph glyph, int xAdvance, int yAdvance) : this(glyph) {
            this.xAdvance = (short) xAdvance;
            this.yAdvance = (short) yAdvance;
        }

        /// <summary>A copy of the glyph carrying the given text.</summary>
        internal Glyph(Glyph glyph, char[] chars) : this(glyph) {
            this.chars = chars;
        }

        public bool HasValidUnicode() {
            return unicode > -1;
        }

        public int GetUnicode() {
            return unicode;
        }

        public char[] GetChars() {
            return chars;
        }

        public int GetCode() {
            return code;
        }

        public String GetUnicodeString() {
            return chars == null ? "" : new String(chars);
        }

        public int GetWidth() {
            return width;
        }

        public short GetXAdvance() {
            return xAdvance;
        }

        public void SetXAdvance(short xAdvance) {
            this.xAdvance = xAdvance;
        }

        public short GetYAdvance() {
            return yAdvance;
        }

        public void SetYAdvance(short yAdvance) {
            this.yAdvance = yAdvance;
        }

        public short GetXPlacement() {
            return xPlacement;
        }

        public void SetXPlacement(short xPlacement) {
            this.xPlacement = xPlacement;
        }

        public short GetYPlacement() {
            return yPlacement;
        }

        public void SetYPlacement(short yPlacement) {
            this.yPlacement = yPlacement;
        }

        public short GetAnchorDelta() {
            return anchorDelta;
        }

        public void SetAnchorDelta(short anchorDelta) {
            this.anchorDelta = anchorDelta;
        }

        /// <summary>
        /// Equality here also weighs unicode, placements, advances and anchor delta; iText's Glyph
        /// compares only chars, code and width, and its hash matches that.
        /// </summary>
        public override bool Equals(Object obj) {
            if (obj == this) {
                return true;
            }
            if (obj == null || GetType() != obj.GetType()) {
                return false;
            }
            Glyph other = (Glyph) obj;
            return code == other.code && width == other.width && unicode == other.unicode
                && (chars == null ? other.chars == null : other.chars != null && chars.SequenceEqual(other.chars))
                && xPlacement == other.xPlacement && yPlacement == other.yPlacement && xAdvance == other.xAdvance
                && yAdvance == other.yAdvance && anchorDelta == other.anchorDelta;
        }

        public override int GetHashCode() {
            int hash = HashCode.Combine(code, width, unicode, xPlacement, yPlacement, xAdvance, yAdvance, anchorDelta);
            return 31 * hash + (chars == null ? 0 : new String(chars).GetHashCode());
        }
    }
}
