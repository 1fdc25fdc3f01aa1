/*
 * Supplies the Indic side of cluster creation: category characters and the syllable pattern come
 * from IndicCategory, glyphs are wrapped as IndicGlyph, and clusters are built as IndicCluster.
 * Each method only delegates, so ClusterCreatorUtil can drive Indic text through its generic path.
 */
using System;
using System.Collections.Generic;
using iText.IO.Font.Otf;
using iText.Typography.Ordering;
using iText.Typography.Ordering.Indic;

namespace iText.Typography.Clustering.Indic {
    public class IndicClusterCreationHelper : IClusterCreationHelper {
        public virtual char GetCategoryRegexChar(int category) {
            return IndicCategory.GetCategoryRegexChar(category);
        }

        public virtual String GetSyllableRegex() {
            return IndicCategory.GetSyllableRegex();
        }

        public virtual TypographyGlyph CreateComplexGlyph(Glyph glyph) {
            return new IndicCluster.IndicGlyph(glyph);
        }

        /// <summary>
        /// Used by SplitTypographyGlyphLineIntoClusters with the matched glyph sublist; the start
        /// and end are indices into the original line.
        /// </summary>
        public virtual TypographyCluster CreateCluster(IList<Glyph> glyphs, int originalGlyphLineStart, int originalGlyphLineEnd
            , String actualText) {
            return new IndicCluster(glyphs, originalGlyphLineStart, originalGlyphLineEnd, actualText);
        }

        /// <summary>
        /// Used by WrapTypographyGlyphLineIntoSingleCluster, which passes the whole line instead of
        /// a glyph list.
        /// </summary>
        public virtual TypographyCluster CreateCluster(GlyphLine glyphLine, int originalGlyphLineStart, int originalGlyphLineEnd
            , String actualText) {
            return new IndicCluster(glyphLine, originalGlyphLineStart, originalGlyphLineEnd, actualText);
        }
    }
}
