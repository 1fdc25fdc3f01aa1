/*
 * Supplies the Myanmar side of cluster creation: category characters and the syllable pattern come
 * from MyanmarCategory, glyphs are wrapped as MyanmarGlyph, and clusters are built as
 * MyanmarCluster. It mirrors the Indic helper, so the same generic splitting path serves Myanmar
 * text.
 */
using System;
using System.Collections.Generic;
using iText.IO.Font.Otf;
using iText.Typography.Ordering;
using iText.Typography.Ordering.Myanmar;

namespace iText.Typography.Clustering.Myanmar {
    public class MyanmarClusterCreationHelper : IClusterCreationHelper {
        public virtual char GetCategoryRegexChar(int category) {
            return MyanmarCategory.GetCategoryRegexChar(category);
        }

        public virtual String GetSyllableRegex() {
            return MyanmarCategory.GetSyllableRegex();
        }

        public virtual TypographyGlyph CreateComplexGlyph(Glyph glyph) {
            return new MyanmarCluster.MyanmarGlyph(glyph);
        }

        /// <summary>
        /// Receives the matched glyph sublist along with its start and end indices in the original
        /// line.
        /// </summary>
        public virtual TypographyCluster CreateCluster(IList<Glyph> glyphs, int originalGlyphLineStart, int originalGlyphLineEnd
            , String actualText) {
            return new MyanmarCluster(glyphs, originalGlyphLineStart, originalGlyphLineEnd, actualText);
        }

        /// <summary>
        /// Receives the whole line when it is wrapped as a single cluster.
        /// </summary>
        public virtual TypographyCluster CreateCluster(GlyphLine glyphLine, int originalGlyphLineStart, int originalGlyphLineEnd
            , String actualText) {
            return new MyanmarCluster(glyphLine, originalGlyphLineStart, originalGlyphLineEnd, actualText);
        }
    }
}
