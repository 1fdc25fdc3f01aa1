/*
 * A Glyph that carries shaping data: category, position and mask, plus substituted and ligated
 * flags. The setters only ever turn these flags on and return the glyph so calls can be chained.
 * Equality and hashing cover the base glyph and all five of these values, so glyphs with equal
 * base data but different shaping state are not equal.
 */
using System;
using iText.IO.Font.Otf;

namespace iText.Typography.Ordering {
    public abstract class TypographyGlyph : Glyph {
        /// <summary>
        /// Stays -1 when the single-argument constructor is used; mask then stays 0.
        /// </summary>
        public int category = -1;
        public int position = -1;
        public int mask;
        private bool substituted;
        private bool ligated;
        
        public TypographyGlyph(Glyph glyph) : base(glyph) {
        }

        public TypographyGlyph(Glyph glyph, int category, int position, int mask)
            : base(glyph) {
            this.category = category;
            this.position = position;
            this.mask = mask;
        }

        public virtual TypographyGlyph SetSubstituted() {
            substituted = true;
            return this;
        }
        
        public virtual TypographyGlyph SetLigated() {
            ligated = true;
            return this;
        }
        
        public virtual bool Substituted() {
            return substituted;
        }

        /// <summary>
        /// Returns only the ligated flag as set by SetLigated, with no further check.
        /// </summary>
        public virtual bool LigatedAndDidntMultiply() {
            return ligated;
        }
        
        public override int GetHashCode() {
            int hash = base.GetHashCode();
            hash = 31 * hash + category;
            hash = 31 * hash + position;
            hash = 31 * hash + mask;
            hash = 31 * hash + (substituted ? 1 : 0);
            hash = 31 * hash + (ligated ? 1 : 0);
            return hash;
        }

        public override bool Equals(Object obj) {
            if (!base.Equals(obj)) {
                return false;
            }

            TypographyGlyph glyph = (TypographyGlyph) obj;
            return category == glyph.category
                   && position == glyph.position
                   && mask == glyph.mask
                   && substituted == glyph.substituted
                   && ligated == glyph.ligated;
        }
    }
}
